/*
 * Filter by registration: all, unregistered only, or registered only.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumRegisteredSelection
  {
    UNKNOWN = 0,
    ALL,
    UNREGISTERED_ONLY,
    REGISTERED_ONLY
  }
}
