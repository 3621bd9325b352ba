/*
 * Holds the per-language file rows of one file reference, with a typed indexer and a lookup by
 * language key.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The files of a file reference by language.
    /// </summary>
    public class URLReferenceLangAttrsCollection : BasicCollection
    {
        public URLReferenceLangAttrsCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public URLReferenceLangAttrsCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public URLReferenceLangAttrsCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new URLReferenceLangAttrs this[int index]
        {
            get { return (URLReferenceLangAttrs)GetObject(index); }
        }

        /// <summary>
        /// Returns the first row whose IDLanguage equals idLanguage, or null when none does.
        /// URLReference.CloneItem takes that null as the cue to add a row for the language.
        /// </summary>
        public URLReferenceLangAttrs FindByLanguage(int idLanguage)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].IDLanguage == idLanguage)
                    return this[i];
            return null;
        }
    }
}
