/*
 * Where personal data lands: order or account, each main or auxiliary, or OTHER at 100.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumPersonalDataTargetType
  {
    UNKNOWN = 0,
    
    ORDER,
    ORDER_AUX,

    ACCOUNT,
    ACCOUNT_AUX,

    OTHER = 100
  }
}
