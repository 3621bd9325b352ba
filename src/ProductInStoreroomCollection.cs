/*
 * Collection of stock rows, created by name, with an owner object, or from another collection.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The stock of a product in the storerooms.
    /// </summary>
    public class ProductInStoreroomCollection : BasicCollection
    {
        public ProductInStoreroomCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ProductInStoreroomCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ProductInStoreroomCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer so items come back as ProductInStoreroom; an item of another type
        /// makes the cast throw.
        /// </summary>
        public new ProductInStoreroom this[int index]
        {
            get { return (ProductInStoreroom)GetObject(index); }
        }
    }
}
