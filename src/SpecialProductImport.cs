using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Rules of a product import.
    /// </summary>
    public class SpecialProductImport
    {
        /// <summary>
        /// UniqueIDs of the languages whose product texts the import keeps when it would delete them.
        /// </summary>
        public IEnumerable<string> PreserveLanguages { get; set; }
    }
}
