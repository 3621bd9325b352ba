using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The licence validators of the core, made on first use; the save paths of the objects they guard call them.
    /// </summary>
    public partial class BusinessCore
    {
        private IMaxCountValidator _ProductCountValidator;
        private IMaxCountValidator _PriceListCountValidator;
        private IMaxCountValidator _AccountGroupCountValidator;
        private ICollectionValidator _PricesValidator;
        private ICollectionValidator _ProfileLanguagesValidator;
        private IObjectValidator _PaymentMethodValidator;

        /// <summary>
        /// Counts the products that are not forbidden.
        /// </summary>
        internal IMaxCountValidator ProductCountValidator
        {
            get { return _ProductCountValidator ?? (_ProductCountValidator = new MaxEnabledProductCountRestrictionValidator(this)); }
        }

        internal IMaxCountValidator PriceListCountValidator
        {
            get { return _PriceListCountValidator ?? (_PriceListCountValidator = new MaxPriceListCountRestrictionValidator(this)); }
        }

        internal IMaxCountValidator AccountGroupCountValidator
        {
            get { return _AccountGroupCountValidator ?? (_AccountGroupCountValidator = new MaxAccountGroupCountRestrictionValidator(this)); }
        }

        internal ICollectionValidator PricesValidator
        {
            get { return _PricesValidator ?? (_PricesValidator = new PricesCollectionValidator(this)); }
        }

        internal ICollectionValidator ProfileLanguagesValidator
        {
            get { return _ProfileLanguagesValidator ?? (_ProfileLanguagesValidator = new ProfileLanguagesValidator(this)); }
        }

        internal IObjectValidator PaymentMethodValidator
        {
            get { return _PaymentMethodValidator ?? (_PaymentMethodValidator = new PaymentMethodValidator(this)); }
        }
    
        /// <summary>
        /// Counts a new object against the limit; a refused object does not stay counted.
        /// </summary>
        internal static void IncAddedCountOrRefuse(IMaxCountValidator validator, BaseBusinessObject obj)
        {
            try
            {
                validator.IncAddedCount(obj);
            }
            catch (EDisabledByRestriction)
            {
                validator.IncDeletedCount(obj);
                throw;
            }
        }
    }
}
