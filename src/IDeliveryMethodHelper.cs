/*
 * Decides whether a delivery method is allowed for an address and weight.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IDeliveryMethodHelper
  {
    bool DeliveryMethodEnabled(DeliveryMethod method, Address adress, double Weight);
  }
}
