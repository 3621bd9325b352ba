/*
 * An object's change-log entry as a stored business object with a long primary key. The internal
 * constructor fills every field of a new entry from the log holder, the enum values, the texts and
 * the current session. The public constructors pass a key or loaded data to the base class. The
 * read-only properties cast the stored shorts back to enums and call CheckAttributes before
 * reading a field.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// One entry of an object's change log: what kind of change, where it came from, the text template key with
    /// its parameters (addInfo, ';'-separated) and a readable detail.
    /// </summary>
    public class ObjectLog : BaseBusinessObject
    {
        /// <summary>
        /// Stored fields of one entry; the three enum kinds are kept as shorts and cast back by the
        /// properties.
        /// </summary>
        class ObjectLogAttributes : BaseAttributes
        {
            public long IDObjectLog = INT_NULL_KEY;
            public long IDLogHolder = INT_NULL_KEY;
            public short LogType = 0;
            public short RecordType = 0;
            public short SourceType = 0;
            public string TemplateKey = String.Empty;
            public string AddInfo = String.Empty;
            public string Detail = String.Empty;
            /// <summary>
            /// Unlike the other strings, PrevValue and NewValue start as null rather than empty,
            /// and nothing in this class exposes them.
            /// </summary>
            public string PrevValue = null;
            public string NewValue = null;
            public bool InExchange = false;
            public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
            public int IDAccount = INT_NULL_KEY;

            /// <summary>
            /// The key is a long, so the base class goes through GetLongPrimaryKey and
            /// SetPrimaryKey(long) rather than their int forms.
            /// </summary>
            public override bool IsLongPrimaryKey
            {
                get { return true; }
            }

            public override long GetLongPrimaryKey()
            {
                return IDObjectLog;
            }

            public override void SetPrimaryKey(long Value)
            {
                IDObjectLog = Value;
            }
        }

        ObjectLogAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ObjectLogAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ObjectLog(BusinessCore inBusinessCore, long PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ObjectLog(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Builds a new entry for the holder; the body writes _Attributes directly, so it needs
        /// CreateAttributes to have run during base construction.
        /// </summary>
        internal ObjectLog(BusinessCore inBusinessCore, LogHolder holder, EnumLogType logType, EnumLogRecordType recordType, EnumLogSourceType sourceType,
            string templateKey, string addInfo, string detail, string prevValue, string newValue, bool inExchange)
            : base(inBusinessCore)
        {
            // The holder's key is copied now, so it must already have the key it will be stored
            // under.
            _Attributes.IDLogHolder = holder.IDLogHolder;
            _Attributes.LogType = (short)logType;
            _Attributes.RecordType = (short)recordType;
            _Attributes.SourceType = (short)sourceType;
            _Attributes.TemplateKey = templateKey;
            _Attributes.AddInfo = addInfo;
            _Attributes.Detail = detail;
            _Attributes.PrevValue = prevValue;
            _Attributes.NewValue = newValue;
            _Attributes.InExchange = inExchange;
            // Local time of the machine at construction, not at save, and the account of the
            // current user session.
            _Attributes.CreatedOn = DateTime.Now;
            _Attributes.IDAccount = inBusinessCore.UserSession.IDAccount;
        }

        /// <summary>
        /// Unlike the other getters, this one reads the field without CheckAttributes.
        /// </summary>
        public long IDObjectLog
        {
            get { return _Attributes.IDObjectLog; }
        }

        /// <summary>
        /// Casts the stored short back to the enum; a stored value outside the enum still casts
        /// without error.
        /// </summary>
        public EnumLogRecordType RecordType
        {
            get { CheckAttributes(); return (EnumLogRecordType)_Attributes.RecordType; }
        }

        public string TemplateKey
        {
            get { CheckAttributes(); return _Attributes.TemplateKey; }
        }

        public string AddInfo
        {
            get { CheckAttributes(); return _Attributes.AddInfo; }
        }

        public string Detail
        {
            get { CheckAttributes(); return _Attributes.Detail; }
        }

        public DateTime CreatedOn
        {
            get { CheckAttributes(); return _Attributes.CreatedOn; }
        }
    }
}
