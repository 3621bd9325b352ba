/*
 * Wraps BasicCollection so that indexing yields Profile objects; both constructors pass their
 * arguments to the base unchanged.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Profiles of the shop.
    /// </summary>
    public class ProfileCollection : BasicCollection
    {
        public ProfileCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ProfileCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer and casts what GetObject returns to Profile.
        /// </summary>
        public new Profile this[int index]
        {
            get { return (Profile)GetObject(index); }
        }
    }
}
