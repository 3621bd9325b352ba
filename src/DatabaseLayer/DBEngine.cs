/*
 * Runs T-SQL text or stored procedures against the one connection string given to the constructor.
 * Every command is built by CreateCommand, which skips null parameters and turns null values into
 * DBNull. The non-query and scalar calls open a connection and dispose it before they return. The
 * reader calls leave the connection open and tie it to the returned reader with
 * CommandBehavior.CloseConnection, so the caller must dispose the reader. Each synchronous call
 * has an async twin that does the same steps with awaited open and execute.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Quaretix.InShop.DatabaseLayer
{
    /// <summary>
    /// The library's access to SQL Server: each call opens a pooled connection from the connection string
    /// that the BusinessCore was started with.
    /// </summary>
    public class DBEngine
    {
        /// <summary>
        /// Markers for a missing int or DateTime value: the smallest value of each type.
        /// </summary>
        public const int INT_NULL_VALUE = Int32.MinValue;
        public static readonly DateTime DATETIME_NULL_VALUE = DateTime.MinValue;

        private readonly string _ConnectionString;

        public DBEngine(string connectionString)
        {
            _ConnectionString = connectionString;
        }

        private SqlCommand CreateCommand(SqlConnection conn, CommandType type, string text, SqlParameter[] pars)
        {
            SqlCommand cmd = new SqlCommand(text, conn);
            cmd.CommandType = type;
            if (pars != null)
                foreach (SqlParameter p in pars)
                {
                    // Null entries in the array are skipped, so a caller can pass an optional
                    // parameter as null.
                    if (p == null) continue;
                    // ADO.NET treats a parameter whose Value is null as not supplied, so null
                    // becomes DBNull to send SQL NULL; the caller's parameter object is changed in
                    // place.
                    if (p.Value == null) p.Value = DBNull.Value;
                    cmd.Parameters.Add(p);
                }
            return cmd;
        }

        public int ExecuteNonQuery(CommandType type, string text, params SqlParameter[] pars)
        {
            using (SqlConnection conn = new SqlConnection(_ConnectionString))
            {
                conn.Open();
                // The using blocks dispose the command and connection even when the command
                // throws.
                using (SqlCommand cmd = CreateCommand(conn, type, text, pars))
                    return cmd.ExecuteNonQuery();
            }
        }

        public async Task<int> ExecuteNonQueryAsync(CommandType type, string text, params SqlParameter[] pars)
        {
            using (SqlConnection conn = new SqlConnection(_ConnectionString))
            {
                await conn.OpenAsync();
                using (SqlCommand cmd = CreateCommand(conn, type, text, pars))
                    return await cmd.ExecuteNonQueryAsync();
            }
        }

        public Task<int> ExecuteProcedureNonQueryAsync(string procedure, params SqlParameter[] pars)
        {
            // The procedure name is the command text, run with CommandType.StoredProcedure.
            return ExecuteNonQueryAsync(CommandType.StoredProcedure, procedure, pars);
        }

        public object ExecuteScalar(CommandType type, string text, params SqlParameter[] pars)
        {
            using (SqlConnection conn = new SqlConnection(_ConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = CreateCommand(conn, type, text, pars))
                    return cmd.ExecuteScalar();
            }
        }

        public object ExecuteScalar(string procedure, SqlParameter[] pars)
        {
            // Runs a stored procedure and returns the first column of the first row;
            // SqlCommand.ExecuteScalar gives null when there are no rows.
            return ExecuteScalar(CommandType.StoredProcedure, procedure, pars);
        }

        public async Task<object> ExecuteScalarAsync(CommandType type, string text, params SqlParameter[] pars)
        {
            using (SqlConnection conn = new SqlConnection(_ConnectionString))
            {
                await conn.OpenAsync();
                using (SqlCommand cmd = CreateCommand(conn, type, text, pars))
                    return await cmd.ExecuteScalarAsync();
            }
        }

        /// <summary>
        /// The reader owns its connection: disposing the reader closes it.
        /// </summary>
        public SqlDataReader ExecuteReader(CommandType type, string text, params SqlParameter[] pars)
        {
            // The reader calls without a timeout use 30 seconds.
            return ExecuteReaderWithTimeout(type, text, 30, pars);
        }

        public Task<SqlDataReader> ExecuteReaderAsync(CommandType type, string text, params SqlParameter[] pars)
        {
            return ExecuteReaderWithTimeoutAsync(type, text, 30, pars);
        }

        public SqlDataReader ExecuteReaderWithTimeout(CommandType type, string text, int timeout, params SqlParameter[] pars)
        {
            // The connection is not in a using: on success the returned reader owns it, and the
            // catch disposes it only when opening or executing fails, then rethrows the same
            // exception.
            SqlConnection conn = new SqlConnection(_ConnectionString);
            try
            {
                conn.Open();
                SqlCommand cmd = CreateCommand(conn, type, text, pars);
                // CommandTimeout is in seconds, and SqlCommand takes 0 as no limit.
                cmd.CommandTimeout = timeout;
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }

        public async Task<SqlDataReader> ExecuteReaderWithTimeoutAsync(CommandType type, string text, int timeout, params SqlParameter[] pars)
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            try
            {
                // As in the synchronous version, a failure here or in the execute below disposes
                // the connection in the catch before it rethrows.
                await conn.OpenAsync();
                SqlCommand cmd = CreateCommand(conn, type, text, pars);
                cmd.CommandTimeout = timeout;
                return await cmd.ExecuteReaderAsync(CommandBehavior.CloseConnection);
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }
    }
}
