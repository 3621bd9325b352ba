/*
 * Points transaction sources: order bonus, points payment, other, or administrator.
 */
namespace Quaretix.InShop.BusinessLayer.Loyalty
{
  public enum EnumPointsTransactionType
  {
    ORDER_BONUS = 0,
    POINTS_PAY,
    OTHER,
    ADMINISTRATOR
  }
}
