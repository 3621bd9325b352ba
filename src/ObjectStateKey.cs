/*
 * Stores one state key definition: a state group and key code, plus a data type name, an owner
 * account id, a creation time and a Guid. The nested attributes class holds the columns, and
 * IDStateKey is the long primary key. An instance is loaded by primary key, by foreign keys or
 * from ObjectData, or it is built as a new row marked INSERTED. The (group, keyCode) constructor
 * searches on intStateGroup and strKeyCode and creates a new key only when the caller asks for it.
 * Update is overridden with an empty body and does not call the base implementation.
 */
using System;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using System.Reflection;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
    public class ObjectStateKey : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Column holder for one key row; StateGroup is kept as a short and exposed through the
        /// StateGroup property as EnumObjectStateGroup.
        /// </summary>
        public class ObjectStateKeyAttributes: Quaretix.InShop.MicroCore.BaseAttributes
        {
            //primary key
            public Int64 IDStateKey = BaseAttributes.INT_NULL_KEY;
            
            //attributes
            public Guid Guid = Guid.Empty;
            public short StateGroup = (short)0;
            public string KeyCode = String.Empty;
            /// <summary>
            /// Type name that StateHolder.getDataType resolves to pick which value slot of an
            /// ObjectStateValue is read.
            /// </summary>
            public string DataType = String.Empty;
            public DateTime CreatedTime = DBEngine.DATETIME_NULL_VALUE;
			/// <summary>
			/// Stays INT_NULL_KEY unless CreateNew finds a user session or IDAccount/Account is
			/// set.
			/// </summary>
			public int IDAccount = BaseAttributes.INT_NULL_KEY;
            /// <summary>
            /// Base-class hook that writes the primary key value into IDStateKey.
            /// </summary>
            public override void SetPrimaryKey(long Value)
            {
                IDStateKey = Value;
            }
            public override bool IsLongPrimaryKey
            {
                get
                {
                    return true;
                }
            }
            public override Int64 GetLongPrimaryKey()
            {
                return IDStateKey;
            }
        }
        


        /// <summary>
        /// intignment na atributy
        /// </summary>
        ObjectStateKeyAttributes _Attributes;

        /// <summary>
        /// The null check means repeated calls keep the existing attributes instance and its
        /// values.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ObjectStateKeyAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }


        /** 
          * reference na objekt
          */
        Account _Account = null;
       
        /**
         * prepisane metody nadradenej triedy
         */

        /// <summary>
        /// reimplementation, no update of this Data
        /// </summary>
        /// <returns></returns>
        protected override void Update()
        {
        }


        /**
          * konstruktor pre vytvorenie / a naplnenie indexu
          */
        //instanciacia existujuceho objektu
        public ObjectStateKey(BusinessCore inBusinessCore, Int64 PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        //instanciacia existujuceho objektu
        public ObjectStateKey(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        //constructor pre novu hodnotu
        public ObjectStateKey(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        //constructor pre novu hodnotu
        public ObjectStateKey(BusinessCore inBusinessCore, LogHolder inLogHolder)
			: base(inBusinessCore)
		{
            // The holder is only checked for null; the new key gets a fresh Guid and keeps the
            // default StateGroup 0 and empty KeyCode.
            if (inLogHolder == null)
			{
				throw new ENullObject();
			}

            //naplnenie atributov
            _Attributes.Guid = Guid.NewGuid();

            //zmenime status vytvoreneho objektu
            _SaveState = EnumSaveState.INSERTED;
        }
        public ObjectStateKey(BusinessCore inBusinessCore, short inStateGroup,string keyCode, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
            // Group values of zero or below and null or empty codes are rejected, because the
            // lookup needs both parts of the key.
            if (inStateGroup <= 0 || String.IsNullOrEmpty(keyCode))
			{
				throw new ENullObject();
			}

			// Column names for the lookup; their order must match KeyObjects, so index 0 is the
			// group and index 1 the code.
			String[] propNames = new String[]{"intStateGroup", "strKeyCode"};
			object[] KeyObjects = new object[]{inStateGroup,keyCode};

            // A missing row raises EdbItmNotExists; with CreateNewIfNotExists false it is
            // swallowed and the object is returned without a loaded row.
            try
            {
				//hladany kluc existuje, dame do atributu jeho PK				
				LoadByForeignKeys(propNames, KeyObjects);
			}
			catch (EdbItmNotExists)
			{
                if (CreateNewIfNotExists)
                    CreateNew(inStateGroup, keyCode);
			}
		}


        /// <summary>
        /// Fills the key fields from the lookup arguments so the new row matches what was searched
        /// for; CreatedTime and DataType are left at their defaults here.
        /// </summary>
        private void CreateNew(short inStateGroup, string keyCode)
        {
            //hladany kluc neexistuje, bude sa to vkladat do DB
            //naplnenie atributov
            _Attributes.Guid = Guid.NewGuid();
            _Attributes.StateGroup = inStateGroup;
            _Attributes.KeyCode = keyCode;
            // Without a user session the owner account keeps INT_NULL_KEY.
            if(_BusinessCore.UserSession!=null)
    			_Attributes.IDAccount = _BusinessCore.UserSession.IDAccount;
            //zmenime status vytvoreneho objektu
            _SaveState = EnumSaveState.INSERTED;
        }

        /**
         * accessory
         */
        public Int64 IDStateKey
        {
            // Unlike the other getters this one does not call CheckAttributes and returns the
            // stored id as it is.
            get
            {
                return _Attributes.IDStateKey;
            }
        }

        public Guid Guid
        {
            get
            {
                CheckAttributes();
                return _Attributes.Guid;
            }
        }


        /**
         * StateGroup
         */
        public EnumObjectStateGroup StateGroup
        {
            get
            {
                CheckAttributes();
                return(EnumObjectStateGroup) _Attributes.StateGroup;
            }
            //prepinac iba pre vkladanie, nepovole editaciu
            internal set
            {
				// The internal setter lets only this assembly change the group; SetAttrribute's
				// return value is written back to the field.
				_Attributes.StateGroup = SetAttrribute(ref _Attributes.StateGroup, (short)value);
            }
        }

        /**
         * KeyCode
         */
        public string KeyCode
        {
            get
            {
                CheckAttributes();
                return _Attributes.KeyCode;
            }
            //prepinac iba pre vkladanie, nepovole editaciu
            internal set
            {
                _Attributes.KeyCode = SetAttrribute(ref _Attributes.KeyCode, value);
            }
        }

		
		/**
		  * Account
		  */
		public int IDAccount
		{
			get
			{
				CheckAttributes();
				return _Attributes.IDAccount;
			}
			//prepinac iba pre vkladanie, nepovole editaciu
			internal set
			{
				_Attributes.IDAccount = SetAttrribute(ref _Attributes.IDAccount, value);
			}
		}

        /**
         * CreatedTime
         */
        public DateTime CreatedTime
        {
            get
            {
                CheckAttributes();
                return _Attributes.CreatedTime;
            }
            private set
            {
                _Attributes.CreatedTime = SetAttrribute(ref _Attributes.CreatedTime, value);
            }

        }


        /**
         * DataType
         */
        public string DataType
        {
            get
            {
                CheckAttributes();
                return _Attributes.DataType;
            }
            // Public setter, so the type name can be changed after construction, which changes how
            // StateHolder.GetState reads every value of this key.
            set
            {
                _Attributes.DataType = SetAttrribute(ref _Attributes.DataType, value);
            }
        }


		/**
		  * Account
		  */
		public Account Account
		{
			get
			{
				// Resolves the Account from IDAccount through GetPropertyValue and caches it in
				// _Account for later reads.
				return (Account)(_Account = (Account)GetPropertyValue("Account", _Account, IDAccount));
			}
			//prepinac iba pre vkladanie, nepovole editaciu
			set
			{
				// A null account passes int.MinValue as the new IDAccount.
				_Account = (Account) SetProperty(_Account, value, ref _Attributes.IDAccount, value != null ? value.IDAccount : int.MinValue);
			}
		}

    }
}
