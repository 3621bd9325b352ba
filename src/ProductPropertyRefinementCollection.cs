/*
 * Collection of a product's property values, with typed access by index and lookup by property id.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Property values of a product.
    /// </summary>
    public class ProductPropertyRefinementCollection : BasicCollection
    {
        public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ProductPropertyRefinementCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ProductPropertyRefinementCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new ProductPropertyRefinement this[int index]
        {
            get { return (ProductPropertyRefinement)GetObject(index); }
        }

        /// <summary>
        /// Scans from index 0 and returns the first match, or null when none matches; for items
        /// with IDProperty 5, 7, 7, asking for 7 gives the item at index 1.
        /// </summary>
        public ProductPropertyRefinement FindByProperty(int idProperty)
        {
            // Each step reads this[i] again, which casts the result of GetObject(i).
            for (int i = 0; i < Count; i++)
                if (this[i].IDProperty == idProperty)
                    return this[i];
            return null;
        }
    }
}
