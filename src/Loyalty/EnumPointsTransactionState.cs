/*
 * Points transaction states, with COMMITTED as zero, the default.
 */
namespace Quaretix.InShop.BusinessLayer.Loyalty
{
  public enum EnumPointsTransactionState
  {
    COMMITTED = 0,
    PREPARED,
    CANCELED,
    NOT_VALID
  }
}
