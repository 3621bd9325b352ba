/*
 * A typed list of change-log entries, usually bound to one LogHolder. Its indexer casts each
 * stored object to ObjectLog.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Entries of an object's change log.
    /// </summary>
    public class ObjectLogCollection : BasicCollection
    {
        public ObjectLogCollection(BusinessCore inpBusinessCore, string inpName)
            : base(inpBusinessCore, inpName)
        {
        }

        /// <summary>
        /// Binds the collection to a log holder under the given name.
        /// </summary>
        public ObjectLogCollection(BusinessCore inpBusinessCore, string inpName, LogHolder owner)
            : base(inpBusinessCore, inpName, owner)
        {
        }

        public ObjectLogCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// Throws InvalidCastException if the base collection holds an object that is not an
        /// ObjectLog.
        /// </summary>
        public ObjectLog this[int index]
        {
            get { return (ObjectLog)GetObject(index); }
        }
    }
}
