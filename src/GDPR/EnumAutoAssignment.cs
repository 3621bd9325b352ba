/*
 * Automatic assignment modes; normal, legacy and init-legacy each also have a MAIN variant.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumAutoAssignment
  {
    UNKNOWN = 0,

    NONE,

    NORMAL,
    MAIN,
    LEGACY,
    LEGACY_MAIN,
    INIT_LEGACY,
    INIT_LEGACY_MAIN
  }
}
