/*
 * Product condition kinds: sign, amount in store, action discount, or manufacturer.
 */
namespace Quaretix.InShop.BusinessLayer.TempProductReservations
{
  public enum EnumProductConditionType
  {
    SIGN,
    AMOUNTINSTORE,
    ACTIONDISCOUNT,
    MANUFACTURER
  }
}
