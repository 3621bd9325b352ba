using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The change log of an object, and where its entries come from.
    /// </summary>
    public class LogHolder
    {
        private class LogEntry
        {
            public EnumLogType LogType;
            public EnumLogRecordType RecordType;
            public EnumLogSourceType SourceType;
            public string TemplateKey;
            public string AddInfo;
            public string Detail;
            public object PrevValue;
            public object NewValue;
            public DateTime CreatedOn;
        }

        private readonly List<LogEntry> _NewEntries = new List<LogEntry>();

        /// <summary>
        /// The ISObject whose log this is; its save stores the new entries.
        /// </summary>
        internal ISObject Owner { get; set; }

        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        public static string GetUserName()
        {
            return Environment.UserName;
        }

        /// <summary>
        /// Adds an entry that is stored with the next save of the ISObject; markOwnerChanged marks the ISObject
        /// UPDATED, so that saving its object stores the entry.
        /// </summary>
        public void AddNewObjectLog(EnumLogType logType, EnumLogRecordType recordType, EnumLogSourceType sourceType, string templateKey, string addInfo, string detail, object prevValue, object newValue, bool markOwnerChanged)
        {
            _NewEntries.Add(new LogEntry { LogType = logType, RecordType = recordType, SourceType = sourceType, TemplateKey = templateKey,
                AddInfo = addInfo, Detail = detail, PrevValue = prevValue, NewValue = newValue, CreatedOn = DateTime.Now });
            if (markOwnerChanged && Owner != null) Owner.MarkUpdated();
        }

        /// <summary>
        /// Writes the entries added since the last save.
        /// </summary>
        internal void SaveNewEntries(DBEngine dbEngine, int idISObject)
        {
            foreach (LogEntry e in _NewEntries)
                dbEngine.ExecuteNonQuery(CommandType.Text,
                    "INSERT INTO ObjectLog (intIDISObject, intLogType, intRecordType, intSourceType, strTemplateKey, strAddInfo, strDetail, strPrevValue, strNewValue, datCreatedOn) " +
                    "VALUES (@IDISObject, @LogType, @RecordType, @SourceType, @TemplateKey, @AddInfo, @Detail, @PrevValue, @NewValue, @CreatedOn)",
                    new SqlParameter("@IDISObject", idISObject), new SqlParameter("@LogType", (short)e.LogType),
                    new SqlParameter("@RecordType", (short)e.RecordType), new SqlParameter("@SourceType", (short)e.SourceType),
                    new SqlParameter("@TemplateKey", DbText(e.TemplateKey)), new SqlParameter("@AddInfo", DbText(e.AddInfo)),
                    new SqlParameter("@Detail", DbText(e.Detail)), new SqlParameter("@PrevValue", DbText(e.PrevValue)),
                    new SqlParameter("@NewValue", DbText(e.NewValue)), new SqlParameter("@CreatedOn", e.CreatedOn));
            _NewEntries.Clear();
        }

        private static object DbText(object value)
        {
            return value != null ? (object)value.ToString() : DBNull.Value;
        }
    }
}
