/*
 * How an assignment was made: manually, on an event, or automatically.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumAssignMean
  {
    UNKNOWN = 0,

    MANUAL,

    ONEVENT,

    AUTO_INIT_LEGACY,
    AUTO_LEGACY,
    AUTO_NORMAL
  }
}
