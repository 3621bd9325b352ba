using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base class for all reflected versions of table based objects
    /// </summary>
    abstract class ISObjectBaseWithSettingAttributes : ISObjectBaseAttributes
    {
        /// <summary>
        /// int.MinValue marks that no setting holder is assigned yet, since valid IDs are expected
        /// to differ from it.
        /// </summary>
        public int IDSettingHolder = int.MinValue;
    }

    abstract class LangISObjectBaseWithSettingAttributes : LangISObjectBaseAttributes
    {
        public int IDSettingHolder = int.MinValue;
    }

    abstract class LangISObjectBaseAttributes : ISObjectBaseAttributes
    {
        /// <summary>
        /// Same int.MinValue convention: no language-dependent record linked.
        /// </summary>
        public int IDLanguageDependant = int.MinValue;
    }


}
