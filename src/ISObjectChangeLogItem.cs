using System;
using System.Data.SqlClient;
using Quaretix.InShop.Tools;
using Quaretix.InShop.Interfaces;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Tools;
using Quaretix.InShop.Misc.General;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Jeden záznam s informací o změnách na ISObjectBase
    /// </summary>
    public class ISObjectChangeLogItem : IChangeLogItem
    {
        public long IDRow { get; set; }
        public DateTime ChangedOn { get; set; }

        public EnumLogSourceType SourceType { get; set; }
        public ChangeTypeEnum ChangeType { get; set; }

        public int IDNest { get; set; }
        public int IDAccount { get; set; }
        public string Lang { get; set; }
        public string AccountName { get; set; }
        public string PCUser { get; set; }
        public string PCName { get; set; }

        public string Message { get; set; } //vlastní obsah zprávy (tj. důvod změny pro History kolekci)

        public bool InExchange { get; set; }

        /// <summary>
        /// Stored XML or null (Used only within Object history)
        /// </summary>
        public String PrevValue
        {
            get; set;
        }

        /// <summary>
        /// Stored XML or null (Used only within Object history)
        /// </summary>
        public String NewValue
        {
            get;
            set;
        }

        /// <summary>
        /// Used only when <see cref="ChangeType"/> is <see cref="ChangeTypeEnum.Update"/> and properties are set by <see cref="UpdatedProperties"/>
        /// </summary>
        public String Details { get;  set; }

        /// <summary>
        /// Used only with <see cref="ChangeType"/> is <see cref="ChangeTypeEnum.Update"/>, else is null
        /// </summary>
        public string UpdatedProperties { get;  set; }

        public bool HasDetails
        {
            get
            {
                return !String.IsNullOrEmpty(Details);
            }
        }

        public ISObjectChangeLogItem()
        { }

        //reader poziciuje do polozky idrow, date, changeType, ...
        public async Task LoadAsync(SqlDataReader reader)
        {
            IDRow = await reader.GetFieldValueAsync<long>(0);
            ChangedOn = await reader.GetFieldValueAsync<DateTime>(1);
            ChangeType = StaticFunctions.ConvertTo<ChangeTypeEnum>(await reader.GetFieldValueAsync<int>(2));
            IDNest = await reader.GetFieldValueAsync<int>(3);
            IDAccount = await reader.GetFieldValueAsync<int>(4);
            Lang = null;
            // GetFieldValueAsync<string> throws on a database NULL, so columns 5 to 10 must hold
            // values.
            Message = await reader.GetFieldValueAsync<string>(5);
            Details = await reader.GetFieldValueAsync<string>(6);
            UpdatedProperties = await reader.GetFieldValueAsync<string>(7);
            SourceType = StaticFunctions.ConvertTo<EnumLogSourceType>(await reader.GetFieldValueAsync<short>(8));
            PCName = await reader.GetFieldValueAsync<string>(9);
            PCUser = await reader.GetFieldValueAsync<string>(10);
            InExchange = await reader.GetFieldValueAsync<bool>(11);
        }

        //reader poziciuje do polozky idrow, date, changeType, ...
        public void Load(SqlDataReader reader)
        {
            IDRow = reader.GetInt64(0);
            ChangedOn = reader.GetDateTime(1);
            ChangeType = StaticFunctions.ConvertTo<ChangeTypeEnum>(reader.GetInt32(2));
            IDNest = reader.GetInt32(3);
            IDAccount = reader.GetInt32(4);
            Lang = null;
            // GetString throws on a database NULL, so these columns must not be NULL.
            Message = reader.GetString(5);
            Details = reader.GetString(6);
            UpdatedProperties = reader.GetString(7);
            SourceType = StaticFunctions.ConvertTo<EnumLogSourceType>(reader.GetInt16(8));
            PCName = reader.GetString(9);
            PCUser = reader.GetString(10);
            InExchange = reader.GetBoolean(11);
        }
    }
}
