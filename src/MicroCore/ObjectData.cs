using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// One row of a query result: the values by column index, with the lower-case column names of the result set.
    /// </summary>
    public class ObjectData : ArrayList
    {
        public class TableInfo
        {
            public string Property = string.Empty;
            public string Prefix = string.Empty;
        }

        /// <summary>
        /// Lower-case column name ("prefix_column") to index; shared by all rows of one result set.
        /// </summary>
        public Dictionary<string, int> ColumnMapping = new Dictionary<string, int>();
        public List<TableInfo> Tables = new List<TableInfo>();
        public string QueryConfigName = string.Empty;
        public bool OnlyShortData = false;
        /// <summary>
        /// The language of the language-dependent data of the row; -1 when the row has none.
        /// </summary>
        public int IDLanguage = -1;

        public string TablesToStr()
        {
            return string.Join(",", Tables.Select(t => t.Property + ":" + t.Prefix));
        }

        public string ColumnsToStr()
        {
            return string.Join(",", ColumnMapping.Keys);
        }
    }
}
