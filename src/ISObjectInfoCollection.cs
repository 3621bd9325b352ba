/*
 * Wraps a BasicCollection of info texts. The constructors pass straight to the base, and the
 * indexer hides the base one to cast each item from GetObject to ISObjectInfo.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Info texts of a shop object.
    /// </summary>
    public class ISObjectInfoCollection : BasicCollection
    {
        public ISObjectInfoCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ISObjectInfoCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new ISObjectInfo this[int index]
        {
            get { return (ISObjectInfo)GetObject(index); }
        }
    }
}
