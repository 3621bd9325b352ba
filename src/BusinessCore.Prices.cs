namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The price module of the core.
    /// </summary>
    public partial class BusinessCore
    {
        private PriceModule _PriceModule;

        public PriceModule PriceModule
        {
            get { return _PriceModule ?? (_PriceModule = new PriceModule()); }
        }
    }
}
