namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base of the collections of objects bound to a product.
    /// </summary>
    public class ProductBindCollection : BasicCollection
    {
        public ProductBindCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ProductBindCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ProductBindCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public ProductBindCollection(BusinessCore inpBussinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        {
        }

        /// <summary>
        /// Whether the items may be read in segments of the product list; bound collections say so themselves.
        /// </summary>
        protected virtual bool getSegmentationPossible()
        {
            return false;
        }
    }
}
