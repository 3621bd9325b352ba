/*
 * Whether a consent is explicit or implicit; UNKNOWN is the default zero.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumConsentType
  {
    UNKNOWN,
    EXPLICIT,
    IMPLICIT
  }
}
