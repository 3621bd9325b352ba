/*
 * Expiration border kinds DIRECTLY and GUARANTY, with UNKNOWN as zero.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumProcessingExpirationBorder
  {
    UNKNOWN = 0,
    DIRECTLY,
    GUARANTY
  }
}
