/*
 * Finishing mode values NONE and OWNER, with UNKNOWN as zero.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumFinishingMode
  {
    UNKNOWN = 0,
    NONE,
    OWNER
  }
}
