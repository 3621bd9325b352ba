/*
 * Buy-for-points setting: unspecified, enabled or disabled.
 */
namespace Quaretix.InShop.BusinessLayer.Loyalty
{
  public enum CanBuyForPointsEnum
  {
    UNSPECIFIED = 0,
    ENABLED = 1,
    DISABLED = 2
  }
}
