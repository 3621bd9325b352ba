/*
 * Price data for a product line: its product, discounts (also loadable as a task), and catalogue,
 * basic and customer prices, each with and without VAT, plus customer prices for the required
 * count.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface ISubItemForPriceCalc
  {
    ProductDiscountCollection ProductDiscounts { get; }
    System.Threading.Tasks.Task<ProductDiscountCollection> GetProductDiscountsAsync();
    Product Product { get; }
    double CataloguePrice { get; }
    double CataloguePriceWithVat { get; }
    double BasicPrice { get; }
    double BasicPriceWithVat { get; }
    double CustomerPrice { get; }
    double CustomerPriceWithVat { get; }
    double CustomerPriceForRequiredCountWithVat { get; }
    double CustomerPriceForRequiredCount { get; }
  }
}
