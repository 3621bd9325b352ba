/*
 * A typed list of price lists by name, or a copy of another collection; it has no owner
 * constructor.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class PriceListCollection : BasicCollection
    {
        public PriceListCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public PriceListCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new PriceList this[int index]
        {
            get { return (PriceList)GetObject(index); }
        }
    }
}
