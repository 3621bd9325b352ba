/*
 * A typed list of prices, by name or bound to an owner. Its indexer hides the base one and casts
 * to Price.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Prices of a product.
    /// </summary>
    public class PriceCollection : BasicCollection
    {
        public PriceCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// This form matches the (BusinessCore, string, owner) signature that Product.Bound creates
        /// through Activator.
        /// </summary>
        public PriceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public PriceCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// The new keyword hides the base indexer, so code typed as BasicCollection still gets the
        /// base one.
        /// </summary>
        public new Price this[int index]
        {
            get { return (Price)GetObject(index); }
        }
    }
}
