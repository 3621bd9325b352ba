using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.Global
{
    /// <summary>
    /// The licence restrictions of the shop, read from the database (table Restriction: name and value).
    /// A restriction that is not stored limits nothing; the row "demo" with value 1 marks a demo licence.
    /// </summary>
    public static class Restrictions
    {
        public const string DEMO = "demo";

        private static Dictionary<string, Restriction> _Table = new Dictionary<string, Restriction>(StringComparer.OrdinalIgnoreCase);

        public static bool Loaded { get; private set; }

        public static bool IsDemo { get; private set; }

        public static IDictionary<string, Restriction> Table
        {
            get { return new System.Collections.ObjectModel.ReadOnlyDictionary<string, Restriction>(_Table); }
        }

        /// <summary>
        /// Reads the restrictions again from the database.
        /// </summary>
        public static void LoadData(DBEngine dbEngine)
        {
            Dictionary<string, Restriction> table = new Dictionary<string, Restriction>(StringComparer.OrdinalIgnoreCase);
            using (SqlDataReader reader = dbEngine.ExecuteReader(CommandType.Text, "SELECT strName, strValue FROM Restriction"))
                while (reader.Read())
                    table[reader.GetString(0)] = new Restriction(reader.GetString(0), reader.IsDBNull(1) ? null : reader.GetString(1));
            Restriction demo;
            IsDemo = table.TryGetValue(DEMO, out demo) && demo.Value as string == "1";
            _Table = table;
            Loaded = true;
        }
    }
}
