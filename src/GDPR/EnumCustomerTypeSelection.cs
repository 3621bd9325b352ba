/*
 * Filter by customer type: all, end customers only, firms only, or dealers only.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumCustomerTypeSelection
  {
    UNKNOWN = 0,
    ALL,
    ENDCUSTOMER_ONLY,
    FIRM_ONLY,
    DEALER_ONLY // Obchodní partner
  }
}
