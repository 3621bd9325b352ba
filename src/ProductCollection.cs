/*
 * Collection of products read by a named query, with an indexer that returns items already cast to
 * Product.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Products loaded by a named query.
    /// </summary>
    public class ProductCollection : BasicCollection
    {
        public ProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ProductCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer; the cast throws if the item at that index is not a Product.
        /// </summary>
        public new Product this[int index]
        {
            get { return (Product)GetObject(index); }
        }
    }
}
