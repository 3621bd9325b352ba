using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Runs the reads and writes of business objects through the DBEngine and turns result sets into ObjectData rows.
    /// </summary>
    public class BaseModule
    {
        public BaseModule(DBEngine dbEngine)
        {
            DBEngine = dbEngine;
        }

        public DBEngine DBEngine { get; private set; }

        /// <summary>
        /// The error of the last call that did not end OK.
        /// </summary>
        public Exception LastException { get; protected set; }

        /// <summary>
        /// Runs a procedure and puts its first row into data.Data; NOT_FOUND when it returns no row.
        /// </summary>
        public RESULT_STATE ReadObjectByParams(ref BaseData data, string procedure, SqlParameter[] pars)
        {
            try
            {
                DataList rows = ReadList(CommandType.StoredProcedure, procedure, pars, procedure);
                if (rows.Count == 0) return RESULT_STATE.NOT_FOUND;
                data.Data = rows[0];
                return RESULT_STATE.OK;
            }
            catch (Exception e)
            {
                LastException = e;
                return RESULT_STATE.ERROR;
            }
        }

        public RESULT_STATE ExecuteRequest(string procedure, SqlParameter[] pars)
        {
            try
            {
                DBEngine.ExecuteNonQuery(CommandType.StoredProcedure, procedure, pars);
                return RESULT_STATE.OK;
            }
            catch (Exception e)
            {
                LastException = e;
                return RESULT_STATE.ERROR;
            }
        }

        public DataList ReadList(CommandType type, string text, SqlParameter[] pars, string queryName)
        {
            using (SqlDataReader reader = DBEngine.ExecuteReader(type, text, pars))
                return ReadRows(reader, queryName);
        }

        public async Task<DataList> ReadListAsync(CommandType type, string text, SqlParameter[] pars, string queryName)
        {
            using (SqlDataReader reader = await DBEngine.ExecuteReaderAsync(type, text, pars))
                return ReadRows(reader, queryName);
        }

        private static DataList ReadRows(SqlDataReader reader, string queryName)
        {
            DataList result = new DataList();
            var mapping = new System.Collections.Generic.Dictionary<string, int>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string name = reader.GetName(i).ToLower();
                if (!mapping.ContainsKey(name)) mapping.Add(name, i);
            }
            var tables = new System.Collections.Generic.List<ObjectData.TableInfo> { new ObjectData.TableInfo { Property = "this" } };
            while (reader.Read())
            {
                ObjectData row = new ObjectData { ColumnMapping = mapping, Tables = tables, QueryConfigName = queryName };
                for (int i = 0; i < reader.FieldCount; i++)
                    row.Add(reader.GetValue(i));
                result.Add(row);
            }
            return result;
        }

        /// <summary>
        /// Writes the error to the trace; level 1 is an error the caller rethrows.
        /// </summary>
        public void WriteError(Exception e, int level)
        {
            System.Diagnostics.Trace.WriteLine("[" + level + "] " + e);
        }
    }
}
