/*
 * Holds the URLReference objects of a shop object, with a typed indexer and a lookup by guid.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// File references of a shop object.
    /// </summary>
    public class URLReferenceCollection : BasicCollection
    {
        public URLReferenceCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public URLReferenceCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public URLReferenceCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new URLReference this[int index]
        {
            get { return (URLReference)GetObject(index); }
        }

        /// <summary>
        /// Scans in index order and returns the first reference whose Guid equals guid under an
        /// ordinal, case-insensitive comparison, or null when none matches. When guids repeat, the
        /// lowest index wins.
        /// </summary>
        public URLReference FindByGuid(string guid)
        {
            for (int i = 0; i < Count; i++)
                if (string.Equals(this[i].Guid, guid, System.StringComparison.OrdinalIgnoreCase))
                    return this[i];
            return null;
        }
    }
}
