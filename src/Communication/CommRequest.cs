/*
 * Defines the collections for communication requests, services and request log entries, together
 * with the log-entry business object itself. A log entry belongs to one CommRequest through
 * IDCommRequest and is identified within it by a Guid. The internal constructor loads an entry by
 * that request key and Guid. When the request has no key yet, or the entry is missing, it can
 * instead prepare a new entry marked INSERTED. The related CommRequest object is cached alongside
 * its key, and SaveAttrs copies the key from the cached object before the base save.
 */
using System;
using System.Reflection;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer.Communication
{
    /// <summary>
    /// Collection of communication requests; its protected constructor takes an owner and is
    /// exposed by owner-specific subclasses.
    /// </summary>
    public class CommRequestCollection : BasicCollection
    {
        public CommRequestCollection(BusinessCore core, string Name) : base(core, Name) { }
        public CommRequestCollection(BasicCollection parentCollection) : base(parentCollection) { }
        protected CommRequestCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner) { }
    }

    /// <summary>
    /// Narrows the protected owner constructor of CommRequestCollection to a public one that only
    /// accepts a CommHolder as owner.
    /// </summary>
    public class CommRequestCollectionForCommHolder : CommRequestCollection
    {
        public CommRequestCollectionForCommHolder(BusinessCore core, string Name) : base(core, Name) { }
        public CommRequestCollectionForCommHolder(BasicCollection parentCollection) : base(parentCollection) { }
        public CommRequestCollectionForCommHolder(BusinessCore core, string Name, CommHolder Owner) : base(core, Name, Owner) { }
    }

    public class CommServiceCollection : BasicCollection
    {
        public CommServiceCollection(BusinessCore core, string Name) : base(core, Name) { }
        protected CommServiceCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner) { }
        public CommServiceCollection(BasicCollection parentCollection) : base(parentCollection) { }
    }

    public class CommRequestLog : BaseBusinessObject
    {
        CommRequestLogAttributes _Attributes;
        /// <summary>
        /// Cached related request; null until it is set by a constructor, by the CommRequest setter
        /// or by a first read of the CommRequest getter.
        /// </summary>
        private CommRequest _CommRequest = null;

        private class CommRequestLogAttributes : BaseAttributes
        {
            /// <summary>
            /// int.MinValue marks a key that has not been assigned; IDCommRequest uses the same
            /// marker for an entry with no request.
            /// </summary>
            public int IDCommRequestLog = int.MinValue;
            public int IDCommRequest    = int.MinValue;
            public Guid Guid             = Guid.Empty;
            public Int16 Type            = 0;
            public DateTime CreatedOn  = DBEngine.DATETIME_NULL_VALUE;
            public DateTime FinishedOn = DBEngine.DATETIME_NULL_VALUE;
            public string Message      = String.Empty;
            public string Details      = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDCommRequestLog;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDCommRequestLog = Value;
            }
        }
        protected override void CreateAttributes()
        {
            _Attributes = new CommRequestLogAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        public CommRequestLog(BusinessCore core) : base(core) { }
        /// <summary>
        /// Builds a new entry stamped with local time and a fresh Guid; request must not be null,
        /// and its key is copied again when the entry is saved.
        /// </summary>
        public CommRequestLog(BusinessCore core, CommRequest request, short type) : base(core)
        {
            // CreatedOn, Guid and Type are assigned straight to the fields, without going through
            // SetAttrribute.
            this._Attributes.CreatedOn = DateTime.Now;
            this._Attributes.Guid      = Guid.NewGuid();
            this._Attributes.Type      = type;
            this._CommRequest = request;
            this._Attributes.IDCommRequest = request.IDCommRequest;
        }
        public CommRequestLog(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey) { }
        public CommRequestLog(BusinessCore core, ObjectData data, string Property) : base(core, data, Property) { }
        public CommRequestLog(BusinessCore core, PropertyInfo[] props, BaseBusinessObject[] keyObjects) : base(core, props, keyObjects) { }
        public CommRequestLog(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

	    internal CommRequestLog(BusinessCore core, CommRequest request, Guid guid, bool CreateNewIfNotExists) : base(core)
	    {
		    // A null request or an empty Guid throws ENullObject before anything is looked up.
		    if (request == null || guid == Guid.Empty) throw new Misc.Exceptions.ENullObject();
		    // A request without a key cannot match a stored entry, so the lookup is skipped and
		    // the entry is either prepared as new or EObjectNotInserted is thrown.
		    if (request.IDCommRequest != int.MinValue)
		    {
			    // Column names and values are paired by position, so the two arrays must stay in
			    // the same order.
			    string[] props = {"intIDCommRequest", "Guid"};
			    object[] args = {request.IDCommRequest, guid};
			    try
			    {
				    LoadByForeignKeys(props, args);
			    }
			    catch (Misc.Exceptions.EdbItmNotExists)
			    {
				    // When the entry is missing and creation is off, the not-found error goes to
				    // the caller.
				    if (CreateNewIfNotExists) CreateNew(request, guid);
				    else throw;
			    }
		    }
		    else if (CreateNewIfNotExists) CreateNew(request, guid);
		    else throw new Misc.Exceptions.EObjectNotInserted();
	    }

	    private void CreateNew(CommRequest request, Guid guid)
	    {
		    // The key is copied from the request here, which in the no-key branch of the
		    // constructor is int.MinValue.
		    this._CommRequest = request;
		    this._Attributes.Guid = guid;
		    this._Attributes.IDCommRequest = request.IDCommRequest;
            this._Attributes.Guid = guid;
            // INSERTED marks the entry as new so that it is treated as a new object when saved.
            _SaveState = EnumSaveState.INSERTED;
	    }

        public int IDCommRequestLog
        {
            get
            {
                // The key getter, unlike the other getters, reads the field without calling
                // CheckAttributes.
                return _Attributes.GetPrimaryKey();
            }
        }
        public int IDCommRequest
        {
            get
            {
                // Each attribute getter calls CheckAttributes with the attribute's name before
                // returning the field.
                CheckAttributes("IDCommRequest");
                return this._Attributes.IDCommRequest;
            }
            set
            {
                // SetAttrribute takes the field by reference, and its result is written back to
                // the same field.
                this._Attributes.IDCommRequest = SetAttrribute(ref this._Attributes.IDCommRequest, value);
            }
        }
        public Guid Guid
        {
            get
            {
                CheckAttributes("Guid");
                return this._Attributes.Guid;
            }
            set
            {
                this._Attributes.Guid = SetAttrribute(ref this._Attributes.Guid, value);
            }
        }
        public Int16 Type
        {
            get
            {
                CheckAttributes("Type");
                return this._Attributes.Type;
            }
            set
            {
                this._Attributes.Type = this.SetAttrribute(ref this._Attributes.Type, value);
            }
        }
        public DateTime CreatedOn
        {
            get
            {
                CheckAttributes("CreatedOn");
                return this._Attributes.CreatedOn;
            }
            set
            {
                this._Attributes.CreatedOn = SetAttrribute(ref this._Attributes.CreatedOn, value);
            }
        }
        public string Message
        {
            get
            {
                CheckAttributes("Message");
                return this._Attributes.Message;
            }
            set
            {
                this._Attributes.Message = this.SetAttrribute(ref this._Attributes.Message, value);
            }
        }
        public string Details
        {
            get
            {
                CheckAttributes("Details");
                return this._Attributes.Details;
            }
            set
            {
                this._Attributes.Details = this.SetAttrribute(ref this._Attributes.Details, value);
            }
        }

        public CommRequest CommRequest
        {
            get
            {
                // The result of GetPropertyValue, given the cached object and the current key,
                // replaces the cache on every read.
                return _CommRequest = (CommRequest)GetPropertyValue("CommRequest", this._CommRequest, this.IDCommRequest);
            }
            set
            {
                // Setting null stores int.MinValue as the key; otherwise the key is taken from the
                // assigned request.
                _CommRequest = (CommRequest)SetProperty(this._CommRequest, value, ref this._Attributes.IDCommRequest, value != null ? value.IDCommRequest : int.MinValue);
            }
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // A request saved after this entry was made gives it its key now.
            if (_CommRequest != null)
                this._Attributes.IDCommRequest = _CommRequest.IDCommRequest;
            base.SaveAttrs(CheckVersion);
        }

        protected override void RegisterInnerObjects()
        {
            // Only the base registration runs; the entry registers no inner collection of its own.
            base.RegisterInnerObjects();
        }

        protected override EnumSaveState GetPropertiesState()
        {
            // No inner collections are tracked here, so the state is the base state unchanged.
            EnumSaveState State = base.GetPropertiesState();
            return State;
        }

        
    }

    public class CommRequestLogCollection : BasicCollection
    {
        public CommRequestLogCollection(BusinessCore core, string Name) : base(core, Name) { }
        public CommRequestLogCollection(BasicCollection parentCollection) : base(parentCollection) { }
        protected CommRequestLogCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner) { }
    }

    public class CommRequestLogCollectionForCommRequest : CommRequestCollection
    {
        public CommRequestLogCollectionForCommRequest(BusinessCore core, string Name) : base(core, Name) { }
        public CommRequestLogCollectionForCommRequest(BasicCollection parentCollection) : base(parentCollection) { }
        /// <summary>
        /// Accepts only a CommRequest as owner and hands it on to the protected owner constructor
        /// of its base.
        /// </summary>
        public CommRequestLogCollectionForCommRequest(BusinessCore core, string Name, CommRequest Owner) : base(core, Name, Owner) { }
    }
}
