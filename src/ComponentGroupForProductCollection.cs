/*
 * A typed view over BasicCollection for component groups of a product. The three constructors pass
 * their arguments straight to the base, and the indexer casts what the base stores to
 * ComponentGroupForProduct.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The component groups of a product.
    /// </summary>
    public class ComponentGroupForProductCollection : BasicCollection
    {
        public ComponentGroupForProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ComponentGroupForProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ComponentGroupForProductCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new ComponentGroupForProduct this[int index]
        {
            // A null from GetObject passes through the cast, but an object of another type at that
            // index throws InvalidCastException.
            get { return (ComponentGroupForProduct)GetObject(index); }
        }
    }
}
