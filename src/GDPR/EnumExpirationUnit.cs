/*
 * Time units for expressing an expiration: hour, day, month or year.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumExpirationUnit
  {
    UNKNOWN = 0,
    HOUR,
    DAY,
    MONTH,
    YEAR,
  }
}
