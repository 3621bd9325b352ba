using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The change log of an object, and where its entries come from.
    /// </summary>
    public class LogHolder : BaseBusinessObject
    {
        class LogHolderAttributes : BaseAttributes
        {
            public long IDLogHolder = INT_NULL_KEY;

            public override bool IsLongPrimaryKey
            {
                get { return true; }
            }

            public override long GetLongPrimaryKey()
            {
                return IDLogHolder;
            }

            public override void SetPrimaryKey(long Value)
            {
                IDLogHolder = Value;
            }
        }

        LogHolderAttributes _Attributes;
        ObjectLogCollection _ObjectLog;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new LogHolderAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public LogHolder(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public LogHolder(BusinessCore inBusinessCore, long PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public LogHolder(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public long IDLogHolder
        {
            get { return _Attributes.IDLogHolder; }
        }

        /// <summary>
        /// The entries of the log, oldest first.
        /// </summary>
        public ObjectLogCollection ObjectLog
        {
            get
            {
                if (_ObjectLog == null)
                {
                    _ObjectLog = new ObjectLogCollection(_BusinessCore, "ObjectLogOfHolder", this);
                    RegisterInnerCollection(_ObjectLog);
                }
                return _ObjectLog;
            }
        }

        /// <summary>
        /// The ISObject record whose log this is.
        /// </summary>
        internal ISObject Owner { get; set; }

        /// <summary>
        /// Adds an entry by the current account; it is stored when the holder is saved. markOwnerChanged marks the
        /// ISObject record changed, so that the save of its object stores the entry.
        /// </summary>
        public void AddNewObjectLog(EnumLogType logType, EnumLogRecordType recordType, EnumLogSourceType sourceType, string templateKey,
            string addInfo, string detail, object prevValue, object newValue, bool markOwnerChanged)
        {
            ObjectLog.Add(new ObjectLog(_BusinessCore, this, logType, recordType, sourceType, templateKey, addInfo, detail,
                prevValue != null ? prevValue.ToString() : null, newValue != null ? newValue.ToString() : null, _BusinessCore.ForExchange));
            if (markOwnerChanged && Owner != null)
                Owner.MarkUpdated();
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            if (_ObjectLog != null)
                _ObjectLog.SaveCollection(CheckVersion);
        }

        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        public static string GetUserName()
        {
            return Environment.UserName;
        }
    }
}
