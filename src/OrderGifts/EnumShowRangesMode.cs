/*
 * How gift ranges are shown: disabled, one, or all.
 */
namespace Quaretix.InShop.BusinessLayer.OrderGifts
{
  public enum EnumShowRangesMode
  {
    DISABLED = 0,
    ONE = 1,
    ALL = 2,
  }
}
