/*
 * Typed list of ExternalCategory objects over BasicCollection; the constructors pass straight to
 * the base, optionally naming an owning object, and the indexer casts each item.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The categories of a product in external services.
    /// </summary>
    public class ExternalCategoryCollection : BasicCollection
    {
        public ExternalCategoryCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ExternalCategoryCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ExternalCategoryCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer; an item that is not an ExternalCategory makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public new ExternalCategory this[int index]
        {
            get { return (ExternalCategory)GetObject(index); }
        }
    }
}
