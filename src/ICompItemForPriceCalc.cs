namespace Quaretix.InShop.BusinessLayer
{
  /// <summary>
  /// A component of a priced item, priced with its own discounts and the selected product.
  /// </summary>
  public interface ICompItemForPriceCalc : ISubItemForPriceCalc
  {
    // Tohle potřebuje dodat každý konkrétní typ (ComponentOfOP, DisplayableProductComponentOfOrderedProduct, DisplayableProductComponentOfProduct), aby se to dalo dostat k PriceObjectu
    ComponentDiscountCollection ComponentDiscounts { get; }
    ComponentOfProduct ComponentOfProduct { get; }
    IItemForPriceCalc SelectedProduct { get; }

    // Spíš pro testování, protože netuším, jestli to reálně někdo používá
    Quaretix.InShop.Modules.PriceModule.PricesForComponent ComponentPrices { get; }
    double Count { get; }
    CalcLog CalcLog { get; set; }
    /// <summary>
    /// The component price depends on the amount in the cart, so call this again when that amount
    /// changes.
    /// </summary>
    void RecalculateCompPrice(double cartAmount);
  }
}
