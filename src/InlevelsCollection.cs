/*
 * Holds the level placements of a product. The constructors pass to the base, one of them also
 * handing over an owning business object, and the indexer hides the base one to cast each item
 * from GetObject to Inlevels.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The levels a product is placed in.
    /// </summary>
    public class InlevelsCollection : BasicCollection
    {
        public InlevelsCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public InlevelsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public InlevelsCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new Inlevels this[int index]
        {
            get { return (Inlevels)GetObject(index); }
        }
    }
}
