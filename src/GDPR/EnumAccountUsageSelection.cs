/*
 * Filter for accounts by usage: all, used only, or unused only.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumAccountUsageSelection
  {
    UNKNOWN = 0,
    ALL,
    USED_ONLY,
    UNUSED_ONLY
  }
}
