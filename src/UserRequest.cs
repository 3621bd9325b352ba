/*
 * Defines the business objects for user requests and the objects attached to them: typed
 * collections of requests, reactions, manager assignations and request-to-object links, plus the
 * link and reaction classes themselves. Each entity keeps its column values in an attributes
 * object. Its properties read through CheckAttributes and write through SetAttrribute, both from
 * the base object. A related object is held twice, as a cached reference and as a key field:
 * GetPropertyValue resolves the reference from the key, and SetProperty writes the key from the
 * reference. A reaction saves its personal-data holder and copies the request key before its own
 * attributes are written, so the keys it stores are current at that point.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Data.Linq;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DynSql;
using Quaretix.InShop.DataEntities;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.BusinessLayer.GDPR;
using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Typed collection of UserRequest items. Its indexer casts each base item, and its two
    /// nullable properties are turned into filter conditions on the base collection.
    /// </summary>
    public class UserRequestCollection : BasicCollection
    {

        #region public

        public UserRequestCollection(BusinessCore  core, string Name) : base(core, Name)
        {
        }

        public UserRequestCollection(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        /// <summary>
        /// This constructor ties the list to an owning object and is protected, so only the derived
        /// collections below call it; each of them fixes the owner type in its public constructor.
        /// </summary>
        protected UserRequestCollection(BusinessCore core, string Name, BaseBusinessObject  Owner) : base(core, Name, Owner)
        {
        }

        public UserRequest  this [int index]
        {
            get
            {
                // The as-cast yields null instead of throwing when the item at that index is not a
                // UserRequest.
                return base[index] as UserRequest;
            }
        }

        #endregion


        #region ObjectFilter

        /// <summary>
        /// Backing value for the request-type filter; null means no condition is set.
        /// </summary>
        private UserRequest.EnumRequestType? _RequestType;
        public UserRequest.EnumRequestType? RequestType
        {
            get { return _RequestType; }
            set 
            {
                _RequestType = value;
                // Setting null removes the condition instead of storing a null filter value, so
                // clearing the property undoes an earlier filter.
                if (!value.HasValue)
                {
                    this.removeFilterCondition("RequestType");
                }
                else
                {
                    // The nullable enum is passed as it is, while the Closed filter below casts
                    // its value to bool first.
                    this.setFilterCondition("RequestType", value);
                }
            }
        }

        /// <summary>
        /// Backing value for the closed filter. The condition key is IsClosed, not the property
        /// name.
        /// </summary>
        private bool? _Closed;
        public bool? Closed
        {
            get
            {
                return _Closed;
            }
            set
            {
                _Closed = value;
                // Same pattern as RequestType: null drops the IsClosed condition, and true or
                // false sets it to that bool.
                if (!value.HasValue)
                    this.removeFilterCondition("IsClosed");
                else
                    this.setFilterCondition("IsClosed", (bool)_Closed);
            }
        }

        #endregion

    }

    /// <summary>
    /// This subclass and the ones below add no members. Each differs only in the owner type its
    /// public three-argument constructor accepts, which is an Order here.
    /// </summary>
    public class UserRequestCollectionForOrder : UserRequestCollection
    {
        public UserRequestCollectionForOrder(BusinessCore core, string Name) : base(core, Name)
        {
        }
    
        public UserRequestCollectionForOrder(BasicCollection parentCollection) : base(parentCollection)
        {
        }
    
        public UserRequestCollectionForOrder(BusinessCore core, string Name, Order Owner) : base(core, Name, Owner)
        {
        }
    }

    /// <summary>
    /// Account-owned variant. The three assigned-to variants below take an Account owner as well,
    /// so only the class name tells them apart.
    /// </summary>
    public class UserRequestCollectionForAuthor : UserRequestCollection
    {
        public UserRequestCollectionForAuthor(BusinessCore core, string Name) : base(core, Name)
        {
        }
    
        public UserRequestCollectionForAuthor(BasicCollection parentCollection) : base(parentCollection)
        {
        }
    
        public UserRequestCollectionForAuthor(BusinessCore core, string Name, Account Owner) : base(core, Name, Owner)
        {
        }
    }

    public class UserRequestCollectionAssignedToMainManager : UserRequestCollection
    {

        public UserRequestCollectionAssignedToMainManager(BusinessCore core, string Name) : base(core, Name)
        {
        }

        public UserRequestCollectionAssignedToMainManager(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        public UserRequestCollectionAssignedToMainManager(BusinessCore core, string Name, Account Owner)
            : base(core, Name, Owner)
        {
        }
    }

    public class UserRequestCollectionAssignedToManager : UserRequestCollection
    {
        public UserRequestCollectionAssignedToManager(BusinessCore core, string Name) : base(core, Name)
        {
        }

        public UserRequestCollectionAssignedToManager(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        public UserRequestCollectionAssignedToManager(BusinessCore core, string Name, Account Owner)
            : base(core, Name, Owner)
        {
        }
    }

    public class UserRequestCollectionAssignedTo : UserRequestCollection
    {
        public UserRequestCollectionAssignedTo(BusinessCore core, string Name) : base(core, Name)
        {
        }

        public UserRequestCollectionAssignedTo(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        public UserRequestCollectionAssignedTo(BusinessCore core, string Name, Account Owner)
            : base(core, Name, Owner)
        {
        }
    }

    /// <summary>
    /// Typed collection of reactions, with a lookup for the last reaction of a given type by
    /// position.
    /// </summary>
    public class UserRequestReactionCollection : BasicCollection
    {
        public UserRequestReactionCollection(BusinessCore  core, string Name) : base(core, Name)
        {
        }

        public UserRequestReactionCollection(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        protected UserRequestReactionCollection(BusinessCore core, string Name, BaseBusinessObject  Owner) : base(core, Name, Owner)
        {
        }

        public UserRequestReaction  this [int index]
        {
            get
            {
                return base[index] as UserRequestReaction;
            }
        }

        /// <summary>
        /// Scans from the end, so the match with the highest index wins. Example: with
        /// NORMAL_RESPONSE, CLOSE_REASON and NORMAL_RESPONSE at indexes 0 to 2,
        /// FindLast(NORMAL_RESPONSE) returns the item at 2. An empty list or no match returns null.
        /// "Last" means last in the collection's current order.
        /// </summary>
        public UserRequestReaction FindLast(UserRequestReaction.EnumReactionType reactionType)
        {
            for (int i = this.Count - 1; i >= 0; i--)
                if (this[i].ReactionType == reactionType)
                    return this[i];
            return null;
        }
    }

    /// <summary>
    /// Reactions owned by one UserRequest, passed to the three-argument constructor.
    /// </summary>
    public class UserRequestReactionCollectionForRequest : UserRequestReactionCollection
    {
        public UserRequestReactionCollectionForRequest(BusinessCore core, string Name) : base(core, Name)
        {
        }
    
        public UserRequestReactionCollectionForRequest(BasicCollection parentCollection) : base(parentCollection)
        {
        }
    
        public UserRequestReactionCollectionForRequest(BusinessCore core, string Name, UserRequest Owner) : base(core, Name, Owner)
        {
        }
    }

    /// <summary>
    /// Typed collection of assignations, with a lookup by manager account and assignation type.
    /// </summary>
    public class UserRequestAssignationCollection : BasicCollection
    {
        public UserRequestAssignationCollection(BusinessCore core, string Name) : base(core, Name)
        {
        }

        public UserRequestAssignationCollection(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        protected UserRequestAssignationCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner)
        {
        }

        /// <summary>
        /// Linear scan from the start that returns the first item whose manager account key and
        /// assignation type both match, or null. The enum is cast to short to compare with the
        /// stored type. inAccount.IDAccount is read on every pass, so a null account fails on a
        /// non-empty list; on an empty list the loop never runs and null comes back.
        /// </summary>
        internal UserRequestAssignation FindBind(Account inAccount, UserRequestAssignation.EnumAssignationType assignationType)
        {
            for (int i = 0; i < this.Count; i++)
                if ((this[i].IDManagerAccount == inAccount.IDAccount) && (this[i].AssignationType == (short)assignationType))
                    return this[i];
            return null;
        }

        public UserRequestAssignation this[int index]
        {
            get
            {
                return base[index] as UserRequestAssignation;
            }
        }
    }

    public class UserRequestAssignationCollectionForRequest : UserRequestAssignationCollection
    {
        public UserRequestAssignationCollectionForRequest(BusinessCore core, string Name) : base(core, Name)
        {
        }

        public UserRequestAssignationCollectionForRequest(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        public UserRequestAssignationCollectionForRequest(BusinessCore core, string Name, UserRequest Owner)
            : base(core, Name, Owner)
        {
        }
    }

    /// <summary>
    /// Account-owned variant; its constructor calls the owner Manager.
    /// </summary>
    public class UserRequestAssignationCollectionForAccount : UserRequestAssignationCollection
    {
        public UserRequestAssignationCollectionForAccount(BusinessCore core, string Name) : base(core, Name)
        {
        }

        public UserRequestAssignationCollectionForAccount(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        public UserRequestAssignationCollectionForAccount(BusinessCore core, string Name, Account Manager)
            : base(core, Name, Manager)
        {
        }
    }

    /// <summary>
    /// Typed collection of request-to-object links, with lookups by bound object and by bind type.
    /// </summary>
    public class UserRequestToISObjectCollection : BasicCollection
    {
        public UserRequestToISObjectCollection(BusinessCore core, string Name) : base(core, Name)
        {
        }

        public UserRequestToISObjectCollection(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        protected UserRequestToISObjectCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner)
        {
        }

        /// <summary>
        /// Returns the first link whose object key and bind type both match, or null. Only the key
        /// is compared, so two ISObjectBase instances with the same IDISObject find the same link.
        /// An object whose key is int.MinValue matches only links that hold that same value.
        /// </summary>
        internal UserRequestToISObject FindBind(ISObjectBase inObject, UserRequestToISObject.EnumBindType bindType)
        {
            for (int i = 0; i < this.Count; i++)
                if ((this[i].IDISObject == inObject.IDISObject) && (this[i].BindType == (short)bindType))
                    return this[i];
            return null;
        }

        public UserRequestToISObject this[int index]
        {
            get
            {
                return base[index] as UserRequestToISObject;
            }
        }

        /// <summary>
        /// Returns the first link of the given bind type, whatever object it points to, or null.
        /// Example: in a list that mixes DIRECT and ASSOCIATED links, FindFirstBind(ASSOCIATED)
        /// skips every DIRECT one and stops at the first ASSOCIATED.
        /// </summary>
        internal UserRequestToISObject FindFirstBind(UserRequestToISObject.EnumBindType bindType)
        {
            for (int i = 0; i < this.Count; i++)
                if (this[i].BindType == (short)bindType)
                    return this[i];
            return null;
        }
    }

    public class UserRequestToISObjectCollectionForRequest : UserRequestToISObjectCollection
    {

        public UserRequestToISObjectCollectionForRequest(BusinessCore core, string Name) : base(core, Name)
        {
        }

        public UserRequestToISObjectCollectionForRequest(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        public UserRequestToISObjectCollectionForRequest(BusinessCore core, string Name, UserRequest Owner)
            : base(core, Name, Owner)
        {
        }
    }

    public class UserRequestToISObjectCollectionForOrder : UserRequestToISObjectCollection
    {
        public UserRequestToISObjectCollectionForOrder(BusinessCore core, string Name) : base(core, Name)
        {
        }

        public UserRequestToISObjectCollectionForOrder(BasicCollection parentCollection) : base(parentCollection)
        {
        }

        public UserRequestToISObjectCollectionForOrder(BusinessCore core, string Name, Order Owner)
            : base(core, Name, Owner)
        {
        }
    }

    /// <summary>
    /// Column values of one request-to-object link, serializable, with IDRow as its 64-bit primary
    /// key. Key fields start at int.MinValue or its long form, which are the same values the link's
    /// setters write when given null.
    /// </summary>
    [global::System.Serializable]
    public class UserRequestToISObjectAttributes : BaseAttributes
    {
        public override bool IsLongPrimaryKey
        {
            get { return true; }
        }

        /// <summary>
        /// SetPrimaryKey and GetLongPrimaryKey both work on IDRow, so a key written by one is read
        /// back by the other.
        /// </summary>
        public override void SetPrimaryKey(long Value)
        {
            this.IDRow = Value;
        }

        public override long GetLongPrimaryKey()
        {
            return this.IDRow;
        }

        //BaseKeys
        public long IDRow = -2147483648L;
        //Keys
        public long IDUserRequest = -2147483648L;
        public int IDISObject = int.MinValue;
        //Data
        public short BindType = 0;
        /// <summary>
        /// Dates start at DBEngine's null date, number slots at -2147483648.0 and text slots at an
        /// empty string until a value is set.
        /// </summary>
        public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
        public double Number1 = -2147483648.0;
        public double Number2 = -2147483648.0;
        public double Number3 = -2147483648.0;
        public string Text1 = string.Empty;
        public string Text2 = string.Empty;
        public string Text3 = string.Empty;
    }

    /// <summary>
    /// A link row between a UserRequest and an IS object, with a bind type and free number and text
    /// slots. Both keys are read-only from outside; they change only through the UserRequest and
    /// ISObject setters or in CreateNew.
    /// </summary>
    public class UserRequestToISObject : BaseBusinessObject
    {
        /// <summary>
        /// These values are stored in BindType cast to short, and the FindBind helpers compare them
        /// the same way.
        /// </summary>
        public enum EnumBindType : int
        {
            DIRECT = 1,
            ASSOCIATED = 2
        }

        /// <summary>
        /// Holds every column value; the Attributes override hands this instance to the base
        /// object.
        /// </summary>
        private UserRequestToISObjectAttributes _Attributes = new UserRequestToISObjectAttributes();
        private UserRequest _UserRequest;
        private ISObject _ISObject;
        /// <summary>
        /// Cached concrete object behind ISObject. It is filled lazily by the ISObjectBase getter
        /// or set directly by that setter and CreateNew.
        /// </summary>
        private ISObjectBase _ISObjectBase;

        #region Attributes

        public short BindType
        {
            get
            {
                CheckAttributes("BindType");
                return _Attributes.BindType;
            }
            set
            {
                _Attributes.BindType =
                                    SetAttrribute(ref _Attributes.BindType, value);
            }
        }

        /// <summary>
        /// Read-only here: the key moves only with the UserRequest setter or CreateNew.
        /// </summary>
        public long IDUserRequest
        {
            get
            {
                CheckAttributes("IDUserRequest");
                return _Attributes.IDUserRequest;
            }
        }

        public int IDISObject
        {
            get
            {
                CheckAttributes("IDISObject");
                return _Attributes.IDISObject;
            }
        }

        public DateTime CreatedOn
        {
            get
            {
                CheckAttributes("CreatedOn");
                return _Attributes.CreatedOn;
            }
            set
            {
                _Attributes.CreatedOn =
                                    SetAttrribute(ref _Attributes.CreatedOn, value, "CreatedOn");
            }
        }


        public double Number1
        {
            get
            {
                CheckAttributes("Number1");
                return _Attributes.Number1;
            }
            set
            {
                _Attributes.Number1 =
                    SetAttrribute(ref _Attributes.Number1, value, "Number1");
            }
        }


        public double Number2
        {
            get
            {
                CheckAttributes("Number2");
                return _Attributes.Number2;
            }
            set
            {
                _Attributes.Number2 =
                    SetAttrribute(ref _Attributes.Number2, value, "Number2");
            }
        }


        public double Number3
        {
            get
            {
                CheckAttributes("Number3");
                return _Attributes.Number3;
            }
            set
            {
                _Attributes.Number3 =
                    SetAttrribute(ref _Attributes.Number3, value, "Number3");
            }
        }


        public string Text1
        {
            get
            {
                CheckAttributes("Text1");
                return _Attributes.Text1;
            }
            set
            {
                _Attributes.Text1 =
                    SetAttrribute(ref _Attributes.Text1, value, "Text1");
            }
        }


        public string Text2
        {
            get
            {
                CheckAttributes("Text2");
                return _Attributes.Text2;
            }
            set
            {
                _Attributes.Text2 =
                    SetAttrribute(ref _Attributes.Text2, value, "Text2");
            }
        }


        public string Text3
        {
            get
            {
                CheckAttributes("Text3");
                return _Attributes.Text3;
            }
            set
            {
                _Attributes.Text3 =
                    SetAttrribute(ref _Attributes.Text3, value, "Text3");
            }
        }


        #endregion


        #region Properties

        public UserRequest UserRequest
        {
            get
            {
                // GetPropertyValue takes the cached object and the stored key and returns the
                // object. That result replaces the cache on every read.
                _UserRequest = (UserRequest)GetPropertyValue("UserRequest", _UserRequest, IDUserRequest);
                return _UserRequest;
            }
            internal set
            {
                // SetProperty writes the new key into the attributes by ref and returns the object
                // to cache; a null request writes the long form of int.MinValue.
                _UserRequest = (UserRequest)SetProperty(_UserRequest, value, ref _Attributes.IDUserRequest,
                   value == null ? -2147483648L : value.IDUserRequest);
            }
        }


        public ISObject ISObject
        {
            get
            {
                _ISObject = (ISObject)GetPropertyValue("ISObject", _ISObject, IDISObject);
                return _ISObject;
            }
            internal set
            {
                // A null object clears the key to int.MinValue.
                _ISObject = (ISObject)SetProperty(_ISObject, value, ref _Attributes.IDISObject,
                    value == null ? int.MinValue : value.IDISObject);
            }
        }

        public ISObjectBase ISObjectBase
        {
            get
            {
                // Resolved on first use: the link's ISObject supplies a type ID and an external
                // ID, and the core maps them to the concrete object. While ISObject is null the
                // getter returns null and tries again on the next read. Once filled, the cache is
                // not reset when only the ISObject setter changes the link.
                if ((_ISObjectBase == null) && (ISObject != null))
                    _ISObjectBase = this._BusinessCore.GetISObjectByExternalID(
                        _BusinessCore.GetISObjectType(ISObject.IDISObjectType), ISObject.ExternalID);
                return _ISObjectBase;
            }
            internal set
            {
                // Assigning null is ignored, so this setter can never clear the link; only a
                // non-null value replaces ISObject and the cached base object.
                if (value != null)
                {
                    // ISObject is set first so the stored key moves to the new object, then the
                    // cache takes the given instance instead of resolving it again.
                    ISObject = value.ISObject;
                    _ISObjectBase = value;
                }
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// Loads by primary key; this and the next three constructors pass their arguments straight
        /// to the base object.
        /// </summary>
        public UserRequestToISObject(BusinessCore inBusinessCore, long PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {

        }

        public UserRequestToISObject(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {

        }

        public UserRequestToISObject(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {

        }

        public UserRequestToISObject(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {

        }

        /// <summary>
        /// Builds through the base from key objects, then writes the bind type straight into the
        /// attributes once the base constructor has run.
        /// </summary>
        public UserRequestToISObject(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects, EnumBindType bindType)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
            _Attributes.BindType = (short)bindType;
        }


        /// <summary>
        /// Finds or creates the link for one request and one object. Either argument being null
        /// throws ENullObject before anything else.
        /// </summary>
        internal UserRequestToISObject(BusinessCore inBusinessCore, UserRequest inUserRequest, ISObjectBase inISObjectBase, bool CreateNewIfNotExists, short bindType)
            : base(inBusinessCore)
        {
            if ((inUserRequest == null) || (inISObjectBase == null))
                throw new ENullObject();
            // The stored row can be looked up only when both sides carry real keys. With either
            // key still at its sentinel there is nothing to look it up by, so the code goes
            // straight to the create-or-throw branch.
            if ((inUserRequest.IDUserRequest != -2147483648L)
                && (inISObjectBase.IDISObject != int.MinValue))
            {
                try
                {
                    // The column names and values pair up by position: the first value goes with
                    // intIDUserRequest, the second with intIDISObject. A link found here keeps its
                    // stored bind type; the bindType argument is used only when a new link is
                    // made.
                    LoadByForeignKeys(
                        new string[] { 
                            "intIDUserRequest",
                            "intIDISObject"},
                        new object[] { 
                            inUserRequest.IDUserRequest,
                            inISObjectBase.IDISObject });
                }
                catch (EdbItmNotExists)
                {
                    // When the row is missing and CreateNewIfNotExists is false, the constructor
                    // ends without an exception, while the else branch below throws
                    // EObjectNotInserted for the same flag.
                    if (CreateNewIfNotExists)
                        CreateNew(inUserRequest, inISObjectBase, bindType);
                }
            }
            else
            {
                // Example: a request whose IDUserRequest is still -2147483648 lands here. With
                // CreateNewIfNotExists true the link is built in memory; with false,
                // EObjectNotInserted is thrown.
                if (CreateNewIfNotExists)
                    CreateNew(inUserRequest, inISObjectBase, bindType);
                else
                    throw new EObjectNotInserted();
            }

        }

        /// <summary>
        /// Fills a new link in memory: bind type, both cached objects, and both keys copied from
        /// them. The state is then marked INSERTED.
        /// </summary>
        private void CreateNew(UserRequest inUserRequest, ISObjectBase inISObjectBase, short bindType)
        {
            _Attributes.BindType = bindType;

            _ISObjectBase = inISObjectBase;
            _ISObject = inISObjectBase.ISObject;
            _UserRequest = inUserRequest;

            // Keys are copied as they are at this moment, so a side that still holds its sentinel
            // passes that sentinel into the link.
            _Attributes.IDISObject = inISObjectBase.IDISObject;
            _Attributes.IDUserRequest = inUserRequest.IDUserRequest;
            _SaveState = EnumSaveState.INSERTED;

        }


        /// <summary>
        /// Exposes the attributes instance to the base object.
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Static, so one label is shared by every instance of this type. The first call asks the
        /// base and stores the result; later calls return the stored string.
        /// </summary>
        static private string _primaryKeyLabelLower;
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        /// <summary>
        /// One table per type, shared by all instances; ConcurrentDictionary lets several threads
        /// use it at once.
        /// </summary>
        static ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new ConcurrentDictionary<string, bool>();
        protected override ConcurrentDictionary<string, bool> getWriteInPropertyTable()
        {
            return _canWriteInPropertyTable;
        }

        #endregion

    }

    /// <summary>
    /// Column values of a reaction, built on the IS-object attributes. IDReaction has no
    /// initializer, so it starts at 0, while the other keys start at their int.MinValue sentinels.
    /// </summary>
    internal class UserRequestReactionAttributes : ISObjectBaseAttributes
    {
        //Primary
        public long IDReaction;

        //ISObject abstract
        public override bool IsLongPrimaryKey
        {
            get { return true; }
        }

        public override long GetLongPrimaryKey()
        {
            return this.IDReaction;
        }

        public override void SetPrimaryKey(long Value)
        {
            this.IDReaction = Value;
        }

        //Keys
        public long IDUserRequest = -2147483648L;
        public int IDAuthorAccount = int.MinValue;
        /// <summary>
        /// Stays Guid.Empty until a reaction constructor assigns Guid.NewGuid.
        /// </summary>
        public Guid guid = Guid.Empty;
        public int IDPersonalDataHolder = int.MinValue;
        //Data
        public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
        public short ReactionType = 0;
        public bool AnswerByAuthor = false;
        public DateTime LastSentToUserOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime LastSentToAdminOn = DBEngine.DATETIME_NULL_VALUE;
        public string AuthorEmail = string.Empty;
        public string Title = string.Empty;
        public string Message = string.Empty;
        public string Details = string.Empty;
        public short Class = 0;
        public bool Sign1 = false;
        public bool Sign2 = false;
        public bool Sign3 = false;
        public bool Sign4 = false;
        public bool Sign5 = false;
        public int SendInfo = int.MinValue;

    }

    /// <summary>
    /// A reaction on a user request: a response, a close reason or a private comment. It carries an
    /// author account, a personal-data holder, send times and read/sent flags that are kept as
    /// object states.
    /// </summary>
    public class UserRequestReaction : ISObjectBase
    {
        /// <summary>
        /// Stored as a short in IntReactionType; the ReactionType property casts between the two.
        /// </summary>
        public enum EnumReactionType : int
        {
            NORMAL_RESPONSE = 0,
            CLOSE_REASON = 1,
            PRIVATE_COMMENT = 2
        }

        private UserRequestReactionAttributes _Attributes = new UserRequestReactionAttributes();
        private UserRequest _UserRequest;
        private Account _AuthorAccount;
        /// <summary>
        /// Created by the constructors for a new reaction. SaveAttrs saves it ahead of the reaction
        /// and copies its key.
        /// </summary>
        private PersonalDataHolder _PersonalDataHolder; 

        #region Attributes

        /// <summary>
        /// Returns the stored key directly, without a CheckAttributes call.
        /// </summary>
        public long IDReaction
        {
            get
            {
                return _Attributes.IDReaction;
            }
        }

        public int IDAuthorAccount
        {
            get
            {
                CheckAttributes("IDAuthorAccount");
                return _Attributes.IDAuthorAccount;
            }
            set
            {
                _Attributes.IDAuthorAccount =
                    SetAttrribute(ref _Attributes.IDAuthorAccount, value, "IDAuthorAccount");
            }
        }

        /// <summary>
        /// The setter is internal; new reactions get a fresh Guid in their constructors.
        /// </summary>
        public Guid guid
        {
            get
            {
                CheckAttributes("guid");
                return _Attributes.guid;
            }
            internal set
            {
                _Attributes.guid =
                    SetAttrribute(ref _Attributes.guid, value, "guid");
            }
        }

        public int IDPersonalDataHolder
        {
            get
            {
                CheckAttributes("IDPersonalDataHolder");
                return _Attributes.IDPersonalDataHolder;
            }
            set
            {
                _Attributes.IDPersonalDataHolder =
                    SetAttrribute(ref _Attributes.IDPersonalDataHolder, value, "IDPersonalDataHolder");
            }
        }

        public long IDUserRequest
        {
            get
            {
                CheckAttributes("IDUserRequest");
                return _Attributes.IDUserRequest;
            }
            set
            {
                _Attributes.IDUserRequest =
                    SetAttrribute(ref _Attributes.IDUserRequest, value, "IDUserRequest");
            }
        }

        public DateTime CreatedOn
        {
            get
            {
                CheckAttributes("CreatedOn");
                return _Attributes.CreatedOn;
            }
            set
            {
                _Attributes.CreatedOn =
                                    SetAttrribute(ref _Attributes.CreatedOn, value, "CreatedOn");
            }
        }


        public DateTime LastSentToUserOn
        {
            get
            {
                CheckAttributes("LastSentToUserOn");
                return _Attributes.LastSentToUserOn;
            }
            set
            {
                _Attributes.LastSentToUserOn =
                                    SetAttrribute(ref _Attributes.LastSentToUserOn, value, "LastSentToUserOn");
            }
        }


        public DateTime LastSentToAdminOn
        {
            get
            {
                CheckAttributes("LastSentToAdminOn");
                return _Attributes.LastSentToAdminOn;
            }
            set
            {
                _Attributes.LastSentToAdminOn =
                                    SetAttrribute(ref _Attributes.LastSentToAdminOn, value, "LastSentToAdminOn");
            }
        }

        /// <summary>
        /// True only when the last send time is strictly later than the creation time. If both are
        /// DBEngine's null date, or the send stamp equals CreatedOn, the result is false.
        /// </summary>
        public bool IsSentToAdmin
        {
            get { return LastSentToAdminOn > CreatedOn; }
        }

        /// <summary>
        /// Same rule as IsSentToAdmin, applied to LastSentToUserOn.
        /// </summary>
        public bool IsSentToUser
        {
            get { return LastSentToUserOn > CreatedOn; }
        }

        public short IntReactionType
        {
            get
            {
                CheckAttributes("ReactionType");
                return _Attributes.ReactionType;
            }
            set
            {
                _Attributes.ReactionType =
                    SetAttrribute(ref _Attributes.ReactionType, value, "IntReactionType");
            }
        }

        /// <summary>
        /// Casts both ways without range checks. A stored short with no matching member, say 5,
        /// comes back as (EnumReactionType)5 instead of failing.
        /// </summary>
        public EnumReactionType ReactionType
        {
            get => (EnumReactionType)IntReactionType;
            set => IntReactionType = (short)value;
        }

        public bool AnswerByAuthor
        {
            get
            {
                CheckAttributes("AnswerByAuthor");
                return _Attributes.AnswerByAuthor;
            }
            set
            {
                _Attributes.AnswerByAuthor =
                    SetAttrribute(ref _Attributes.AnswerByAuthor, value, "AnswerByAuthor");
            }
        }

        /// <summary>
        /// Title is the only property in this class marked ExchangeAttrs(true).
        /// </summary>
        [ExchangeAttrs(true)]
        public string Title
        {
            get
            {
                CheckAttributes("Title");
                return _Attributes.Title;
            }
            set
            {
                _Attributes.Title =
                    SetAttrribute(ref _Attributes.Title, value, "Title");
            }
        }


        public string Message
        {
            get
            {
                CheckAttributes("Message");
                return _Attributes.Message;
            }
            set
            {
                _Attributes.Message =
                    SetAttrribute(ref _Attributes.Message, value, "Message");
            }
        }


        public string Details
        {
            get
            {
                CheckAttributes("Details");
                return _Attributes.Details;
            }
            set
            {
                _Attributes.Details =
                    SetAttrribute(ref _Attributes.Details, value, "Details");
            }
        }

        public string AuthorEmail
        {
            get
            {
                CheckAttributes("AuthorEmail");
                return _Attributes.AuthorEmail;
            }
            set
            {
                _Attributes.AuthorEmail =
                    SetAttrribute(ref _Attributes.AuthorEmail, value, "AuthorEmail");
            }
        }
        public short Class
        {
            get
            {
                CheckAttributes("Class");
                return _Attributes.Class;
            }
            set
            {
                _Attributes.Class =
                    SetAttrribute(ref _Attributes.Class, value, "Class");
            }
        }

        public bool Sign1
        {
            get
            {
                CheckAttributes("Sign1");
                return _Attributes.Sign1;
            }
            set
            {
                _Attributes.Sign1 =
                                    SetAttrribute(ref _Attributes.Sign1, value, "Sign1");
            }
        }

        public bool Sign2
        {
            get
            {
                CheckAttributes("Sign2");
                return _Attributes.Sign2;
            }
            set
            {
                _Attributes.Sign2 =
                                    SetAttrribute(ref _Attributes.Sign2, value, "Sign2");
            }
        }

        public bool Sign3
        {
            get
            {
                CheckAttributes("Sign3");
                return _Attributes.Sign3;
            }
            set
            {
                _Attributes.Sign3 =
                                    SetAttrribute(ref _Attributes.Sign3, value, "Sign3");
            }
        }

        public bool Sign4
        {
            get
            {
                CheckAttributes("Sign4");
                return _Attributes.Sign4;
            }
            set
            {
                _Attributes.Sign4 =
                                    SetAttrribute(ref _Attributes.Sign4, value, "Sign4");
            }
        }

        public bool Sign5
        {
            get
            {
                CheckAttributes("Sign5");
                return _Attributes.Sign5;
            }
            set
            {
                _Attributes.Sign5 =
                                    SetAttrribute(ref _Attributes.Sign5, value, "Sign5");
            }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Parameterless constructor; every field keeps its initializer.
        /// </summary>
        public UserRequestReaction()
        {
        }

        public UserRequestReaction(BusinessCore inBusinessCore, long PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Loads or creates a reaction by external ID through the base. When the base reports the
        /// object as inserted, it also gets a fresh guid, the session's account as author and a new
        /// personal-data holder.
        /// </summary>
        public UserRequestReaction(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(401, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            if (IsInserted)
            {
                guid = Guid.NewGuid();
                AuthorAccount = inBusinessCore.UserSession.UserAccount;
                // The holder exists only in memory here; its key reaches IDPersonalDataHolder when
                // SaveAttrs saves it.
                _PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.USERREQUESTREACTION, 0);
            }
        }

        public UserRequestReaction(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public UserRequestReaction(BusinessCore core, ObjectAttributes attrs)
            : base(core, attrs)
        {
        }

        /// <summary>
        /// New reaction bound to a request. Unlike the external-ID constructor, it sets up guid,
        /// author and holder without checking IsInserted. A null forRequest stores the sentinel
        /// key.
        /// </summary>
        public UserRequestReaction(BusinessCore inBusinessCore, UserRequest forRequest)
            : base(401, inBusinessCore)
        {
            guid = Guid.NewGuid();
            UserRequest = forRequest;
            // The author comes from inBusinessCore.UserSession, so a session must be present when
            // this runs.
            AuthorAccount = inBusinessCore.UserSession.UserAccount;
            _PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.USERREQUESTREACTION, 0);
        }

        #endregion


        #region Properties

        public Account AuthorAccount
        {
            get
            {
                // Resolved from IDAuthorAccount and cached the same way as the link's UserRequest
                // property.
                _AuthorAccount = (Account)GetPropertyValue("AuthorAccount", _AuthorAccount, IDAuthorAccount);
                return _AuthorAccount;
            }
            internal set
            {
                _AuthorAccount = (Account)SetProperty(_AuthorAccount, value, ref _Attributes.IDAuthorAccount,
                   value == null ? int.MinValue : value.IDAccount, "AuthorAccount");
            }
        }

        public PersonalDataHolder PersonalDataHolder
        {
            get
            {
                _PersonalDataHolder = (PersonalDataHolder)GetPropertyValue("PersonalDataHolder", _PersonalDataHolder, IDPersonalDataHolder);
                return _PersonalDataHolder;
            }
            internal set
            {
                _PersonalDataHolder = (PersonalDataHolder)SetProperty(_PersonalDataHolder, value, ref _Attributes.IDPersonalDataHolder,
                   value == null ? int.MinValue : value.IDPersonalDataHolder, "PersonalDataHolder");
            }
        }

        /// <summary>
        /// Reads PersonalDataHolder first, which passes the stored key to GetPropertyValue. A new
        /// holder is made only when that read returns null.
        /// </summary>
        public void EnsurePersonalDataHolder()
        {
            if (PersonalDataHolder == null)
                _PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.USERREQUESTREACTION, 0);
        }


        public UserRequest UserRequest
        {
            get
            {
                _UserRequest = (UserRequest)GetPropertyValue("UserRequest", _UserRequest, IDUserRequest);
                return _UserRequest;
            }
            internal set
            {
                // While the request is unsaved, the key written here may be its sentinel;
                // SaveAttrs copies the key again before the base write.
                _UserRequest = (UserRequest)SetProperty(_UserRequest, value, ref _Attributes.IDUserRequest,
                   value == null ? -2147483648L : value.IDUserRequest, "UserRequest");
            }
        }

        #endregion

        #region Overrides

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        static private string _primaryKeyLabelLower;
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }
        /// <summary>
        /// Calls the no-argument CheckAttributes, then returns the attributes object itself rather
        /// than a copy, so callers that change its fields change this reaction's values without
        /// going through SetAttrribute.
        /// </summary>
        public BaseAttributes GetAttributes()
        {
            CheckAttributes();
            return this.Attributes;
        }


        /// <summary>
        /// The attributes are replaced only when they are the reaction's own type. The base method
        /// runs only when there are child entries.
        /// </summary>
        protected override void SetObjectAttributes(ObjectAttributes objAttrs)
        {
            if ((objAttrs != null) && (objAttrs.Attributes is UserRequestReactionAttributes))
                this._Attributes = objAttrs.Attributes as UserRequestReactionAttributes;
            if (objAttrs.children != null && objAttrs.children.Count > 0)
                base.SetObjectAttributes(objAttrs);
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The holder is saved first so that its key exists before it is copied into the
            // reaction's attributes.
            if (_PersonalDataHolder != null)
            {
                _PersonalDataHolder.Save();
                _Attributes.IDPersonalDataHolder = _PersonalDataHolder.IDPersonalDataHolder;
            }
            // A request saved after this reaction was made gives it its key now.
            if (_UserRequest != null)
                _Attributes.IDUserRequest = _UserRequest.IDUserRequest;
            // The base write runs last, after both keys have been copied in.
            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// A change to the personal-data holder alone still marks the reaction UPDATED, even when
        /// every other property is unchanged, so a save is not skipped.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            // WriteSinglePropertyToSaveInfos is called on every check, whatever state the base
            // returned.
            EnumSaveState res = base.GetPropertiesState();
            res = WriteSinglePropertyToSaveInfos(_PersonalDataHolder, "PersonalDataHolder") == EnumSaveState.UNCHANGED
                ? res
                : EnumSaveState.UPDATED;
            return res;
        }
#endregion


        #region Flags

        /// <summary>
        /// Each flag is kept as a named state in the USERREQUESTS group, not as a column. Each
        /// setter calls SaveStates at once, without waiting for the object's Save.
        /// </summary>
        public bool WasReadByAdmin
        {
            get
            {
                bool res = GetState(EnumObjectStateGroup.USERREQUESTS, "WasReadByAdmin");
                return res;
            }
            set
            {
                SetState(EnumObjectStateGroup.USERREQUESTS, "WasReadByAdmin", value);
                SaveStates();
            }
        }

        public bool WasReadByUser
        {
            get
            {
                bool res = GetState(EnumObjectStateGroup.USERREQUESTS, "WasReadByUser");
                return res;
            }
            set
            {
                SetState(EnumObjectStateGroup.USERREQUESTS, "WasReadByUser", value);
                SaveStates();
            }
        }


        public bool WasSentToAdmin
        {
            get
            {
                bool res = GetState(EnumObjectStateGroup.USERREQUESTS, "WasSentToAdmin");
                return res;
            }
            set
            {
                SetState(EnumObjectStateGroup.USERREQUESTS, "WasSentToAdmin", value);
                SaveStates();
            }
        }

        public bool WasSentToUser
        {
            get
            {
                bool res = GetState(EnumObjectStateGroup.USERREQUESTS, "WasSentToUser");
                return res;
            }
            set
            {
                SetState(EnumObjectStateGroup.USERREQUESTS, "WasSentToUser", value);
                SaveStates();
            }
        }
        #endregion


        /// <summary>
        /// Writes the send time for one direction through a stored procedure keyed by IDReaction,
        /// then sets the matching WasSentTo flag, whose setter saves the states. LastSentToUserOn
        /// and LastSentToAdminOn on this object are not changed by this method.
        /// </summary>
        public async Task SetLastSentToAsync(DateTime time, bool toUser)
        {
            var procName = "sp_write_UserRequestReaction_LastSent";
            await _BusinessCore.DBEngineMod.ExecuteProcedureNonQueryAsync(procName,
                new SqlParameter("@intIDReaction", IDReaction),
                new SqlParameter("@bitToUser", toUser),
                new SqlParameter("@datTime", time)
                );
            // The flag is set only after the procedure call completes. If the call throws, the
            // flag keeps its previous value.
            if (toUser)
                  WasSentToUser = true;
            else  WasSentToAdmin = true;

        }
    }

}
