/*
 * Whether the customer coefficient applies to the required price or to gained points.
 */
namespace Quaretix.InShop.BusinessLayer.Loyalty
{
  public enum CustomerCoefficientUsageEnum
  {
    ONREQUIREDPRICE = 0,
    ONGAINEDPOINTS = 1
  }
}
