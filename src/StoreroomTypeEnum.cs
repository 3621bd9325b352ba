/*
 * Storeroom kinds, from CENTRAL at zero to PICKUP_POINT at seven.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public enum StoreroomTypeEnum
  {
    CENTRAL,
    INTERMEDIATE,
    MAIN_OFFICE,
    BRANCH_OFFICE,
    SHOWROOM,
    SHOP,
    EXTERNAL,
    PICKUP_POINT,
  }
}
