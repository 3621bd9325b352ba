/*
 * Rule roles: starting, ending or restoring, with UNKNOWN as zero.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumProcessingReasonRule
  {
    UNKNOWN = 0,
    STARTING,
    ENDING,
    RESTORING
  }
}
