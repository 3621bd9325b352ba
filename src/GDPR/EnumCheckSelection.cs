/*
 * Filter by checked state: all, unchecked only, or checked only.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumCheckSelection
  {
    UNKNOWN = 0,
    ALL,
    UNCHECKED,
    CHECKED
  }
}
