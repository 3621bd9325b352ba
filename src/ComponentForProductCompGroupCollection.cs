/*
 * A typed view over BasicCollection whose indexer returns its items as
 * ComponentForProductCompGroup links.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The component links of a component group of a product.
    /// </summary>
    public class ComponentForProductCompGroupCollection : BasicCollection
    {
        public ComponentForProductCompGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        /// <summary>
        /// Owner is the object the links belong to; ComponentGroupForProduct passes itself here.
        /// </summary>
        public ComponentForProductCompGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ComponentForProductCompGroupCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer with a cast, so an item of another class throws
        /// InvalidCastException.
        /// </summary>
        public new ComponentForProductCompGroup this[int index]
        {
            get { return (ComponentForProductCompGroup)GetObject(index); }
        }
    }
}
