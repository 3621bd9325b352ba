namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The prices of the shop as the business core works with them: the currency shown when nothing else
    /// chooses one.
    /// </summary>
    public class PriceModule
    {
        public Currency ActiveCurrency { get; set; }
    }
}
