/*
 * A typed collection of CoupledProduct links. Besides the casting indexer, Find looks up one link
 * by the linked product's key and the meaning of the link.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Links of a product to other products.
    /// </summary>
    public class CoupledProductCollection : BasicCollection
    {
        public CoupledProductCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public CoupledProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public CoupledProductCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new CoupledProduct this[int index]
        {
            // A null from GetObject passes through the cast, but an object of another type throws
            // InvalidCastException.
            get { return (CoupledProduct)GetObject(index); }
        }

        public CoupledProduct Find(int idBandedProduct, CoupledProduct.EnumCoupledSignficance significance)
        {
            // A linear scan in collection order that returns the first link whose IDBandedProduct
            // and Significance both match, so of two equal links the earlier wins. Find(42,
            // BANDED) matches a link to product 42 with Significance 2. An empty collection or no
            // match gives null.
            for (int i = 0; i < Count; i++)
                if (this[i].IDBandedProduct == idBandedProduct && this[i].Significance == (int)significance)
                    return this[i];
            return null;
        }
    }
}
