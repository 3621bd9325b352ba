/*
 * A typed view over BasicCollection for components of a product. The constructors forward to the
 * base, and the indexer casts each stored object to ComponentOfProduct.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Components, in the order of their links.
    /// </summary>
    public class ComponentOfProductCollection : BasicCollection
    {
        public ComponentOfProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ComponentOfProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ComponentOfProductCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new ComponentOfProduct this[int index]
        {
            // A null from GetObject passes through the cast, but an object of another type at that
            // index throws InvalidCastException.
            get { return (ComponentOfProduct)GetObject(index); }
        }
    }
}
