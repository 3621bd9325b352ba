/*
 * Keeps the common record behind each shop object: its type, a generated UniqueID, an external ID,
 * a nest, deletion and built-in flags, and the keys of its state, log and document holders. A new
 * record is made in memory with a fresh GUID. An existing one is loaded by primary key, from
 * ObjectData, or by type and external ID, optionally narrowed to a nest. The holder keys are
 * filled and saved by the holder properties and SaveAttrs in the class's other part.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The shared record of every shop object: its type, unique and external IDs, nest and flags.
    /// </summary>
    public partial class ISObject : BaseBusinessObject
    {
        class ISObjectAttributes : BaseAttributes
        {
            public int IDISObject = INT_NULL_KEY;
            public int IDISObjectType = INT_NULL_KEY;
            public string UniqueID = String.Empty;
            public string ExternalID = String.Empty;
            public int IDNest = INT_NULL_KEY;
            public bool IsDeleted = false;
            public bool BuiltIn = false;
            /// <summary>
            /// The state and log holder keys are long and the document holder key is int, matching
            /// the property types in the other part.
            /// </summary>
            public long IDStateHolder = INT_NULL_KEY;
            public long IDLogHolder = INT_NULL_KEY;
            public int IDDocumentHolder = INT_NULL_KEY;

            public override int GetPrimaryKey()
            {
                return IDISObject;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDISObject = Value;
            }
        }

        ISObjectAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ISObjectAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ISObject(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ISObject(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// A new record of an object of the type, with a new UniqueID, which is its external ID when none is given.
        /// </summary>
        internal ISObject(BusinessCore inBusinessCore, int isObjectType, string externalID, int nestID = INT_NULL_KEY)
            : base(inBusinessCore)
        {
            _Attributes.IDISObjectType = isObjectType;
            // Upper-case GUID text with hyphens in groups of 8-4-4-4-12 hex digits. A null
            // externalID copies this value, so both fields hold the same 36 characters, while an
            // empty string is kept as given.
            _Attributes.UniqueID = Guid.NewGuid().ToString().ToUpper();
            _Attributes.ExternalID = externalID ?? _Attributes.UniqueID;
            _Attributes.IDNest = nestID;
        }

        /// <summary>
        /// The record of the object of the type with the external ID, in the nest when one is given; throws
        /// EdbItmNotExists when there is none.
        /// </summary>
        internal ISObject(BusinessCore inBusinessCore, int isObjectType, string externalID, int nestID, bool byExternalID)
            : base(inBusinessCore)
        {
            // Without a nest, the lookup matches on type and external ID only, so a record in any
            // nest can be found.
            if (nestID == INT_NULL_KEY)
                LoadByForeignKeys(new[] { "IDISObjectType", "ExternalID" }, new object[] { isObjectType, externalID });
            else
                LoadByForeignKeys(new[] { "IDISObjectType", "ExternalID", "IDNest" }, new object[] { isObjectType, externalID, nestID });
        }

        public int IDISObject
        {
            // Read without CheckAttributes, so a new record returns the field's initial value
            // until a key is set.
            get { return _Attributes.IDISObject; }
        }

        public int IDISObjectType
        {
            get { CheckAttributes(); return _Attributes.IDISObjectType; }
        }

        public string UniqueID
        {
            get { CheckAttributes(); return _Attributes.UniqueID; }
        }

        public string ExternalID
        {
            get { CheckAttributes(); return _Attributes.ExternalID; }
            set { _Attributes.ExternalID = SetAttrribute(ref _Attributes.ExternalID, value); }
        }

        public bool IsDeleted
        {
            get { CheckAttributes(); return _Attributes.IsDeleted; }
            set { _Attributes.IsDeleted = SetAttrribute(ref _Attributes.IsDeleted, value); }
        }

        public bool BuiltIn
        {
            // Read-only here; nothing in this class sets it, so its value comes from loaded data.
            get { CheckAttributes(); return _Attributes.BuiltIn; }
        }
    }
}
