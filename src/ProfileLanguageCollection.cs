/*
 * Lists the ProfileLanguage rows of a profile through a typed indexer. The three constructors hand
 * a name, an owner object or a source collection to BasicCollection.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The languages of a profile.
    /// </summary>
    public class ProfileLanguageCollection : BasicCollection
    {
        public ProfileLanguageCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ProfileLanguageCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ProfileLanguageCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// Casts what GetObject returns for the index to ProfileLanguage.
        /// </summary>
        public new ProfileLanguage this[int index]
        {
            get { return (ProfileLanguage)GetObject(index); }
        }
    }
}
