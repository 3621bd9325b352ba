/*
 * Info type slots: DEFAULT at zero, ten user slots numbered 1 to 10, and GPSR at 50001.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public enum ISObjectInfoTypeEnum
  {
    DEFAULT = 0,
    USER1 = 1,
    USER2 = 2,
    USER3 = 3,
    USER4 = 4,
    USER5 = 5,
    USER6 = 6,
    USER7 = 7,
    USER8 = 8,
    USER9 = 9,
    USER10 = 10,

    // +50 000 pro zákaznické disky xml
    GPSR = 50001
  }
}
