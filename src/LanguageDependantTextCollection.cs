/*
 * Holds the language rows of one object's texts. The indexer casts each item from GetObject to
 * LanguageDependantText, and FindByLanguage scans the rows.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The texts of a shop object by language.
    /// </summary>
    public class LanguageDependantTextCollection : BasicCollection
    {
        public LanguageDependantTextCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public LanguageDependantTextCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new LanguageDependantText this[int index]
        {
            get { return (LanguageDependantText)GetObject(index); }
        }

        /// <summary>
        /// Scans the rows in order and returns the first one with the language key, or null if none
        /// has it. If two rows share a language, the later one is never found.
        /// </summary>
        public LanguageDependantText FindByLanguage(int idLanguage)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].IDLanguage == idLanguage)
                    return this[i];
            return null;
        }
    }
}
