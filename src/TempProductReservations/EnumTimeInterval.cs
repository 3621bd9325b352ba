/*
 * Time units for reservations: minute, hour or day.
 */
namespace Quaretix.InShop.BusinessLayer.TempProductReservations
{
  public enum EnumTimeInterval
  {
    MINUTE,
    HOUR,
    DAY
  }
}
