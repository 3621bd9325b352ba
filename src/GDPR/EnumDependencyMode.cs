/*
 * Which ends a dependency binds: both start and end, start only, or end only.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumDependencyMode
  {
    UNKNOWN = 0,
    START_END,
    START,
    END,
  }
}
