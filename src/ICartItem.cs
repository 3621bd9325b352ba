/*
 * One cart line: its product, quantity, unit and required-amount customer prices with and without
 * VAT, applied discount percent, gift and points flags, and selected components.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface ICartItem
  {
    int IDCartItem { get; }
    Product Product { get; }
    bool IsFreeShipping();
    double CustomerPrice { get; }
    double CustomerPriceWithVat { get; }
    double CustomerPriceForRequiredCountWithVat { get; }
    double PriceForRequiredAmount { get; }
    double PriceWithVatForRequiredAmount { get; }
    double AppliedDiscountsPercent { get; }
    double Count { get; }
    bool HasComponents { get; }
    bool AsGift { get; }
    bool BuyedForPoints { get; }
    IComponentCollection GetSelectedComponents();
  }
}
