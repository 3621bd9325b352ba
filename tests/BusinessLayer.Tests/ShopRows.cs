using System;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace BusinessLayer.Tests
{
    /// <summary>
    /// The classes that read the licence restrictions (static, per process) run one after another.
    /// </summary>
    [CollectionDefinition("Restrictions")]
    public class RestrictionsCollection
    {
    }

    /// <summary>
    /// Rows the tests start from, written straight into the stand-in.
    /// </summary>
    internal static class ShopRows
    {
        /// <summary>
        /// Runs the statement with the values as @p0, @p1, … and returns the new identity.
        /// </summary>
        public static int Insert(BusinessCore core, string sql, params object[] values)
        {
            SqlParameter[] pars = new SqlParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
                pars[i] = new SqlParameter("@p" + i, values[i] ?? DBNull.Value);
            return Convert.ToInt32(core.DBEngineMod.ExecuteScalar(CommandType.Text, sql + "; SELECT SCOPE_IDENTITY()", pars));
        }

        public static int Count(BusinessCore core, string sql, params object[] values)
        {
            SqlParameter[] pars = new SqlParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
                pars[i] = new SqlParameter("@p" + i, values[i] ?? DBNull.Value);
            return Convert.ToInt32(core.DBEngineMod.ExecuteScalar(CommandType.Text, sql, pars));
        }

        public static int ISObject(BusinessCore core, ISObjectTypeEnum type, string uniqueID, bool builtIn)
        {
            return Insert(core, "INSERT INTO ISObject (intIDISObjectType, strUniqueID, bitBuiltIn) VALUES (@p0, @p1, @p2)", (int)type, uniqueID, builtIn);
        }

        public static Language Language(BusinessCore core, string code)
        {
            int iso = ISObject(core, ISObjectTypeEnum.LANGUAGE, code, false);
            return new Language(core, Insert(core, "INSERT INTO Language (intIDISObject, strCode) VALUES (@p0, @p1)", iso, code));
        }

        /// <summary>
        /// Stores the restriction (null removes it) and reads the restrictions again.
        /// </summary>
        public static void Restrict(BusinessCore core, string name, string value)
        {
            core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "DELETE FROM Restriction WHERE strName = @n", new SqlParameter("@n", name));
            if (value != null)
                core.DBEngineMod.ExecuteNonQuery(CommandType.Text, "INSERT INTO Restriction (strName, strValue) VALUES (@n, @v)", new SqlParameter("@n", name), new SqlParameter("@v", value));
            Quaretix.InShop.Global.Restrictions.LoadData(core.DBEngineMod);
        }
    }
}
