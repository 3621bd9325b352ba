using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// What the product and level texts use of the core: friendly names, derived texts, the import rules,
    /// the cache and the stored files.
    /// </summary>
    public partial class BusinessCore
    {
        private bool? _IsDerivedTextsInstalled;
        private ObjectCache _Cache;

        /// <summary>
        /// Makes the automatic friendly names of texts when they are saved; null makes none.
        /// </summary>
        public FriendlyUrlManager FriendlyUrlManager { get; set; } = new FriendlyUrlManager();

        public bool GenerateAutoFriendlyNameDisabled { get; set; }

        /// <summary>
        /// True when the database has the tables of derived texts.
        /// </summary>
        public bool IsDerivedTextsInstalled
        {
            get
            {
                if (!_IsDerivedTextsInstalled.HasValue)
                    _IsDerivedTextsInstalled = ExistsTable("ProductLangTextDerived") && ExistsTable("LevelLangTextDerived");
                return _IsDerivedTextsInstalled.Value;
            }
            set { _IsDerivedTextsInstalled = value; }
        }

        /// <summary>
        /// The rules of the running product import; null outside an import.
        /// </summary>
        public SpecialProductImport SpecialProductImport { get; set; }

        public ObjectCache Cache
        {
            get { return _Cache ?? (_Cache = new ObjectCache()); }
        }

        /// <summary>
        /// The folder of the stored files (pictures, attachments, icons); null when files are not kept here.
        /// </summary>
        public string FilesPath { get; set; }

        public Exception GetExceptionByResult(RESULT_STATE result)
        {
            return GetExceptionByResult(result, null);
        }
    }
}
