/*
 * Free-shipping checks, both for the whole order and for items without free shipping.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IContainsFreeShipping
  {
    bool ContainsFreeShippingForOrder();
    bool ContainsNonFreeShipping();
  }
}
