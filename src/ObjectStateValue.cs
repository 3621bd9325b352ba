/*
 * Stores one value of a state key for one state holder, linked by IDStateHolder and IDStateKey. It
 * has separate string, bool, Int64 and double slots, and StateHolder.GetState reads one of them
 * according to the key's DataType, with DateTime and TimeSpan kept as ticks in IntValue.
 * Constructors load an existing row by primary key, foreign keys or ObjectData, or build a new row
 * marked INSERTED. The lookup constructor searches on holder id and key id only when the holder
 * already has an id. Otherwise it creates a new value or throws EObjectNotInserted. Holder, key
 * and account objects are resolved lazily from their ids and cached in private fields.
 */
using System;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using System.Reflection;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
    public class ObjectStateValue : BaseBusinessObject, ISaveAsyncBusinessObject
    {

        /// <summary>
        /// Cached referenced objects, set by the constructors or filled on first access by the
        /// matching property getters.
        /// </summary>
        StateHolder _StateHolder = null;
        ObjectStateKey _StateKey = null;
        Account _Account = null;

      
        public class ObjectStateValueAttributes : Quaretix.InShop.MicroCore.BaseAttributes
        {
            //primary key
            public Int64 IDStateValue = BaseAttributes.INT_NULL_KEY;

            //attributes
            public string StringValue;
            /// <summary>
            /// Only one of these value slots is meaningful for a given row; which one depends on
            /// the key's DataType.
            /// </summary>
            public bool BoolValue;
            /// <summary>
            /// Also holds DateTime and TimeSpan values as ticks, as StateHolder.SetState writes
            /// them.
            /// </summary>
            public Int64 IntValue;
            public double NumValue;
            public Int64 IDStateHolder = BaseAttributes.INT_NULL_KEY;
            public Int64 IDStateKey = BaseAttributes.INT_NULL_KEY;
            /// <summary>
            /// CreatedTime and UpdatedTime are only read here; nothing in this class assigns them.
            /// </summary>
            public DateTime CreatedTime = DBEngine.DATETIME_NULL_VALUE;
            public DateTime UpdatedTime = DBEngine.DATETIME_NULL_VALUE;
			/// <summary>
			/// Stays INT_NULL_KEY unless CreateNew finds a user session or IDAccount/Account is
			/// set.
			/// </summary>
			public int IDAccount = BaseAttributes.INT_NULL_KEY;
            public override void SetPrimaryKey(long Value)
            {
                IDStateValue = Value;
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
                return IDStateValue;
            }
        }


        /// <summary>
        /// intignment na atributy
        /// </summary>
        ObjectStateValueAttributes _Attributes;

        /// <summary>
        /// The null check keeps an existing attributes instance on repeated calls.
        /// </summary>
        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ObjectStateValueAttributes();
        }

    protected override BaseAttributes Attributes
    {
      get { return _Attributes; }
    }


    /// <summary>
    /// reimplementation
    /// </summary>
    /// <returns></returns>
    protected override void Update()
        {
            	base.Update();
        }





        /**
          * konstruktor pre vytvorenie / a naplnenie indexu
          */
        //instanciacia existujuceho objektu
        public ObjectStateValue(BusinessCore inBusinessCore, Int64 PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        //instanciacia existujuceho objektu
        public ObjectStateValue(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        //constructor pre novu hodnotu
        public ObjectStateValue(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        //constructor pre novu hodnotu
        public ObjectStateValue(BusinessCore inBusinessCore, StateHolder inStateHolder, ObjectStateKey inStateKey)
			: base(inBusinessCore)
		{
            // This constructor does no database lookup and always builds a new INSERTED value, so
            // the caller must know that no row exists for the pair.
            if (inStateHolder == null || inStateKey == null)
			{
				throw new ENullObject();
			}

            //konstruktor pouzivat ,len ked nemam vypozadany konstruktor s cachovanim
            _StateHolder = inStateHolder;
            _StateKey = inStateKey;

            //naplnenie atributov
            _Attributes.IDStateHolder = inStateHolder.IDStateHolder;
            _Attributes.IDStateKey = inStateKey.IDStateKey;
            
            //zmenime status vytvoreneho objektu
            _SaveState = EnumSaveState.INSERTED;
        }

        /// <summary>
        /// Resolves the key through BusinessCore.GetObjectStateKey with the same create flag; if
        /// that yields null, the chained constructor throws ENullObject.
        /// </summary>
        public ObjectStateValue(BusinessCore inBusinessCore, StateHolder inStateHolder, string inStateKeyCode, EnumObjectStateGroup inGroup,Type aType, bool CreateNewIfNotExists)
            : this(inBusinessCore, inStateHolder, inBusinessCore.GetObjectStateKey(inStateKeyCode,inGroup,aType,CreateNewIfNotExists), CreateNewIfNotExists)
		{
        }
        public ObjectStateValue(BusinessCore inBusinessCore, StateHolder inStateHolder, ObjectStateKey inStateKey, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
            if (inStateHolder == null || inStateKey == null)
			{
				throw new ENullObject();
			}

            // A holder whose id is still INT_NULL_KEY cannot have a stored value, so the database
            // lookup is skipped for it.
            if (inStateHolder.IDStateHolder != BaseAttributes.INT_NULL_KEY)
            {
                // Column order must match KeyObjects: holder id first, key id second.
                String[] propNames = new String[] { "intIDStateHolder", "intIDStateKey" };
                object[] KeyObjects = new object[] { inStateHolder.IDStateHolder, inStateKey.IDStateKey };
                try
                {
                    //hladany stav existuje, dame do atributu jeho PK				
                    LoadByForeignKeys(propNames, KeyObjects);
                }
                catch (EdbItmNotExists)
                {
                    // When the pair is not found and creation is not requested, the exception is
                    // swallowed and the object remains unloaded.
                    if (CreateNewIfNotExists)
                        CreateNew(inStateHolder, inStateKey);

                }
            }
            else
            {
                if (CreateNewIfNotExists)
                    CreateNew(inStateHolder, inStateKey);
                else
                {
                    // An unsaved holder with creation disabled has nothing to load and nothing to
                    // build, so this case is an error.
                    throw new EObjectNotInserted();
                }
            }
        }
        /// <summary>
        /// Unlike the three-argument constructor, this path also stamps IDAccount from the current
        /// user session when one exists.
        /// </summary>
        private void CreateNew(StateHolder inStateHolder, ObjectStateKey inStateKey)
        {
            //konstruktor pouzivat ,len ked nemam vypozadany konstruktor s cachovanim
            _StateHolder = inStateHolder;
            _StateKey = inStateKey;

            //naplnenie atributov
            _Attributes.IDStateKey = inStateKey.IDStateKey;
            _Attributes.IDStateHolder = inStateHolder.IDStateHolder;
            if(_BusinessCore.UserSession!=null)
    			_Attributes.IDAccount = _BusinessCore.UserSession.IDAccount;
            //zmenime status vytvoreneho objektu
            _SaveState = EnumSaveState.INSERTED;
        }



        /**
         * accessory
         */
        //IDStateValue
        public Int64 IDStateValue
        {
            get
            {
                return _Attributes.IDStateValue;
            }
        }

        /// <summary>
        /// The group is not stored on the value row; it is read from the key, which may be loaded
        /// on first access.
        /// </summary>
        public EnumObjectStateGroup StateGroup
        {
            get
            {
                CheckAttributes();
                return StateKey.StateGroup;
            }

        }
        /// <summary>
        /// Read from the key; StateHolder.GetState uses it to choose which value slot to return.
        /// </summary>
        public String DataType
        {
            get
            {
                return StateKey.DataType;
            }

        }
        /**
         * IDStateHolder
         */
        public Int64 IDStateHolder
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDStateHolder;
            }
        }

        /**
         * IDStateKey
         */
        public Int64 IDStateKey
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDStateKey;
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
        }

        /**
         * UpdatedTime
         */
        public DateTime UpdatedTime
        {
            get
            {
                CheckAttributes();
                return _Attributes.UpdatedTime;
            }
        }

        /**
         * StringValue
         */
        public string StringValue
        {
            get
            {
                CheckAttributes();
                return _Attributes.StringValue;
            }
            set
            {
                // Each value setter passes its property name to SetAttrribute, so changes are
                // tracked per property.
                _Attributes.StringValue = SetAttrribute(ref _Attributes.StringValue, value, "StringValue");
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
			set
			{
				_Attributes.IDAccount = SetAttrribute(ref _Attributes.IDAccount, value, "IDAccount");
			}
		}

        /**
         * IntValue
         */
        public Int64 IntValue
        {
            get
            {
                CheckAttributes();
                return _Attributes.IntValue;
            }
            set
            {
                _Attributes.IntValue = SetAttrribute(ref _Attributes.IntValue, value, "IntValue");
            }
       }

        /**
         * BoolValue
         */
        public bool BoolValue
        {
            get
            {
                CheckAttributes();
                return _Attributes.BoolValue;
            }
            set
            {
                _Attributes.BoolValue = SetAttrribute(ref _Attributes.BoolValue, value, "BoolValue");
            }
        }

        /**
         * NumValue
         */
        public double NumValue
        {
            get
            {
                CheckAttributes();
                return _Attributes.NumValue;
            }
            set
            {
                _Attributes.NumValue = SetAttrribute(ref _Attributes.NumValue, value, "NumValue");
            }
        }


        /**
          * StateHolder
          */
        public StateHolder StateHolder
        {
            get
            {
                // Loads the holder from IDStateHolder on first access and caches it in
                // _StateHolder.
                return (StateHolder)(_StateHolder = (StateHolder)GetPropertyValue("StateHolder", _StateHolder, IDStateHolder));
            }
            //prepinac iba pre vkladanie, nepovole editaciu
            set
            {
				// Assigning null clears the link by setting IDStateHolder to INT_NULL_KEY.
				_StateHolder = (StateHolder)SetProperty(_StateHolder, value, ref _Attributes.IDStateHolder, value != null ? value.IDStateHolder : BaseAttributes.INT_NULL_KEY);
            }
        }	

		/**
		  * Account
		  */
		public Account Account
		{
			get
			{
				return (Account)(_Account = (Account)GetPropertyValue("Account", _Account, IDAccount));
			}
			//prepinac iba pre vkladanie, nepovole editaciu
			set
			{
				// A null account passes int.MinValue as the new IDAccount, unlike the INT_NULL_KEY
				// used for holder and key.
				_Account = (Account) SetProperty(_Account, value, ref _Attributes.IDAccount, value != null ? value.IDAccount : int.MinValue);
			}
		}

        /**
          * StateKey
          */
        public ObjectStateKey StateKey
        {
            get
            {

                // Loads the key from IDStateKey on first access and caches it in _StateKey.
                return (ObjectStateKey)(_StateKey = (ObjectStateKey)GetPropertyValue("StateKey", _StateKey, IDStateKey));
            }
            //prepinac iba pre vkladanie, nepovole editaciu
            set
            {
				// Assigning null sets IDStateKey to INT_NULL_KEY.
				_StateKey = (ObjectStateKey)SetProperty(_StateKey, value, ref _Attributes.IDStateKey, value != null ? value.IDStateKey : BaseAttributes.INT_NULL_KEY);
            }
        }
    }
}
