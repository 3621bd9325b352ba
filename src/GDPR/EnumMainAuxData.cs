/*
 * Selects main data, auxiliary data or both; BOTH is zero, the default.
 */
namespace Quaretix.InShop.BusinessLayer.GDPR
{
  public enum EnumMainAuxData
  {
    BOTH = 0,
    MAIN,
    AUX
  }
}
