/*
 * Result codes of a points transaction; NO_ERROR is zero, the default.
 */
namespace Quaretix.InShop.BusinessLayer.Loyalty
{
  public enum EnumPointsTransactionError
  {
    NO_ERROR,
    GOING_TO_DEBET,
    TRANSACTION_DUPLICITY,
    NO_UPDATENABLE
  }
}
