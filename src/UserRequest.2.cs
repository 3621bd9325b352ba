/*
 * Models a user request, such as a contract withdrawal or a complaint. Its scalar values live in
 * one UserRequestAttributes instance, and its links to accounts, address, order, group and other
 * objects are resolved lazily from stored IDs. Setters for state, solution method, approval, term
 * status, refund sum, closing and confirmation remember the first original value and write
 * change-log entries through ISObject.LogHolder. SaveAttrs saves dependent objects before the base
 * record so their IDs reach the attributes, then saves bind and assignment collections. Nested
 * setting classes hold configuration, and the last-change properties pick the newest timestamp.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.GDPR;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Query;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Implements IAccessibleWithCode through AccessCode, which returns VerificationCode. Most
	/// scalar properties read and write fields of _Attributes. The object links keep a cached
	/// object in a field and its key in _Attributes, so each link has two representations that
	/// SetProperty keeps aligned.
	/// </summary>
	public class UserRequest : ISObjectBase, IAccessibleWithCode
	{
		#region Variables
		/// <summary>
		/// Holds every column value of the request. SetObjectAttributes can replace the whole
		/// instance, and the Attributes override hands it to the base class, so all property
		/// getters and setters read whichever instance is current.
		/// </summary>
		private UserRequestAttributes _Attributes= new UserRequestAttributes();
		/// <summary>
		/// Cached related objects, each paired with an ID field in _Attributes. Null means not
		/// resolved yet: each getter passes the cached value and the ID to GetPropertyValue and
		/// stores the result back here.
		/// </summary>
		private Account _Account = null;
		private PersonalDataHolder _PersonalDataHolder = null;
		private Account _MainAccount = null;
		private Account _AssignedToAccount = null;
		private AccountGroup _AssignedAccountGroup = null;
		private GenericGroup _Group = null;
		private Address _Address = null;
		/// <summary>
		/// Created on first read of ForISObjects. SaveAttrs saves it only when it is non-null, so
		/// binds added through AddISObjectBind are written together with the request.
		/// </summary>
		private UserRequestToISObjectCollection _ForISObjects = null;

		/// <summary>
		/// Created on first read of Assignations. Like _ForISObjects, it is saved in SaveAttrs only
		/// if it has been created.
		/// </summary>
		private UserRequestAssignationCollection _Assignations = null;
		private UserRequestReactionCollection _Reactions = null;

		/// <summary>
		/// The value each tracked attribute had before its first change in this instance. It is set
		/// once and never overwritten here, so every later log entry compares against that first
		/// value. For example, INSERTED→PROCESSING→FINISHED logs "INSERTED;PROCESSING" and then
		/// "INSERTED;FINISHED".
		/// </summary>
		private short? _OrigState = null;
		private short? _OrigSolution = null;
		private short? _OrigApprovalStatus = null;
		private short? _OrigInTermStatus = null;

		/// <summary>
		/// IsClosed as it was before the first call to the IsClosed setter. WasClosed returns it
		/// and falls back to the current IsClosed while it is still null.
		/// </summary>
		private bool? _WasClosed = null;


		/// <summary>
		/// Object reached through the first DIRECT bind in ForISObjects. It stays null, and is
		/// looked up again, until a lookup returns an object.
		/// </summary>
		private ISObjectBase _RelatedObject = null;
		private Order _Order = null;
		private Currency _Currency = null;

		/// <summary>
		/// Filtered views of Reactions. Each is filled on the first read of its property and then
		/// returned as is while non-null, so reactions added later do not appear in an already
		/// built view.
		/// </summary>
		private UserRequestReactionCollection _PublicReactions = null;
		private UserRequestReactionCollection _UserReactions = null;
		private UserRequestReactionCollection _InternalReactions = null;
		private UserRequestReaction _lastCloseReason = null;

		/// <summary>
		/// Document views split by usage key and their newest items. They are derived from the
		/// inherited Documents collection on first access and then kept.
		/// </summary>
		private DocumentCollection _AdminDocuments = null;
		private Document _LastAdminDocument = null;
		private DocumentCollection _UserDocuments = null;
		private Document _LastUserDocument = null;
		/// <summary>
		/// Language resolved from LangCode or the core's active language. It is cached until the
		/// setter changes it.
		/// </summary>
		private Language _Language = null;

		/// <summary>
		/// Static, so the label is shared by all UserRequest instances after the first instance
		/// asks the base class for it.
		/// </summary>
		private static string _primaryKeyLabelLower = null;

		#endregion

		#region Konstruktory
		/// <summary>
		/// Parameterless constructor; it sets up no related objects and no owner account.
		/// </summary>
		public UserRequest() { }
		/// <summary>
		/// Loads an existing request by primary key.
		/// </summary>
		public UserRequest(BusinessCore inBusinessCore, Int64 PrimaryKey):base(inBusinessCore, PrimaryKey){ }
		/// <summary>
		/// Looks up a request by external ID. When the base call leaves the object in the inserted
		/// state, the request is prepared as new: fresh holder and address objects and the session
		/// user as owner.
		/// </summary>
		public UserRequest(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base(400, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{ 
			// Only a new record gets the empty PersonalDataHolder and Address. A loaded one
			// resolves them from its stored IDs when first read.
			if (IsInserted)
			{
				_PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.USERREQUEST, 0);
				_Address = new Address(_BusinessCore);
				this.Account = inBusinessCore.UserSession.UserAccount;
			}
		}

		/// <summary>
		/// Builds the request from ObjectData for the named property, as done by the base class.
		/// </summary>
		public UserRequest(BusinessCore inBusinessCore, ObjectData Data, string Property):base(inBusinessCore, Data, Property) {}
		public UserRequest(BusinessCore core, ObjectAttributes attrs) : base(core, attrs) { }
		/// <summary>
		/// Creates a new request with the same 400 type argument as the external-ID constructor.
		/// The owner becomes the session's user account.
		/// </summary>
		public UserRequest(BusinessCore inBusinessCore) : base(400, inBusinessCore)
		{ 
			// Goes through the Account setter, so IDAccount in the attributes is set at once. The
			// holder and address are stored straight into fields and get their IDs only in
			// SaveAttrs.
			this.Account = inBusinessCore.UserSession.UserAccount;
			_PersonalDataHolder = new PersonalDataHolder(_BusinessCore, Quaretix.InShop.BusinessLayer.GDPR.EnumPersonalDataHolderType.USERREQUEST, 0);
			_Address = new Address(_BusinessCore);
		}
		/// <summary>
		/// Runs the new-request constructor first, then records the given manager through the
		/// AssignedToAccount setter, which sets IDAssignedToAccount.
		/// </summary>
		public UserRequest(BusinessCore inBusinessCore, Account manager):this(inBusinessCore)
		{
			this.AssignedToAccount = manager;
		}

		#endregion
		#region Atributy
		/// <summary>
		/// Returns the key straight from the attributes without calling CheckAttributes, unlike the
		/// other getters.
		/// </summary>
		public Int64 IDUserRequest
		{
			get { return _Attributes.IDUserRequest; }
		}
		/// <summary>
		/// Pattern shared by the simple properties below: the getter calls CheckAttributes with the
		/// attribute name before reading, and the setter passes the field by ref to SetAttrribute
		/// and stores what it returns.
		/// </summary>
		public int IDAccount
		{
			get
			{
				this.CheckAttributes("IDAccount");
				return _Attributes.IDAccount;
			}
			set
			{
				// The string passed to SetAttrribute names the attribute. It must match the name
				// used in CheckAttributes, because some properties use a name that differs from
				// the property, such as IntRequestType with "RequestType".
				_Attributes.IDAccount = this.SetAttrribute<int>(ref _Attributes.IDAccount, value, "IDAccount");
			}
		}

		public int IDPersonalDataHolder
		{
			get
			{
				this.CheckAttributes("IDPersonalDataHolder");
				return _Attributes.IDPersonalDataHolder;
			}
			set
			{
				_Attributes.IDPersonalDataHolder = this.SetAttrribute<int>(ref _Attributes.IDPersonalDataHolder, value, "IDPersonalDataHolder");
			}
		}


		public int IDMainAccount
		{
			get
			{
				this.CheckAttributes("IDMainAccount");
				return _Attributes.IDMainAccount;
			}
			set
			{
				_Attributes.IDMainAccount = this.SetAttrribute<int>(ref _Attributes.IDMainAccount, value, "IDMainAccount");
			}
		}
		public int IDAssignedToAccount
		{
			get
			{
				this.CheckAttributes("IDAssignedToAccount");
				return _Attributes.IDAssignedToAccount;
			}
			set
			{
				_Attributes.IDAssignedToAccount = this.SetAttrribute<int>(ref _Attributes.IDAssignedToAccount, value, "IDAssignedToAccount");
			}
		}
		public int IDAssignedAccountGroup
		{
			get
			{
				this.CheckAttributes("IDAssignedAccountGroup");
				return _Attributes.IDAssignedAccountGroup;
			}
			set
			{
				_Attributes.IDAssignedAccountGroup = this.SetAttrribute<int>(ref _Attributes.IDAssignedAccountGroup, value, "IDAssignedAccountGroup");
			}
		}

		public Int64 IDGroup
		{
			get
			{
				this.CheckAttributes("IDGroup");
				return _Attributes.IDGroup;
			}
			set
			{
				_Attributes.IDGroup = this.SetAttrribute<Int64>(ref _Attributes.IDGroup, value, "IDGroup");
			}
		}

		public int IDAddress
		{
			get
			{
				this.CheckAttributes("IDAddress");
				return _Attributes.IDAddress;
			}
			set
			{
				_Attributes.IDAddress = this.SetAttrribute<int>(ref _Attributes.IDAddress, value, "IDAddress");
			}
		}

		public int IDOrder
		{
			get
			{
				this.CheckAttributes("IDOrder");
				return _Attributes.IDOrder;
			}
			set
			{
				_Attributes.IDOrder = this.SetAttrribute<int>(ref _Attributes.IDOrder, value, "IDOrder");
			}
		}
		public int IDCurrency
		{
			get
			{
				this.CheckAttributes("IDCurrency");
				return _Attributes.IDCurrency;
			}
			set
			{
				_Attributes.IDCurrency = this.SetAttrribute<int>(ref _Attributes.IDCurrency, value, "IDCurrency");
			}
		}

		public DateTime CreatedOn
		{
			get
			{
				this.CheckAttributes("CreatedOn");
				return _Attributes.CreatedOn;
			}
			set
			{
				_Attributes.CreatedOn = this.SetAttrribute<DateTime>(ref _Attributes.CreatedOn, value, "CreatedOn");
			}
		}
		/// <summary>
		/// Raw stored value behind RequestType; the attribute name used here is "RequestType", not
		/// the property name.
		/// </summary>
		public short IntRequestType
		{
			get
			{
				this.CheckAttributes("RequestType");
				return _Attributes.RequestType;
			}
			set
			{
				_Attributes.RequestType = this.SetAttrribute<short>(ref _Attributes.RequestType, value, "RequestType");
			}
		}

		public Int64 RequestNumber
		{
			get 
			{ 
				this.CheckAttributes("RequestNumber");
				return _Attributes.RequestNumber; 
			}
			set
			{
				_Attributes.RequestNumber = this.SetAttrribute<Int64>(ref _Attributes.RequestNumber, value, "RequestNumber"); 
			}
		}
		public short IntPeriodType
		{
			get
			{
				this.CheckAttributes("PeriodType");
				return _Attributes.PeriodType;
			}
			set
			{
				_Attributes.PeriodType = this.SetAttrribute<short>(ref _Attributes.PeriodType, value, "PeriodType");
			}
		}
		public short IntPriority
		{
			get
			{
				this.CheckAttributes("Priority");
				return _Attributes.Priority;
			}
			set
			{
				_Attributes.Priority = this.SetAttrribute<short>(ref _Attributes.Priority, value, "Priority");
			}
		}
		/// <summary>
		/// Casts between the short column and the enum. A stored number with no enum member passes
		/// through unchanged as an unnamed enum value.
		/// </summary>
		public EnumRequestType RequestType
		{
			get { return (EnumRequestType)IntRequestType; }
			set { IntRequestType = (short)value; }
		}
		public EnumPeriodType PeriodType
		{
			get { return (EnumPeriodType)IntPeriodType; }
			set { IntPeriodType = (short)value; }
		}
		public EnumRequestPriority Priority
		{
			get { return (EnumRequestPriority)IntPriority; }
			set { IntPriority = (short)value; }
		}

		/// <summary>
		/// Raw request state. The setter is the only path that logs state changes, and the
		/// RequestState enum wrapper writes through it.
		/// </summary>
		public short IntRequestState
		{
			get
			{
				this.CheckAttributes("RequestState");
				return _Attributes.RequestState;
			}
			set
			{
				// Called before the comparison so that the old value compared and remembered is
				// the one held in the attributes, not a default.
				this.CheckAttributes("RequestState");
				// Writing the same value again is a no-op: no original value is captured and no
				// log is written.
				if (_Attributes.RequestState != value)
                {
					// Captures the pre-change state only once, so LogStateChange always reports
					// against the state this instance started from.
					if (!this._OrigState.HasValue) this._OrigState = _Attributes.RequestState;
					_Attributes.RequestState = this.SetAttrribute<short>(ref _Attributes.RequestState, value, "RequestState");
					// A request still in the inserted state gets no state-change log; its first
					// state is not treated as a change.
					if (!this.IsInserted)
                    {
						LogStateChange();
                    }					
				}
			}
		}
        /// <summary>
        /// Writes one STATECHANGE log entry for the current state. It does nothing until a state
        /// change has set _OrigState. The default template is "RequestStateUpdated" with addInfo
        /// made of both enum names joined by ';', for example "PROCESSING;FINISHED".
        /// </summary>
        private void LogStateChange()
        {
			// Guards calls coming from the PostponedTo setter on a request whose state has not
			// changed in this instance.
			if (!this._OrigState.HasValue) return;
			EnumRequestState origState = (EnumRequestState)this._OrigState.Value;
			EnumRequestState newState = (EnumRequestState)_Attributes.RequestState; 
			string logDetail = string.Format("Změna stavu {0} —> {1}", origState, newState);
			string templateKey = "RequestStateUpdated";
			string addInfo = string.Join(";", origState, newState);

			// For POSTPONED the entry uses the postponed date instead of the old and new state,
			// with addInfo formatted as dd.MM.yyyy. The date used is whatever PostponedTo holds at
			// the moment of logging.
			if (newState == EnumRequestState.POSTPONED)
			{
				logDetail = string.Format("Odloženo do {0}", this.PostponedTo);
				templateKey = "RequestPostponed";
				addInfo = string.Format("{0:dd.MM.yyyy}", this.PostponedTo);
			}

			// Makes sure the log holder exists before ISObject.LogHolder is used. The same call
			// comes before every AddNewObjectLog in this class.
			EnsureLogHolder();
			this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, templateKey, addInfo, logDetail, null, null, true);

        }
		public EnumRequestState RequestState
		{
			get { return (EnumRequestState)IntRequestState; }
			set { IntRequestState = (short)value; }
		}

		/// <summary>
		/// Same pattern as IntRequestState: no-op on an equal value, the first original is captured
		/// once, and a log entry is written only when the request is not in the inserted state.
		/// </summary>
		public short IntSolutionMethod
		{
			get
			{
				this.CheckAttributes("SolutionMethod");
				return _Attributes.SolutionMethod;
			}
			set
			{
				this.CheckAttributes("SolutionMethod");
				if (_Attributes.SolutionMethod != value)
				{
					if (!this._OrigSolution.HasValue) this._OrigSolution = _Attributes.SolutionMethod;
					_Attributes.SolutionMethod = this.SetAttrribute<short>(ref _Attributes.SolutionMethod, value, "SolutionMethod");
					if (!this.IsInserted)
					{
						LogSolutionMethodChange();
					}
				}
			}
		}

		public EnumSolutionMethod SolutionMethod
		{
			get { return (EnumSolutionMethod)this.IntSolutionMethod; }
			set { IntSolutionMethod = (short)value; }
		}
		/// <summary>
		/// Read only here; nothing in this class writes PrevRequestState.
		/// </summary>
		public short IntPrevRequestState
		{
			get
			{
				this.CheckAttributes("PrevRequestState");
				return _Attributes.PrevRequestState;
			}
		}
		public EnumRequestState PrevRequestState
		{
			get { return (EnumRequestState)this.IntPrevRequestState; }
		}
		/// <summary>
		/// Change timestamps without setters in this class. getLastChange compares them with
		/// CreatedOn to find the newest change.
		/// </summary>
		public DateTime StateChangedOn
		{
			get
			{
				this.CheckAttributes("StateChangedOn");
				return _Attributes.StateChangedOn;
			}
		}
		public DateTime ApprovalStatusChangedOn
		{
			get
			{
				this.CheckAttributes("ApprovalStatusChangedOn");
				return _Attributes.ApprovalStatusChangedOn;
			}
		}
		public DateTime SolutionMethodChangedOn
		{
			get
			{
				this.CheckAttributes("SolutionMethodChangedOn");
				return _Attributes.SolutionMethodChangedOn;
			}
		}

		/// <summary>
		/// Postponement date. It drives the log text of a POSTPONED state change.
		/// </summary>
		public DateTime PostponedTo
		{
			get
			{
				CheckAttributes("PostponedTo");
				return _Attributes.PostponedTo;
			}
			set
			{
				// The value is stored first, so the log call that follows sees the new date.
				_Attributes.PostponedTo = this.SetAttrribute<DateTime>(ref _Attributes.PostponedTo, value, "PostponedTo");
				// Logs again on every date change once the state has changed in this instance. If
				// the state is set to POSTPONED first and the date second, two entries appear: the
				// first carries the old date, the second the new one. If the state has not
				// changed, _OrigState is null and nothing is logged.
				if(!this.IsInserted) LogStateChange();
			}
		}

		public DateTime LastSentToUserOn
		{
			get
			{
				this.CheckAttributes("LastSentToUserOn");
				return _Attributes.LastSentToUserOn;
			}
			set
			{
				_Attributes.LastSentToUserOn = this.SetAttrribute<DateTime>(ref _Attributes.LastSentToUserOn, value, "LastSentToUserOn");
			}
		}
		public DateTime LastSentToAdminOn
		{
			get
			{
				this.CheckAttributes("LastSentToAdminOn");
				return _Attributes.LastSentToAdminOn;
			}
			set
			{
				_Attributes.LastSentToAdminOn = this.SetAttrribute<DateTime>(ref _Attributes.LastSentToAdminOn, value, "LastSentToAdminOn");
			}
		}

		public DateTime Term1
		{
			get
			{
				this.CheckAttributes("Term1");
				return _Attributes.Term1;
			}
			set
			{
				_Attributes.Term1 = this.SetAttrribute<DateTime>(ref _Attributes.Term1, value, "Term1");
			}
		}
		public DateTime Term2
		{
			get
			{
				this.CheckAttributes("Term2");
				return _Attributes.Term2;
			}
			set
			{
				_Attributes.Term2 = this.SetAttrribute<DateTime>(ref _Attributes.Term2, value, "Term2");
			}
		}
		public DateTime FinalTerm
		{
			get
			{
				this.CheckAttributes("FinalTerm");
				return _Attributes.FinalTerm;
			}
			set
			{
				_Attributes.FinalTerm = this.SetAttrribute<DateTime>(ref _Attributes.FinalTerm, value, "FinalTerm");
			}
		}

		/// <summary>
		/// The original approval status is captured before the equality check, so even an unchanged
		/// write fixes the original. The result is the same first value either way.
		/// </summary>
		public short IntApprovalStatus
		{
			get
			{
				CheckAttributes("IntApprovalStatus");
				return _Attributes.ApprovalStatus;
			}
			set
			{
				CheckAttributes("IntApprovalStatus");
				// Runs on every call until a value is stored, then never again for this instance.
				if (!_OrigApprovalStatus.HasValue) _OrigApprovalStatus = _Attributes.ApprovalStatus;
				if (_Attributes.ApprovalStatus != value)
				{
					_Attributes.ApprovalStatus = this.SetAttrribute<short>(ref _Attributes.ApprovalStatus, value, "IntApprovalStatus");
					if(!this.IsInserted) LogApprovalStatusChange();
				}
			}
		}

		/// <summary>
		/// Term-fulfilment status, with the same capture-once and log-if-not-inserted rules as
		/// IntApprovalStatus.
		/// </summary>
		public short IntInTermStatus
		{
			get
			{
				CheckAttributes("IntInTermStatus");
				return _Attributes.InTermStatus;
			}
			set
			{
				CheckAttributes("IntInTermStatus");
				if (!_OrigInTermStatus.HasValue) _OrigInTermStatus = _Attributes.InTermStatus;

				if (_Attributes.InTermStatus != value)
				{
					_Attributes.InTermStatus = this.SetAttrribute<short>(ref _Attributes.InTermStatus, value, "IntInTermStatus");
					if(!this.IsInserted) LogInTermStatusChange();
				}
			}
		}

		/// <summary>
		/// Logs approval changes in two ways. If the request started this instance as UNDEFINED, a
		/// per-value template is used, such as "RequestApproved" with addInfo "APPROVED". Otherwise
		/// the generic "RequestApprovalStatusUpdated" template gets "ORIG;NEW". Because the
		/// original is fixed, UNDEFINED→PREAPPROVED→APPROVED yields "RequestPreApproved" and then
		/// "RequestApproved".
		/// </summary>
		private void LogApprovalStatusChange()
        {
			if (!_OrigApprovalStatus.HasValue) return;		
			EnumApprovalStatus origValue = (EnumApprovalStatus)_OrigApprovalStatus.Value;
			EnumApprovalStatus newValue = (EnumApprovalStatus)_Attributes.ApprovalStatus;


			if (!this.IsInserted)
			{
				EnsureLogHolder();
				string addInfo = string.Join(";", origValue, newValue); ;
				string logDetail = string.Format("Změna schválení {0} —> {1}", origValue, newValue);
				// Any original other than UNDEFINED goes to the generic change template.
				if (origValue != EnumApprovalStatus.UNDEFINED)
					 this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestApprovalStatusUpdated", addInfo, logDetail, null, null, true);
				else
                {
					// A first-time set logs only the new value, so addInfo drops the "orig;new"
					// pair.
					addInfo = newValue.ToString();
					switch (newValue)
					{
						case EnumApprovalStatus.PREAPPROVED:
							this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestPreApproved", addInfo, "Předběžně schváleno", null, null, true);
							break;
						case EnumApprovalStatus.APPROVED:
							this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestApproved", addInfo, "Schváleno", null, null, true);
							break;
						case EnumApprovalStatus.DECLINED:
							this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestDeclined", addInfo, "Zamítnuto", null, null, true);
							break;
						default:
							this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestApprovalStatusSet", addInfo, string.Format("Stav schválení: {0}", newValue), null, null, true);
							break;
					}
				}

			}

		}

		/// <summary>
		/// Logs solution-method changes. A change from UNDEFINED uses "SolutionMethodSet" with just
		/// the new value. Any other original uses "SolutionMethodUpdated" with "ORIG;NEW", for
		/// example "REPAIR;REPLACEMENT".
		/// </summary>
		private void LogSolutionMethodChange()
		{
			if (!_OrigSolution.HasValue) return;		
			EnumSolutionMethod origValue = (EnumSolutionMethod)_OrigSolution.Value;
			EnumSolutionMethod newValue = (EnumSolutionMethod)_Attributes.SolutionMethod;
			if (!this.IsInserted)
			{
				EnsureLogHolder();
				string addInfo = string.Join(";", origValue, newValue);
				string logDetail = string.Empty;

				// UNDEFINED as the original means the method is being set for the first time.
				if (origValue != EnumSolutionMethod.UNDEFINED)
                {
					logDetail = string.Format("Změna způsobu vyřízení {0} —> {1}", origValue, newValue);
					this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "SolutionMethodUpdated", addInfo, logDetail, null, null, true);
				}
				else
				{
					addInfo = newValue.ToString();
					logDetail = string.Format("Nastaven způsob vyřízení: {0}", newValue);
					this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "SolutionMethodSet", addInfo, logDetail, null, null, true);
				}
			}			
		}

		/// <summary>
		/// Logs term warnings and overdue states. UNDEFINED and INTERM match no case, so changing
		/// to them writes nothing. The day count comes from FinalTerm minus the current time.
		/// </summary>
		private void LogInTermStatusChange()
		{
			if (!_OrigInTermStatus.HasValue) return;
			EnumIntermStatus origValue = (EnumIntermStatus)_OrigInTermStatus.Value;
			EnumIntermStatus newValue = (EnumIntermStatus)_Attributes.InTermStatus;
			if (!this.IsInserted)
			{
				string addInfo = string.Join(";", origValue, newValue);
				string logDetail = string.Format("Změna plnění termínu {0} —> {1}", origValue, newValue);
				// TimeSpan.Days truncates toward zero. FinalTerm 2.6 days ahead gives 2, and 1.4
				// days past gives -1.
				TimeSpan remain = this.FinalTerm - DateTime.Now;
				int remainDays = remain.Days;
				// addInfo keeps the signed count, so an overdue entry carries a negative number
				// such as "OVERDUE1;-1", while the readable detail shows its absolute value.
				addInfo = newValue.ToString() + ";" + remainDays;
				EnsureLogHolder();
				// Each warning level has its own template key. Both overdue levels share
				// "RequestOverdue".
				switch (newValue)
				{
					case EnumIntermStatus.OUTOFTERM1:
						this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestOutOfTerm1", addInfo, string.Format("Plnění termínu: 1. varování, {0} dny do termínu", remainDays), null, null, true);
						break;
					case EnumIntermStatus.OUTOFTERM2:
						this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestOutOfTerm2", addInfo, string.Format("Plnění termínu: 2. varování, {0} dny do termínu", remainDays), null, null, true);
						break;
					case EnumIntermStatus.CLOSETODEADLINE:
						this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestCloseToDeadline", addInfo, "Plnění termínu: Důrazné varování, termín je dnes", null, null, true);
						break;
					// The overdue case receives a negative remainDays, turned positive for the
					// text. For example, -3 is shown as 3 days.
					case EnumIntermStatus.OVERDUE1:
					case EnumIntermStatus.OVERDUE2:
						remainDays = Math.Abs(remainDays);
						this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestOverdue" , addInfo, string.Format("Termín nesplněn, překročen o {0} dnů", remainDays), null, null, true);
						break;
				}
			}
		}
		public EnumApprovalStatus ApprovalStatus
		{
			get { return (EnumApprovalStatus)IntApprovalStatus; }
			set { IntApprovalStatus = (short)value; }
		}
		public EnumIntermStatus InTermStatus
		{
			get { return (EnumIntermStatus)IntInTermStatus; }
			set { IntInTermStatus = (short)value; }
		}

		/// <summary>
		/// Title is marked with ExchangeAttrs(true); its getter and setter follow the shared
		/// attribute pattern.
		/// </summary>
		[ExchangeAttrs(true)]
		public string Title
		{
			get
			{
				this.CheckAttributes("Title");
				return _Attributes.Title;
			}
			set
			{
				_Attributes.Title = this.SetAttrribute<string>(ref _Attributes.Title, value, "Title");
			}
		}
		public string LangCode
		{
			get
			{
				this.CheckAttributes("LangCode");
				return _Attributes.LangCode;
			}
			set
			{
				_Attributes.LangCode = this.SetAttrribute<string>(ref _Attributes.LangCode, value, "LangCode");
			}
		}

		public string Domain
		{
			get
			{
				this.CheckAttributes("Domain");
				return _Attributes.Domain;
			}
			set
			{
				_Attributes.Domain = this.SetAttrribute<string>(ref _Attributes.Domain, value, "Domain");
			}
		}

		public string Message
		{
			get
			{
				this.CheckAttributes("Message");
				return _Attributes.Message;
			}
			set
			{
				_Attributes.Message = this.SetAttrribute<string>(ref _Attributes.Message, value, "Message");
			}
		}
		public string Details
		{
			get
			{
				this.CheckAttributes("Details");
				return _Attributes.Details;
			}
			set
			{
				_Attributes.Details = this.SetAttrribute<string>(ref _Attributes.Details, value, "Details");
			}
		}
		/// <summary>
		/// Contact email of the request author.
		/// </summary>
		public string UserEmail
		{
			get
			{
				this.CheckAttributes("UserEmail");
				return _Attributes.UserEmail;
			}
			set
			{
				_Attributes.UserEmail = this.SetAttrribute<string>(ref _Attributes.UserEmail, value, "UserEmail");
				// Also copies the email onto the linked address. Reading Address here may resolve
				// the address from IDAddress first; without an address only the attribute changes.
				if (this.Address != null) this.Address.Email = value;
			}
		}

		public string InternalComment
		{
			get
			{
				this.CheckAttributes("InternalComment");
				return _Attributes.InternalComment;
			}
			set
			{
				_Attributes.InternalComment = this.SetAttrribute<string>(ref _Attributes.InternalComment, value, "InternalComment");
			}
		}

		public string VerificationCode
		{
			get
			{
				this.CheckAttributes("VerificationCode");
				return _Attributes.VerificationCode;
			}
			set
			{
				_Attributes.VerificationCode = this.SetAttrribute<string>(ref _Attributes.VerificationCode, value, "VerificationCode");
			}
		}

		/// <summary>
		/// Satisfies IAccessibleWithCode by exposing the verification code; there is no separate
		/// stored access code.
		/// </summary>
		public string AccessCode { get { return VerificationCode; } }
		public short Class
		{
			get
			{
				this.CheckAttributes("Class");
				return _Attributes.Class;
			}
			set
			{
				_Attributes.Class = this.SetAttrribute<short>(ref _Attributes.Class, value, "Class");
			}
		}

		/// <summary>
		/// Amount to refund. Unlike the status setters, it logs before storing and logs even for a
		/// newly inserted request.
		/// </summary>
		public double RefundSum
		{
			get
			{
				this.CheckAttributes("RefundSum");
				return _Attributes.RefundSum;
			}
			set
			{
				// Loads attributes before the comparison, so the old sum in the log text is the
				// stored one.
				CheckAttributes("RefundSum");
				if (_Attributes.RefundSum != value)
				{
					EnsureLogHolder();
					Currency currency = this.Currency;
					// Formats with the request currency, or with the active currency of the price
					// module when none is linked.
					if (currency == null) currency = this._BusinessCore.PriceModule.ActiveCurrency;
					string refundSumText = currency.FormatPrice(value);
					string orig = string.Empty;
					// A stored sum not above int.MinValue counts as "no sum yet". The first real
					// amount then logs "RefundSumSet" with one value, and a later change from 100
					// to 250 logs "RefundSumChanged" with both formatted amounts.
					if (_Attributes.RefundSum > int.MinValue) orig = currency.FormatPrice(_Attributes.RefundSum);

					// The same test picks the template, keeping the template and the presence of
					// an old amount consistent.
					if (_Attributes.RefundSum > int.MinValue)					
						this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.REFUNDSUMCHANGE, this._BusinessCore.LogSourceType, "RefundSumChanged", refundSumText, string.Format("Změna částky k refundaci {0} —> {1}", orig, refundSumText), null, null, true);
					else
						this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.REFUNDSUMCHANGE, this._BusinessCore.LogSourceType, "RefundSumSet", refundSumText, string.Format("Stanovena částka k refundaci {0}", refundSumText), null, null, true);
					
					// Stored after logging. The log entry is written before SetAttrribute is
					// called.
					_Attributes.RefundSum = this.SetAttrribute<double>(ref _Attributes.RefundSum, value, "RefundSum");
				}
			}
		}

		/// <summary>
		/// True if the request was closed before the first IsClosed change in this instance,
		/// otherwise the current flag. It lets code detect a close or reopen that happened within
		/// this instance.
		/// </summary>
		public bool WasClosed
		{
			get
            {
				if (_WasClosed.HasValue) return _WasClosed.Value;
				else
					return IsClosed; 
            }
		}

		/// <summary>
		/// Closing stamps ClosedOn and logs "RequestClosed" even on a new request. Reopening logs
		/// "RequestOpened" only for a request not in the inserted state, and leaves ClosedOn as it
		/// was.
		/// </summary>
		public bool IsClosed
		{
			get
			{
				CheckAttributes("IsClosed");
				return _Attributes.IsClosed;
			}
			set
			{
				CheckAttributes("IsClosed");
				// Captures the closed flag on the first call, before any comparison, so WasClosed
				// stays fixed for the rest of this instance.
				if (_WasClosed == null) _WasClosed = _Attributes.IsClosed;
				if (_Attributes.IsClosed != value)
				{
					_Attributes.IsClosed = this.SetAttrribute<bool>(ref _Attributes.IsClosed, value, "IsClosed");
					// Only a change to true updates ClosedOn, so getLastChange sees the latest
					// close time.
					if (value)
					{
						EnsureLogHolder();
						// Uses local time; ClosedOn is later compared with the other change
						// timestamps in getLastChange.
						ClosedOn = DateTime.Now;
						this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestClosed", "Požadavek byl uzavřen", string.Empty, null, null , true);
					}
					else
                    {
						// A request in the inserted state has no earlier close to undo, so no
						// reopen entry is written.
						if (!IsInserted)
                        {
							EnsureLogHolder();
							this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestOpened", "Požadavek byl opět otevřen", string.Empty, null, null, true);
						}
                    }
				}
			}
		}

		/// <summary>
		/// Set only inside this class hierarchy, here from the IsClosed setter.
		/// </summary>
		public DateTime ClosedOn
		{
			get
			{
				CheckAttributes("ClosedOn");
				return _Attributes.ClosedOn;
			}
			protected set
			{
				_Attributes.ClosedOn = this.SetAttrribute<DateTime>(ref _Attributes.ClosedOn, value, "ClosedOn");
			}
		}

		/// <summary>
		/// Mirrors IsClosed: confirming stamps ConfirmedOn and always logs, while unconfirming logs
		/// only when the request is not in the inserted state.
		/// </summary>
		public bool Confirmed
		{
			get
			{
				CheckAttributes("Confirmed");
				return _Attributes.Confirmed;
			}
			set
			{
				CheckAttributes("Confirmed");
				if (_Attributes.Confirmed != value)
				{
					_Attributes.Confirmed = this.SetAttrribute<bool>(ref _Attributes.Confirmed, value, "Confirmed");
					if (value) {
						// ConfirmedOn is stored before the log entry is added, so both happen in
						// the same setter call.
						ConfirmedOn = DateTime.Now;
						EnsureLogHolder();
						this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestConfirmed", "Požadavek byl potvrzen", string.Empty, null, null, true);
					}
					else
                    {
						if (!IsInserted)
                        {
							EnsureLogHolder();
							this.ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType, "RequestConfirmationCancelled", "Potvrzení požadavku bylo zrušeno", string.Empty, null, null, true);
						}
                    }

				}
			}
		}

		public DateTime ConfirmedOn
		{
			get
			{
				CheckAttributes("ConfirmedOn");
				return _Attributes.ConfirmedOn;
			}
			protected set
			{
				_Attributes.ConfirmedOn = this.SetAttrribute<DateTime>(ref _Attributes.ConfirmedOn, value, "ConfirmedOn");
			}
		}

		/// <summary>
		/// Plain flags with no logging or side effects.
		/// </summary>
		public bool Sign1
		{
			get
			{
				CheckAttributes("Sign1");
				return _Attributes.Sign1;
			}
			set
			{
				_Attributes.Sign1 = this.SetAttrribute<bool>(ref _Attributes.Sign1, value, "Sign1");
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
				_Attributes.Sign2 = this.SetAttrribute<bool>(ref _Attributes.Sign2, value, "Sign2");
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
				_Attributes.Sign3 = this.SetAttrribute<bool>(ref _Attributes.Sign3, value, "Sign3");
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
				_Attributes.Sign4 = this.SetAttrribute<bool>(ref _Attributes.Sign4, value, "Sign4");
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
				_Attributes.Sign5 = this.SetAttrribute<bool>(ref _Attributes.Sign5, value, "Sign5");
			}
		}
		#endregion
		#region Odkazy na jine tabulky
		// vazba na ucet, vlozil/kontakt
		public Account Account
		{
			// GetPropertyValue receives the property name, the cached object and IDAccount, and
			// its result replaces the cache. A later change of IDAccount by itself is therefore
			// not reflected while the cache holds an object.
			get
			{
				return _Account = (Account)GetPropertyValue("Account", _Account, IDAccount);
			}
			// Internal: SetProperty updates the cached object and writes the account's IDAccount
			// into the attributes, or int.MinValue when value is null.
			internal set
			{
				_Account = (Account)SetProperty(_Account, value, ref this._Attributes.IDAccount, (value != null ? value.IDAccount : int.MinValue), "Account");
			}
		}


		// vazba na datovy holder pro osobni udaje
		public PersonalDataHolder PersonalDataHolder
        {
			get
            {
				// Resolved like Account. A new request already holds the holder created in the
				// constructor.
				return _PersonalDataHolder = (PersonalDataHolder)GetPropertyValue("PersonalDataHolder", _PersonalDataHolder, IDPersonalDataHolder);
			}
			internal set
            {
				_PersonalDataHolder = (PersonalDataHolder)this.SetProperty(this._PersonalDataHolder, value, ref _Attributes.IDPersonalDataHolder, (value != null ? value.IDPersonalDataHolder : int.MinValue), "PersonalDataHolder");
            }
        }

		/// <summary>
		/// Makes sure a personal-data holder exists. The getter is asked first, so a holder that
		/// can be resolved from a stored ID is reused.
		/// </summary>
		public void EnsurePersonalDataHolder()
        {
			// The new holder goes straight into the field, bypassing SetProperty. Its ID reaches
			// the attributes only when SaveAttrs saves the holder and copies IDPersonalDataHolder.
			if (this.PersonalDataHolder == null) _PersonalDataHolder = new PersonalDataHolder(this._BusinessCore, Quaretix.InShop.BusinessLayer.GDPR.EnumPersonalDataHolderType.USERREQUEST, 0);
        }


		// vazba na nadrizeny ucet dela
		public Account MainAccount
		{
			get
			{
				return _MainAccount = (Account)GetPropertyValue("MainAccount", _MainAccount, IDMainAccount);
			}
			set
			{
				_MainAccount = (Account)SetProperty(_MainAccount, value, ref this._Attributes.IDMainAccount, (value != null ? value.IDAccount : int.MinValue), "MainAccount");
			}
		}

		// vazba na zpracovatele
		public Account AssignedToAccount
		{
			// Processing account, resolved from IDAssignedToAccount. The manager constructor sets
			// it through the setter.
			get
			{
				return _AssignedToAccount = (Account)GetPropertyValue("AssignedToAccount", _AssignedToAccount, IDAssignedToAccount);
			}
			set
			{
				_AssignedToAccount = (Account)SetProperty(_AssignedToAccount, value, ref this._Attributes.IDAssignedToAccount, (value != null ? value.IDAccount : int.MinValue), "AssignedToAccount");
			}
		}

		public DateTime AssignedToAccountOn
		{
			get
			{
				// The newest assignment of type 1 (CURRENT_MANAGER) wins. With no such assignment the result is
				// DateTime.MinValue, which never counts as later in the last-change search.
				UserRequestAssignationCollection assigNations = Assignations.SelectForKeys(new JSKeys("AssignationType:1")) as UserRequestAssignationCollection;
				UserRequestAssignation lastAssign = null;
				// With at least one type-1 assignment, the loop keeps the one with the latest
				// AssignedOn.
				if (assigNations.Count > 0)
				{
					lastAssign = assigNations[0];
					// The strict comparison keeps the earlier entry on a tie. Only the date is
					// returned, so a tie does not change the result.
					for (int i = 1; i < assigNations.Count; i++)
					{
						if (assigNations[i].AssignedOn > lastAssign.AssignedOn)
						{
							lastAssign = assigNations[i]; 
						}
					}
					return lastAssign.AssignedOn;
				}
				else
					return DateTime.MinValue;
			}
		} 
		/// <summary>
		/// Alias of AssignedToAccountOn.
		/// </summary>
		public DateTime AssignedOn { get { return AssignedToAccountOn; } }
		public DateTime MainAccountAssignedOn
		{
			get
			{
				// Same as AssignedToAccountOn, but for assignments of type 0 (MAIN_MANAGER).
				UserRequestAssignationCollection assigNations = Assignations.SelectForKeys(new JSKeys("AssignationType:0")) as UserRequestAssignationCollection;
				UserRequestAssignation lastAssign = null;
				if (assigNations.Count > 0)
				{
					lastAssign = assigNations[0];
					for (int i = 1; i < assigNations.Count; i++)
					{
						if (assigNations[i].AssignedOn > lastAssign.AssignedOn)
						{
							lastAssign = assigNations[i];
						}
					}
					return lastAssign.AssignedOn;
				}
				else
					return DateTime.MinValue;
			}
		}


		// vazba na skupinu - oddeleni zpracovatele
		public AccountGroup AssignedAccountGroup
		{
			// Department group of the assignee, resolved from IDAssignedAccountGroup.
			get
			{
				return _AssignedAccountGroup = (AccountGroup)GetPropertyValue("AssignedAccountGroup", _AssignedAccountGroup, IDAssignedAccountGroup);
			}
			set
			{
				_AssignedAccountGroup = (AccountGroup)SetProperty(_AssignedAccountGroup, value, ref this._Attributes.IDAssignedAccountGroup, (value != null ? value.IDAccountGroup : int.MinValue), "AssignedAccountGroup");
			}
		}

		// vazba na generickou grupu
		public GenericGroup Group
		{
			get
			{
				// Generic group link. The group object itself is saved before the request in
				// SaveAttrs.
				return _Group = (GenericGroup)GetPropertyValue("Group", _Group, IDGroup);
			}
			internal set
			{
				_Group = (GenericGroup)SetProperty(_Group, value, ref this._Attributes.IDGroup, (value != null ? value.IDGenericGroup : int.MinValue), "Group");
			}
		}

		// vazba na adresu
		public Address Address
		{
			get
			{
				return _Address = (Address)GetPropertyValue("Address", _Address, IDAddress);
			}
			internal set
			{
				_Address = (Address)SetProperty(_Address, value, ref this._Attributes.IDAddress, (value != null ? value.IDAddress : int.MinValue), "Address");
			}
		}

		/// <summary>
		/// Private lookup of the object this request is bound to directly.
		/// </summary>
		private ISObjectBase RelatedObject
		{
			get
			{
				// Only a null cache triggers the lookup, so a request without a DIRECT bind
				// searches again on every read.
				if (_RelatedObject == null)
				{
					// najitt primo vzytbnut ISObject
					UserRequestToISObject bind = ForISObjects.FindFirstBind(UserRequestToISObject.EnumBindType.DIRECT);
					if (bind != null)
					{
						// Resolves the bound object by its type and external ID through the
						// business core.
						_RelatedObject = _BusinessCore.GetISObjectByExternalID(_BusinessCore.GetISObjectType(bind.ISObject.IDISObjectType), bind.ISObject.ExternalID);
					}
				}
				return _RelatedObject;
			}
		}

		/// <summary>
		/// Linked order. Setting a non-null order also records it as a DIRECT bind.
		/// </summary>
		public Order Order
		{
			get
			{
				return _Order = (Order)GetPropertyValue("Order", _Order, IDOrder);
			}
			set
			{
				_Order = (Order)SetProperty(_Order, value, ref this._Attributes.IDOrder, (value != null ? value.IDOrder : int.MinValue), "Order");
				// AddISObjectBind returns the existing bind when one matches, so setting the same
				// order twice does not add a second bind. Setting null leaves any earlier bind in
				// place.
				if (_Order != null)
					AddISObjectBind(_Order, UserRequestToISObject.EnumBindType.DIRECT);

			}
		}
		public Currency Currency
		{
			get
			{
				return _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency);
			}
			set
			{
				_Currency = (Currency)SetProperty(_Currency, value, ref this._Attributes.IDCurrency, (value != null ? value.IDCurrency : int.MinValue), "Currency");
			}
		}



		// vazba na navazane objekty
		public UserRequestToISObjectCollection ForISObjects
		{
			// Created on first read as a collection tied to this request. The setter replaces it,
			// and SaveAttrs then saves the replacement.
			get
			{
				if (_ForISObjects == null) _ForISObjects = new UserRequestToISObjectCollectionForRequest(_BusinessCore, "RequestForISObjects", this);
				return _ForISObjects;
			}
			set
			{
				_ForISObjects = value;
			}
		}
		/// <summary>
		/// All reactions of the request, created on first access. The filtered reaction views and
		/// CloseReason are all built from it.
		/// </summary>
		public UserRequestReactionCollection Reactions
		{
			get
			{
				if (_Reactions == null) _Reactions = new UserRequestReactionCollectionForRequest(_BusinessCore, "ReactionsForRequest", this);
				return _Reactions;
			}
			set
			{
				_Reactions = value;
			}
		}
		public UserRequestReactionCollection PublicReactions
		{
			get
            {
				// Filters by reaction type NORMAL_RESPONSE; the key uses the bracketed form
				// "ReactionType:[NORMAL_RESPONSE]".
				if (_PublicReactions == null) _PublicReactions = Reactions.SelectForKeys(new JSKeys(string.Format("ReactionType:[{0}]", UserRequestReaction.EnumReactionType.NORMAL_RESPONSE))) as UserRequestReactionCollection;
				return _PublicReactions;
			}
		}
		public UserRequestReactionCollection UserReactions
		{
			get
			{
				// bool.ToString yields "True", so the key is "AnswerByAuthor:True".
				if (_UserReactions == null) _UserReactions = Reactions.SelectForKeys(new JSKeys(string.Format("AnswerByAuthor:{0}", true))) as UserRequestReactionCollection;
				return _UserReactions;
			}
		}
		public UserRequestReactionCollection InternalReactions
		{
			get
			{
				// Filters by reaction type PRIVATE_COMMENT, without brackets.
				if (_InternalReactions == null) _InternalReactions = Reactions.SelectForKeys(new JSKeys(string.Format("ReactionType:{0}", UserRequestReaction.EnumReactionType.PRIVATE_COMMENT))) as UserRequestReactionCollection;
				return _InternalReactions;
			}
		}


		public UserRequestAssignationCollection Assignations
		{
			get
			{
				if (_Assignations == null) _Assignations = new UserRequestAssignationCollectionForRequest(_BusinessCore, "AssignationsOfRequest", this);
				return _Assignations;
			}
			set
			{
				_Assignations = value;
			}
		}
		/// <summary>
		/// Newest close reason, as chosen by FindLast over Reactions.
		/// </summary>
		public UserRequestReaction CloseReason
		{
			get
			{
				// A found reason is cached and returned as is afterwards; a null result is
				// searched for again on the next read.
				if (_lastCloseReason == null) _lastCloseReason = Reactions.FindLast(UserRequestReaction.EnumReactionType.CLOSE_REASON);
				return _lastCloseReason;
			}
		}
		/// <summary>
		/// Documents with usage 2, or null when the inherited Documents collection is null.
		/// </summary>
		public DocumentCollection AdminDocuments
		{
			get
			{
				if (_AdminDocuments == null && this.Documents != null)
				{
					// Filters the inherited Documents with the key "usage:2"; UserDocuments uses
					// "usage:1" the same way.
					_AdminDocuments = this.Documents.SelectForKeys(new JSKeys("usage:2")) as DocumentCollection;
				}
				return _AdminDocuments;
			}
		}
		public Document LastAdminDocument
		{
			get
			{
				if (_LastAdminDocument != null) return _LastAdminDocument;
				_LastAdminDocument = GetLastDocument(AdminDocuments);
				return _LastAdminDocument;
			}
		}
		/// <summary>
		/// Returns the document with the latest InsertedOn, or null for a null or empty collection.
		/// </summary>
		private static Document GetLastDocument(DocumentCollection documents)
		{
			Document lastDoc = null;
			if (documents != null && documents.Count > 0)
			{
				lastDoc = documents[0];
				for (int i = 1; i < documents.Count; i++)
				{
					// The strict comparison means that of documents inserted at the same moment
					// the earlier one in the collection wins.
					if (documents[i].InsertedOn > lastDoc.InsertedOn) lastDoc = documents[i];
				}

			}
			return lastDoc;
		}
		public DocumentCollection UserDocuments
		{
			get
			{
				if (_UserDocuments == null && this.Documents != null)
				{
					_UserDocuments = this.Documents.SelectForKeys(new JSKeys("usage:1")) as DocumentCollection;
				}
				return _UserDocuments;
			}
		}
		public Document LastUserDocument
		{
			get
			{
				if (_LastUserDocument != null) return _LastUserDocument;
				_LastUserDocument = GetLastDocument(UserDocuments);
				return _LastUserDocument;
			}
		}
		#endregion

		#region Implementace metod

		/// <summary>
		/// Exposes this request's attribute set to the base class.
		/// </summary>
		protected override BaseAttributes Attributes { get { return _Attributes; } }

		/// <summary>
		/// Latest public reaction. Only the first and last items of PublicReactions are compared by
		/// CreatedOn; items in between are not checked.
		/// </summary>
		public UserRequestReaction LastPublicReaction { get
			{
				if (this.PublicReactions.Count == 0) return null;
				int last = PublicReactions.Count - 1;
				UserRequestReaction reaction = PublicReactions[0];
				// The size test looks at all Reactions, not just the public ones. When there is a
				// single reaction overall, the first public one is returned without comparison.
				if (this.Reactions.Count > 1)
				{
					UserRequestReaction lastItem = PublicReactions[last];
					if (reaction.CreatedOn < lastItem.CreatedOn) return lastItem;
					else
						return reaction;
				}
				else
					return reaction;
			} 
		}
		public UserRequestReaction LastUserReaction
		{
			get
			{
				if (this.UserReactions.Count == 0) return null;
				int last = UserReactions.Count - 1;
				UserRequestReaction reaction = UserReactions[0];
				if (this.Reactions.Count > 1)
				{
					UserRequestReaction lastItem = UserReactions[last];
					if (reaction.CreatedOn < lastItem.CreatedOn) return lastItem;
					else
						return reaction;
				}
				else
					return reaction;
			}
		}
		public UserRequestReaction LastInternalReaction
		{
			get
			{
				if (this.InternalReactions.Count == 0) return null;
				int last = InternalReactions.Count - 1;
				UserRequestReaction reaction = InternalReactions[0];
				if (this.Reactions.Count > 1)
				{
					UserRequestReaction lastItem = InternalReactions[last];
					if (reaction.CreatedOn < lastItem.CreatedOn) return lastItem;
					else
						return reaction;
				}
				else
					return reaction;
			}
		}

		/// <summary>
		/// Lazily picks the language for LangCode, or the active language when LangCode is null or
		/// empty.
		/// </summary>
		public Language Language
		{
			get
			{
				if (this._Language == null)
				{
					if (!string.IsNullOrEmpty(this.LangCode))
					{
						this._Language = this._BusinessCore.GetLanguage(this.LangCode);
					}
					else
						this._Language = this._BusinessCore.ActiveLanguage;
				}
				return this._Language;
			}
			// Setting null only clears the cache, so the next read derives the language again from
			// the unchanged LangCode.
			set
			{
				this._Language = value;
				// LangCode is stored as the language's UniqueID, and the getter resolves it back
				// through GetLanguage.
				if (value != null) this.LangCode = this._Language.UniqueID;
			}
		}
		/// <summary>
		/// Reading it creates the Reactions collection if it does not exist yet.
		/// </summary>
		public bool HasReactions
		{
			get
			{
				return this.Reactions.Count > 0;
			}
		}
		public bool HasDocuments
		{
			get
			{
				if (this.Documents != null)
					return Documents.Count > 0;
				else
					return false;
			}
		}
		/// <summary>
		/// Delegates to getIsApprovalRequired.
		/// </summary>
		public bool IsApprovalRequired
        {
			get
            {
				return getIsApprovalRequired();
            }
        }

		/// <summary>
		/// Only a contract withdrawal with the STANDARD period skips approval. Every other
		/// combination returns true, including UNDEFINED types and withdrawals with EXTENDED, OTHER
		/// or UNDEFINED periods.
		/// </summary>
		private bool getIsApprovalRequired()
        {
			if (RequestType == EnumRequestType.CONTRACT_WITHDRAWAL)
			{
				if (PeriodType == EnumPeriodType.STANDARD) return false;
			}
			return true;
		}

		/// <summary>
		/// Saves dependent objects first so their new IDs can be copied into the attributes before
		/// the request row is written. Only objects already held in fields are saved; links never
		/// read stay untouched.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// ulozeni navaznych datovych objektu
			if (this._PersonalDataHolder != null)
			{
				// After each save the dependent object's key is copied into the attributes, so the
				// base save writes the current ID.
				this._PersonalDataHolder.Save(CheckVersion);
				this._Attributes.IDPersonalDataHolder = this._PersonalDataHolder.IDPersonalDataHolder;
			}
			if (this._Address != null)
			{
				this._Address.Save(CheckVersion);
				this._Attributes.IDAddress = this._Address.IDAddress;
			}
			if (this._Group != null)
			{
				this._Group.Save(CheckVersion);
				this._Attributes.IDGroup = this._Group.IDGenericGroup;
			}
			// The base save writes the request itself.
			base.SaveAttrs(CheckVersion);
			//potrebuju abych id z property slo do atributu.
			if (this._ForISObjects != null) this._ForISObjects.SaveCollection(CheckVersion);
			// The bind and assignment collections are saved after base.SaveAttrs, so they are
			// written after the request row.
			if (this._Assignations != null) this._Assignations.SaveCollection(CheckVersion);
		}

		/// <summary>
		/// Combines the base save state with that of the dependent objects and collections. Any
		/// result other than UNCHANGED turns the total into UPDATED; otherwise the base state is
		/// kept. For example, base UNCHANGED plus a changed Address gives UPDATED.
		/// </summary>
		protected override EnumSaveState GetPropertiesState()
		{
			// Starts from the request's own state, which the later checks can only raise to
			// UPDATED.
			EnumSaveState saveState = base.GetPropertiesState();
			// namapovani navaznych datovych objektu
			saveState = (this.WriteSinglePropertyToSaveInfos(this._PersonalDataHolder, "PersonalDataHolder") == EnumSaveState.UNCHANGED ? saveState : EnumSaveState.UPDATED);
			// Each dependent object and collection is reported under its property name; the state
			// accumulates step by step.
			saveState = (this.WriteSinglePropertyToSaveInfos(this._Address, "Address") == EnumSaveState.UNCHANGED ? saveState : EnumSaveState.UPDATED);
			saveState = (this.WriteSinglePropertyToSaveInfos(this._Group, "Group") == EnumSaveState.UNCHANGED ? saveState : EnumSaveState.UPDATED);

			
			saveState = (this.WriteCollectionToSaveInfos(this._ForISObjects, "ForISObjects") == EnumSaveState.UNCHANGED ? saveState : EnumSaveState.UPDATED);

			saveState = (this.WriteCollectionToSaveInfos(this._Assignations, "Assignations") == EnumSaveState.UNCHANGED ? saveState : EnumSaveState.UPDATED);

			
			return saveState;
			
		}
		/// <summary>
		/// Returns the existing assignment of this manager and type, or adds a new one to
		/// Assignations. The new one is saved with the request in SaveAttrs.
		/// </summary>
		public UserRequestAssignation AddAssignation(Account manager, UserRequestAssignation.EnumAssignationType assignationType)
		{

			// FindBind matches on both manager and type, so one manager can hold several
			// assignment types but never two of the same type.
			UserRequestAssignation result = Assignations.FindBind(manager, assignationType);
			if (result == null)
			{
				// find bind is null - add new one
				result = new UserRequestAssignation(_BusinessCore, this, manager, true, (short)assignationType);
				this.Assignations.Add(result);
			}
			return result;
		}

		/// <summary>
		/// Same de-duplication as AddAssignation, for binds to other objects. The Order setter
		/// relies on it.
		/// </summary>
		public UserRequestToISObject AddISObjectBind(ISObjectBase isobj, UserRequestToISObject.EnumBindType bindType)
		{
			UserRequestToISObject result = ForISObjects.FindBind(isobj, bindType);
			if (result == null)
			{
				// find bind is null - add new one
				result = new UserRequestToISObject(_BusinessCore, this, isobj, true, (short)bindType);
				this.ForISObjects.Add(result);
			}
			return result;
		}

		/// <summary>
		/// Caches the base label in the static field. An empty or null label from the base is not
		/// cached and is requested again on the next call.
		/// </summary>
		protected override string GetPrimaryKeyLabelLower()
		{
			if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
			_primaryKeyLabelLower =  base.GetPrimaryKeyLabelLower();
			return _primaryKeyLabelLower;
		}

		/// <summary>
		/// Vrat atributy objektu
		/// Vsechny kontroly jiz probehly diky CheckAttributes
		/// </summary>
		/// <returns>BaseAttributes atributy - standartni rozhraní pro atributy k datovce</returns>
		public BaseAttributes GetAttributes()
		{
			CheckAttributes();
			return this.Attributes;
		}
		/// <summary>
		/// Takes over the attribute set only if it is a UserRequestAttributes, and hands the object
		/// to the base only when it carries children. Without children, only the attributes are
		/// used.
		/// </summary>
		protected override void SetObjectAttributes(ObjectAttributes objAttrs)
		{
			// Replacing _Attributes switches every property to the new values at once; other
			// cached objects and original-value fields are left as they are.
			if (objAttrs != null && objAttrs.Attributes is UserRequestAttributes) _Attributes = objAttrs.Attributes as UserRequestAttributes;

			//spotrebuju puvodni
			if (objAttrs.children != null && objAttrs.children.Count > 0)
				base.SetObjectAttributes(objAttrs);
		}
		#endregion

		#region logging

		/// <summary>
		/// Whole change log of the underlying ISObject. The ExchangeAttrs entry names
		/// EnsureLogHolder as the method that creates the collection.
		/// </summary>
		[ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
		public ObjectLogCollection AllChangeLog
		{
			get { return this.ISObject.ObjectLog; }
		}

		/// <summary>
		/// Cached view of STATECHANGE records. It stays null and is retried while
		/// ISObject.ObjectLog is null.
		/// </summary>
		ObjectLogCollection _StateChangeLog = null;
		[ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
		public ObjectLogCollection StateChangeLog
		{
			get
			{
				if (this._StateChangeLog == null)
				{
					if (this.ISObject.ObjectLog != null)
					{
						JSKeys jsKeys = new JSKeys();
						// Splitting on ';' produces a list of record types; this string holds one
						// type, so the list has one entry.
						List<string> recordType = new List<string>(); recordType.AddRange("STATECHANGE".Split(';'));
						jsKeys.Add(new JSKey("RecordType", recordType, false));
						_StateChangeLog = this.ISObject.ObjectLog.SelectForKeys(jsKeys) as ObjectLogCollection;
					}
				}
				return _StateChangeLog;
			}
		}
		/// <summary>
		/// Cached view of CONTENTCHANGE records, built like _StateChangeLog.
		/// </summary>
		ObjectLogCollection _ContentChangeLog = null;
		[ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
		public ObjectLogCollection ContentChangeLog
		{
			get
			{
				if (this._ContentChangeLog == null)
				{
					if (this.ISObject.ObjectLog != null)
					{
						JSKeys jsKeys = new JSKeys();
						List<string> recordType = new List<string>(); recordType.AddRange("CONTENTCHANGE".Split(';'));
						jsKeys.Add(new JSKey("RecordType", recordType, false));
						_ContentChangeLog = this.ISObject.ObjectLog.SelectForKeys(jsKeys) as ObjectLogCollection;
					}
				}
				return _ContentChangeLog;
			}
		}
        #endregion

		/// <summary>
		/// Records a send time through a stored procedure, then sets the matching in-memory state
		/// flag.
		/// </summary>
		public async Task SetLastSentToAsync(DateTime time, bool toUser)
		{
			string procName = "sp_write_UserRequest_LastSent";
			// The procedure receives the request ID, the target flag and the time. The
			// LastSentToUserOn and LastSentToAdminOn attributes of this instance are not updated
			// by this call.
			await this._BusinessCore.DBEngineMod.ExecuteProcedureNonQueryAsync(procName, new SqlParameter("@intIDUserRequest", this.IDUserRequest), new SqlParameter("@bitToUser", toUser), new SqlParameter("@datTime", time));
            // Runs only after the procedure completes, so a failing call leaves the flag as it
            // was. Each flag setter also calls SaveStates.
            if (toUser) this.WasSentToUser = true; else this.WasSentToAdmin = true;
        }

        /// <summary>
        /// Adds a close reason as a new CLOSE_REASON reaction: reason as title, detail as message,
        /// internal text as details.
        /// </summary>
        public void AddReason(string reason, string reasonDetail, string internalDetails)
        {
			UserRequestReaction newReaction = new UserRequestReaction(this._BusinessCore, this);
			newReaction.ReactionType = UserRequestReaction.EnumReactionType.CLOSE_REASON;
			newReaction.Title = reason;
			newReaction.Message = reasonDetail;
			newReaction.Details = internalDetails;
			// Saves the reaction at once, independently of saving the request.
			newReaction.Save();

		}

        #region autocloses setting
        /// <summary>
        /// Options checked by IsPreparedForAutoclose; every flag defaults to false.
        /// </summary>
        public class AutoCloseSetting
		{
			public bool Enabled { get; set; }
			public bool ReasonRequired { get; set; }
			public bool SolutionRequired { get; set; }
			public bool PostponedEnabled { get; set; }
			public bool PreApprovedEnabled { get; set; }
			public bool ApprovedWithProvisoEnabled { get; set; }
			public bool WaitingForCustomerInfoEnabled { get; set; }
			/// <summary>
			/// Copies all seven flags onto an existing target.
			/// </summary>
			public void CopyTo(UserRequest.AutoCloseSetting target)
            {
				target.Enabled = this.Enabled;
				target.ReasonRequired = this.ReasonRequired;
				target.SolutionRequired = this.SolutionRequired;
				target.PostponedEnabled = this.PostponedEnabled;
				target.PreApprovedEnabled = this.PreApprovedEnabled;
				target.ApprovedWithProvisoEnabled = this.ApprovedWithProvisoEnabled;
				target.WaitingForCustomerInfoEnabled = this.WaitingForCustomerInfoEnabled;
            }

			/// <summary>
			/// Produces "AutoClose.Name=Value" pairs, each followed by ';', including the last one.
			/// </summary>
			public override string ToString()
            {
				StringBuilder sb = new StringBuilder();
				sb.Append("AutoClose.Enabled=" + this.Enabled.ToString());
				sb.Append(';');
				sb.Append("AutoClose.ReasonRequired=" + this.ReasonRequired.ToString());
				sb.Append(';');
				sb.Append("AutoClose.SolutionRequired=" + this.SolutionRequired.ToString());
				sb.Append(';');
				sb.Append("AutoClose.PostponedEnabled=" + this.PostponedEnabled.ToString());
				sb.Append(';');
				sb.Append("AutoClose.PreApprovedEnabled=" + this.PreApprovedEnabled.ToString());
				sb.Append(';');
				sb.Append("AutoClose.ApprovedWithProvisoEnabled=" + this.ApprovedWithProvisoEnabled.ToString());
				sb.Append(';');
				sb.Append("AutoClose.WaitingForCustomerInfoEnabled=" + this.WaitingForCustomerInfoEnabled.ToString());
				sb.Append(';');
				return sb.ToString();
			}
		}

		/// <summary>
		/// Decides whether a request meets the auto-close conditions. A disabled setting always
		/// gives false.
		/// </summary>
		public bool IsPreparedForAutoclose(AutoCloseSetting setting)
		{
			// A null setting throws instead of returning false.
			if (setting == null) throw new ArgumentNullException("Setting is null");
			if (!setting.Enabled) return false;

			// Only PROCESSING and FINISHED qualify by default; FINISHEDANDREFUNDED and the waiting
			// states do not.
			bool stateOK = this.RequestState == UserRequest.EnumRequestState.PROCESSING
				|| this.RequestState == UserRequest.EnumRequestState.FINISHED;
			// POSTPONED qualifies only when the setting allows postponed requests.
			if (!stateOK && setting.PostponedEnabled && RequestState == EnumRequestState.POSTPONED) stateOK = true;
			if (!stateOK) {
				return false;
			}
			else if (this.ApprovalStatus == EnumApprovalStatus.UNDEFINED){
				// A request without any approval decision never qualifies.
				return false;
			}
			else if (!setting.PreApprovedEnabled && this.ApprovalStatus == EnumApprovalStatus.PREAPPROVED){
				return false;
			}
			else if (!setting.ApprovedWithProvisoEnabled && this.ApprovalStatus == EnumApprovalStatus.APPROVEDWITHPROVISO){
				return false;
			}
			else
			{
				// Waiting for reaction
				if (!setting.WaitingForCustomerInfoEnabled)
				{
					// Rejects requests still waiting for customer documents or a customer reaction
					// unless the setting allows them.
					if (this.RequestState == EnumRequestState.WAITINGFORDOCUMENTS || this.RequestState == EnumRequestState.WAITINGFORREACTION)
					{
						return false;
					}
				}

				// With ReasonRequired the request needs a close reason. For example, a PROCESSING,
				// APPROVED request with no CLOSE_REASON reaction returns false.
				if(setting.ReasonRequired)
                {
					if (this.CloseReason == null) return false;
                }

				return true;
			}
		}
		#endregion
		#region warning to superior setting

		/// <summary>
		/// Defaults: never send, a 4-hour delay, and viewing not counted as activity.
		/// </summary>
		public class WarningToSuperiorSetting
		{
			public EnumSendToSuperior Enabled { get; set; } = EnumSendToSuperior.NEVER;
			public int HoursDelay { get; set; } = 4;
			public bool ViewIsActivity { get; set; } = false;
			/// <summary>
			/// Copies the three values onto an existing target.
			/// </summary>
			public void CopyTo(UserRequest.WarningToSuperiorSetting target)
            {
				target.Enabled = this.Enabled;
				target.HoursDelay = this.HoursDelay;
				target.ViewIsActivity = this.ViewIsActivity;
            }

			public override string ToString()
            {
				StringBuilder sb = new StringBuilder();
				sb.Append("Enabled=" + this.Enabled.ToString());
				sb.Append(';');
				sb.Append("HoursDelay=" + this.HoursDelay.ToString());
				sb.Append(';');
				sb.Append("ViewIsActivity=" + this.ViewIsActivity.ToString());
				return sb.ToString();
			}
		}
		#endregion
		#region warning setting
		/// <summary>
		/// One warning level's options. SendToMainAccount and SendToShopAdmin are get-only, so
		/// CopyTo fills the target's own instances instead of sharing them.
		/// </summary>
		public class WarningSetting
        {
			/// <summary>
			/// Copies the nested settings into the target's existing objects, so the two
			/// WarningSetting instances never share nested state.
			/// </summary>
			public void CopyTo(UserRequest.WarningSetting target)
            {
				target.Enabled = this.Enabled;
				target.DaysCount = this.DaysCount;
				target.OnlyWorkingDays = this.OnlyWorkingDays;
				this.SendToMainAccount.CopyTo(target.SendToMainAccount);
				this.SendToShopAdmin.CopyTo(target.SendToShopAdmin);
            }

			public override string ToString()
            {
				StringBuilder sb = new StringBuilder();
				sb.Append("Enabled=" + this.Enabled.ToString());
				sb.Append(';');
				sb.Append("DaysCount=" + this.DaysCount.ToString());
				sb.Append(';');
				sb.Append("OnlyWorkingDays=" + this.OnlyWorkingDays.ToString());
				sb.Append(';');
				sb.Append("SendToMainAccount=(" + this.SendToMainAccount.ToString() + ")");
				sb.Append(';');
				sb.Append("SendToShopAdmin=(" + this.SendToShopAdmin.ToString() + ")");
				return sb.ToString();
			}


			/// <summary>
			/// Defaults: enabled, 3 days, working days only.
			/// </summary>
			public bool Enabled = true;
			public int DaysCount = 3;
			public bool OnlyWorkingDays = true;
			/// <summary>
			/// Each instance gets its own nested setting objects at creation.
			/// </summary>
			public WarningToSuperiorSetting SendToMainAccount { get; } = new WarningToSuperiorSetting();
			public WarningToSuperiorSetting SendToShopAdmin { get; } = new WarningToSuperiorSetting();
		}
		#endregion

		#region terms setting
		/// <summary>
		/// Options for one term. BusinessLogicSetting holds one each for the final term, term 1 and
		/// term 2.
		/// </summary>
		public class TermSetting
        {
			public Boolean AutoSetEnabled { get; set; }
			public int AutoSetDays { get; set; }
			public Boolean WorkingDays { get; set; }
			public EnumTermPeriodSince PeriodStartSince { get; set; }
			public EnumPersonLevel ChangeAllowedBy { get; set; }

			public void CopyTo(UserRequest.TermSetting target)
            {
				target.AutoSetEnabled = this.AutoSetEnabled;
				target.AutoSetDays = this.AutoSetDays;
				target.WorkingDays = this.WorkingDays;
				target.PeriodStartSince = this.PeriodStartSince;
				target.ChangeAllowedBy = this.ChangeAllowedBy;
            }

			public override string ToString()
            {
				StringBuilder sb = new StringBuilder();
				sb.Append("AutoSetEnabled=" + this.AutoSetEnabled.ToString());
				sb.Append(';');
				sb.Append("AutoSetDays=" + this.AutoSetDays.ToString());
				sb.Append(';');
				sb.Append("WorkingDays=" + this.WorkingDays.ToString());
				sb.Append(';');
				sb.Append("PeriodStartSince=" + this.PeriodStartSince.ToString());
				sb.Append(';');
				sb.Append("ChangeAllowedBy=" + this.ChangeAllowedBy.ToString());
				return sb.ToString();
			}
		}
		#endregion
		#region business logic setting
		/// <summary>
		/// Request-handling configuration: term rules, permission levels, postponement limits,
		/// closing behaviour, auto-close and warnings.
		/// </summary>
		public class BusinessLogicSetting
        {
			public Nullable<EnumRequestType> ForRequestType { get; set; }
			public Boolean Enabled { get; set; }
			public TermSetting FinalTermSetting { get; set; } = new TermSetting();
			public TermSetting Term1Setting { get; set; } = new TermSetting();
			public TermSetting Term2Setting { get; set; } = new TermSetting();
			public EnumWorkingDaysByCountry WorkingDaysByCountry { get; set; } = EnumWorkingDaysByCountry.BYCUSTOMERCOUNTRYWITHOFFICE;
			public string OurCountry { get; set; } 
			public EnumPersonLevel CloseAllowedBy { get; set; } = EnumPersonLevel.ASSIGNEDACCOUNT;
			public Boolean CanBeAssignedForReadOnly { get; set; } = true;
			public EnumPersonLevel MainAccountChangeAllowedBy { get; set; } = EnumPersonLevel.MAINACCOUNT;
			public EnumPersonLevel ApprovalStatusSetAllowedBy { get; set; } = EnumPersonLevel.ASSIGNEDACCOUNT;
			public EnumPersonLevel ApprovalStatusChangeAllowedBy { get; set; } = EnumPersonLevel.ASSIGNEDACCOUNT;
			public EnumPersonLevel SolutionMethodSetAllowedBy { get; set; } = EnumPersonLevel.ASSIGNEDACCOUNT;
			public EnumPersonLevel SolutionMethodChangeAllowedBy { get; set; } = EnumPersonLevel.ASSIGNEDACCOUNT;
			public EnumPersonLevel ReopenAllowedBy { get; set; } = EnumPersonLevel.ASSIGNEDACCOUNT;
			public EnumDocumentRemoving DocumentRemoving { get; set; } = EnumDocumentRemoving.NEVER;
			public bool CloseWhenFinished { get; set; }
			public bool CloseWhenFinishedAndRefunded { get; set; }
			public bool SetMainAccountWhenClosing { get; set; } = false;
			public Boolean PostponeEnabled { get; set; } = true;
			public int MaxPostponeDays { get; set; } = 3;
			public bool PostponeWorkingDays { get; set; } = true;
			public Boolean PostponeThruFinalTermAllowed { get; set; } = false;
			public int PostponeFinalTermMinusDays { get; set; } = 3;
			public Boolean SendProcessingOnlyOnce { get; set; } = true;
			/// <summary>
			/// Fields rather than properties, created with the instance so CopyTo can copy into
			/// them.
			/// </summary>
			public AutoCloseSetting AutoClose = new AutoCloseSetting();
			public WarningSettings Warnings = new WarningSettings();

			/// <summary>
			/// Copies values onto an existing target. Nested settings are copied into the target's
			/// own instances, which the initializers create.
			/// </summary>
			public void CopyTo(UserRequest.BusinessLogicSetting target)
            {
				target.Enabled = this.Enabled;

				// Term settings are copied value by value, not shared.
				this.FinalTermSetting.CopyTo(target.FinalTermSetting);
				this.Term1Setting.CopyTo(target.Term1Setting);
				this.Term2Setting.CopyTo(target.Term2Setting);

				target.WorkingDaysByCountry = this.WorkingDaysByCountry;
				target.OurCountry = this.OurCountry;
				target.CanBeAssignedForReadOnly = this.CanBeAssignedForReadOnly;

				target.MainAccountChangeAllowedBy = this.MainAccountChangeAllowedBy;
				target.CloseAllowedBy = this.CloseAllowedBy;
				target.ReopenAllowedBy = this.ReopenAllowedBy;
				target.ApprovalStatusSetAllowedBy = this.ApprovalStatusSetAllowedBy;
				target.ApprovalStatusChangeAllowedBy = this.ApprovalStatusChangeAllowedBy;
				target.SolutionMethodSetAllowedBy = this.SolutionMethodSetAllowedBy;
				target.SolutionMethodChangeAllowedBy = this.SolutionMethodChangeAllowedBy;
				target.DocumentRemoving = this.DocumentRemoving;
				target.PostponeEnabled = this.PostponeEnabled;
				target.MaxPostponeDays = this.MaxPostponeDays;
				target.PostponeThruFinalTermAllowed = this.PostponeThruFinalTermAllowed;
				target.PostponeFinalTermMinusDays = this.PostponeFinalTermMinusDays;
				target.PostponeWorkingDays = this.PostponeWorkingDays;

				target.CloseWhenFinished = this.CloseWhenFinished;
				target.CloseWhenFinishedAndRefunded = this.CloseWhenFinishedAndRefunded;
				target.SetMainAccountWhenClosing = this.SetMainAccountWhenClosing;
				target.SendProcessingOnlyOnce = this.SendProcessingOnlyOnce;
				this.AutoClose.CopyTo(target.AutoClose);
				// WarningSettings.CopyTo clears the target and fills it with fresh copies.
				this.Warnings.CopyTo(target.Warnings);
			}

			/// <summary>
			/// Builds a ';'-separated dump; nested settings appear inside [ ] and warnings inside {
			/// }.
			/// </summary>
			public override string ToString()
            {
				StringBuilder sb = new StringBuilder();
				sb.Append("Enabled=" + this.Enabled.ToString());
				sb.Append(';');
				sb.Append("FinalTermSetting=[" + this.FinalTermSetting.ToString() + "]");
				sb.Append(';');
				sb.Append("Term1Setting=[" + this.Term1Setting.ToString() + "]");
				sb.Append(';');
				sb.Append("Term2Setting=[" + this.Term2Setting.ToString() + "]");
				sb.Append(';');
				sb.Append("WorkingDaysByCountry=" + this.WorkingDaysByCountry.ToString());
				sb.Append(';');
				sb.Append("OurCountry=" + this.OurCountry);
				sb.Append(';');
				sb.Append("CanBeAssignedForReadOnly=" + this.CanBeAssignedForReadOnly.ToString());
				sb.Append(';');
				sb.Append("MainAccountChangeAllowedBy=" + this.MainAccountChangeAllowedBy.ToString());
				sb.Append(';');
				sb.Append("CloseAllowedBy=" + this.CloseAllowedBy.ToString());
				sb.Append(';');
				sb.Append("ApprovalStatusSetAllowedBy=" + this.ApprovalStatusSetAllowedBy.ToString());
				sb.Append(';');
				sb.Append("ApprovalStatusChangeAllowedBy=" + this.ApprovalStatusChangeAllowedBy.ToString());
				sb.Append(';');
				
				sb.Append("SolutionMethodSetAllowedBy=" + this.SolutionMethodSetAllowedBy.ToString());
				sb.Append(';');
				sb.Append("SolutionMethodChangeAllowedBy=" + this.SolutionMethodChangeAllowedBy.ToString());
				sb.Append(';');
				sb.Append("ReopenAllowedBy=" + this.ReopenAllowedBy.ToString());
				sb.Append(';');
				sb.Append("DocumentRemoving=" + this.DocumentRemoving.ToString());
				sb.Append(';');
				sb.Append("PostponeEnabled=" + this.PostponeEnabled.ToString());
				sb.Append(';');
				sb.Append("MaxPostponeDays=" + this.MaxPostponeDays.ToString());
				sb.Append(';');
				sb.Append("PostponeThruFinalTermAllowed=" + this.PostponeThruFinalTermAllowed.ToString());
				sb.Append(';');
				sb.Append("PostponeFinalTermMinusDays=" + this.PostponeFinalTermMinusDays.ToString());
				sb.Append(';');
				sb.Append("PostponeWorkingDays=" + this.PostponeWorkingDays.ToString());
				sb.Append(';');
				sb.Append("CloseWhenFinished=" + this.CloseWhenFinished.ToString());
				sb.Append(';');
				sb.Append("CloseWhenFinishedAndRefunded=" + this.CloseWhenFinishedAndRefunded.ToString());
				sb.Append(';');
				sb.Append("SetMainAccountWhenClosing=" + this.SetMainAccountWhenClosing.ToString());
				sb.Append(';');
				sb.Append("SendProcessingOnlyOnce=" + this.SendProcessingOnlyOnce.ToString());
				sb.Append(';');
				sb.Append("AutoClose=[" + this.AutoClose.ToString() + "]");
				sb.Append(';');
				sb.Append("Warnings={" + this.Warnings.ToString() + "}");
				return sb.ToString();
			}
		}
		#endregion

		#region warnings
		/// <summary>
		/// Warning options keyed by level. Each instance starts with one default entry per
		/// EnumWarningLevel member, seven in all.
		/// </summary>
		public class WarningSettings: Dictionary<EnumWarningLevel, WarningSetting>
        {
			/// <summary>
			/// Enum.GetValues lists every member, so the indexer finds an entry for every level
			/// without a missing-key check.
			/// </summary>
			public WarningSettings()
            {
				foreach (EnumWarningLevel item in Enum.GetValues(typeof(EnumWarningLevel)))
				{
					this.Add(item, new WarningSetting());
				}
			}
			/// <summary>
			/// Deep copy: the target is cleared, then receives a new WarningSetting copied from
			/// each of this instance's entries.
			/// </summary>
			public void CopyTo(UserRequest.WarningSettings target)
            {
				target.Clear();
				foreach (EnumWarningLevel item in this.Keys)
				{
					WarningSetting ws = new WarningSetting();
					this[item].CopyTo(ws);
					target.Add(item, ws);
                }
            }

			/// <summary>
			/// Produces entries like "LEVEL:[...]" joined by ';'.
			/// </summary>
			public override string ToString()
            {
				StringBuilder sb = new StringBuilder();
				foreach (EnumWarningLevel item in this.Keys)
				{
					if (sb.Length > 0) sb.Append(';');
					sb.Append(item.ToString() + ":[" + this[item].ToString() + "]");
				}
				return sb.ToString();
			}
		}
		#endregion

		#region Enums

		/// <summary>
		/// When warnings go to a superior; used by WarningToSuperiorSetting.Enabled.
		/// </summary>
		public enum EnumSendToSuperior
        {
			ALWAYS,
			NOACTIVITY,
			NEVER
		}

		public enum EnumDocumentRemoving
		{
			ALWAYS,
			UNTILSENT,
			NEVER
		}

		public enum EnumWarningLevel
		{
			DEADLINE_TODAY = 1,
			DEADLINE_APPROACHING = 2,
			DEADLINE_NEAR = 3,
			TERM2 = 4,
			TERM1 = 5,
			NOACTIVITY = 6,
			USERNOTRESPONDING = 7,
		}

		/// <summary>
		/// Who may perform an action; the BusinessLogicSetting permissions use it.
		/// </summary>
		public enum EnumPersonLevel
		{
			// Tabule dane v MS SQL sloupci LevelType tabulky BS_UserRequestWarningToSuperiorSetting
			ALL = 0,
			/// <summary>
			/// Members use 0, 1, 2 and 4.
			/// </summary>
			ASSIGNEDACCOUNT = 1,
			MAINACCOUNT = 2,
			SHOPADMIN = 4,
		}


		public enum EnumTermPeriodSince
		{
			// Tabule dane v MS SQL sloupci PeriodStartSince tabulky BS_UserRequestTermSetting
			STARTOFDAY = 0,
			NOW = 1, 
			ENDOFDAY = 2
		}

		public enum EnumWorkingDaysByCountry
        {
			// Hodnoty v MS SQL sloupci WorkingDaysByCountry v tabulce BS_UserRequestBusinessLogicSetting
			ALWAYSBYCUSTOMERCOUNTRY = 0, // pri pozadavku z CR delat zakaznikovi v Indii jsou pracovni dny cesom
			BYCUSTOMERCOUNTRYWITHOFFICE = 1, // pri pozadavku z CR delat zakaznikovi v Indii a mit pobocku v Indii, jsou dne v zakaznikove zemi
			ALWAYSBYOURCOUNTRY = 2  // pri pozadavku z CR delat zakaznikovi v Indii, jsou pracovni dny cesky
		}


		/// <summary>
		/// Stored as short in the approval attribute. UNDEFINED selects the first-time log branch
		/// and blocks auto-close.
		/// </summary>
		public enum EnumApprovalStatus
		{
			/// <summary>
			///  Neurceno 
			/// </summary>
			UNDEFINED,
			/// <summary>
			/// Předběžně schváleno
			/// </summary>
			PREAPPROVED, 
			/// <summary>
			/// Schváleno
			/// </summary>
			APPROVED, 
			/// <summary>
			/// Schváleno s podmínkou
			/// </summary>
			APPROVEDWITHPROVISO, 
			/// <summary>
			/// Zamítnuto
			/// </summary>
			DECLINED
		}
		/// <summary>
		/// Term-fulfilment levels. LogInTermStatusChange logs the warning levels, CLOSETODEADLINE
		/// and both overdue levels, but neither UNDEFINED nor INTERM.
		/// </summary>
		public enum EnumIntermStatus
		{
			UNDEFINED=0,
			INTERM =1,
			OUTOFTERM1 = 2,
			OUTOFTERM2 = 3,
			CLOSETODEADLINE=10,
			OVERDUE1 = 101,
			OVERDUE2 = 102
		}

		/// <summary>
		/// Period types; getIsApprovalRequired checks STANDARD.
		/// </summary>
		public enum EnumPeriodType
		{
			// (UNDEFINED=0, STANDARD=1, EXTENDED=2, OTHER=3)
			UNDEFINED = 0, 
			/// <summary>
			///  14 - Standard
			/// </summary>
			STANDARD = 1,
			/// <summary>
			/// 90 - prodlouzene
			/// </summary>
			EXTENDED = 2,
			/// <summary>
			/// Jina - jina
			/// </summary>
			OTHER = 3
		}


		/// <summary>
		/// Request types; CONTRACT_WITHDRAWAL with the STANDARD period is the one case without
		/// approval.
		/// </summary>
		public enum EnumRequestType
		{
			//  UNDEFINED=0, CONTRACT_WITHDRAWAL=1, COMPLAINT=2, CUSTOM1 = 101, CUSTOM2 = 102, CUSTOM3 = 103
			/// <summary>
			/// Neuvedeno
			/// </summary>
			UNDEFINED=0, 
			/// <summary>
			/// Odstoupení od smlouvy
			/// </summary>
			CONTRACT_WITHDRAWAL =1, 
			/// <summary>
			/// Reklamace
			/// </summary>
			COMPLAINT=2, 
			CUSTOM1 = 101, CUSTOM2 = 102, CUSTOM3 = 103
		}

		/// <summary>
		/// Request states. PROCESSING, FINISHED and, optionally, POSTPONED qualify for auto-close,
		/// and POSTPONED changes the state-change log text.
		/// </summary>
		public enum EnumRequestState
		{
			//INSERTED=0, PROCESSING=1, WAITINGFORREACTION=2, WAITINGFORDOCUMENTS=3, POSTPONED=4, WAITINGFORGOODS = 10, FINISHED=100, FINISHEDANDREFUNDED=101
			/// <summary>
			/// Vytvoreno
			/// </summary>
			INSERTED=0, 
			/// <summary>
			/// Zpracovava se
			/// </summary>
			PROCESSING=1, 
			/// <summary>
			/// Ceka se na reakci zakaznika
			/// </summary>
			WAITINGFORREACTION=2, 
			/// <summary>
			/// Ceka se na doplneni dokladu od zakaznika
			/// </summary>
			WAITINGFORDOCUMENTS=3,
			/// <summary>
			/// Odloženo
			/// </summary>
			POSTPONED=4,
			/// <summary>
			/// Ceka se na doplneni dodavatele
			/// </summary>
			WAITINGFORGOODS = 10, 
			/// <summary>
			/// Hotovo
			/// </summary>
			FINISHED=100,
			/// <summary>
			/// Hotovo a refundace provedena
			/// </summary>
			FINISHEDANDREFUNDED=101
		}

		/// <summary>
		/// Solution methods; UNDEFINED as the original selects the "SolutionMethodSet" log
		/// template.
		/// </summary>
		public enum EnumSolutionMethod
		{
			// UNDEFINED=0, REFUNDATION = 1, REPLACEMENT=2, REPAIR=4
			UNDEFINED=0,
			/// <summary>
			///  Vraceni
			/// </summary>
			REFUNDATION = 1,
			/// <summary>
			///  Vymena
			/// </summary>
			REPLACEMENT=2,
			/// <summary>
			/// Opravu
			/// </summary>
			REPAIR=4
		}

		/// <summary>
		/// Priority levels, stored as short in the attributes.
		/// </summary>
		public enum EnumRequestPriority
		{
			LOW=-2,
			LOWER=-1,
			NORMAL=0,
			HIGHER=1,
			HIGH=2
		}

		/// <summary>
		/// Kinds of change reported by the last-change properties. NONE means nothing newer than
		/// CreatedOn was found.
		/// </summary>
		public enum EnumRequestChange
		{
			NONE,
			ASSIGNED,
			ASSIGNEDMAIN,
			ADDDOCUMENT,
			USERADDDOCUMENT,
			STATE,
			APPROVALSTATUS,
			SOLUTIONMETHOD,
			INTERNALCOMMENT,
			PUBLICREACTION,
			USERREACTION,
			CLOSEREASON,
			CLOSED
		}
		#endregion
		#region Last changes
		/// <summary>
		/// Date of the newest staff-side change, or DateTime.MinValue when nothing is newer than
		/// creation.
		/// </summary>
		public DateTime LastAdminChangeOn
        {
			get
            {
				EnumRequestChange lastChange = EnumRequestChange.NONE;
				DateTime changeDate;
				// Staff changes only: user documents, user reactions and assignments are left out.
				lastChange = getLastChange(true, false, out changeDate);
				if (lastChange != EnumRequestChange.NONE) return changeDate;
				return DateTime.MinValue;
			}
        }

		/// <summary>
		/// Kind of the newest staff-side change; NONE when nothing is newer than creation.
		/// </summary>
		public EnumRequestChange LastAdminChange
        {
			get
            {
				EnumRequestChange lastChange = EnumRequestChange.NONE;
				DateTime changeDate;
				lastChange = getLastChange(true, false, out changeDate);
				return lastChange;
            }
        }

		/// <summary>
		/// Kind of the newest user document or user reaction.
		/// </summary>
		public EnumRequestChange LastUserChange
		{
			get
			{
				DateTime changeDate;
				EnumRequestChange lastChange = getLastUserChange(out changeDate);
				return lastChange;
			}
		}


		/// <summary>
		/// Date of the newest user change, or DateTime.MinValue when there is none.
		/// </summary>
		public DateTime LastUserChangeOn
		{
			get
			{
				DateTime changeDate = this.CreatedOn;
				EnumRequestChange lastChange = getLastUserChange(out changeDate);
				if (lastChange != EnumRequestChange.NONE) return changeDate;
				return DateTime.MinValue;
			}
		}



		/// <summary>
		/// Like LastAdminChangeOn, but assignment dates also count as changes.
		/// </summary>
		public DateTime LastAdminChangeOrAssignOn
        {
			get
			{
				EnumRequestChange lastChange = EnumRequestChange.NONE;
				DateTime changeDate;
				lastChange = getLastChange(true, true, out changeDate);
				if (lastChange != EnumRequestChange.NONE) return changeDate;
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Kind of change for LastAdminChangeOrAssignOn; ASSIGNED or ASSIGNEDMAIN can win.
		/// </summary>
		public EnumRequestChange LastAdminChangeOrAssign
        {
			get
			{
				EnumRequestChange lastChange = EnumRequestChange.NONE;
				DateTime changeDate;
				lastChange = getLastChange(true, true, out changeDate);
				return lastChange;
			}
		}
		/// <summary>
		/// Newest change of any side, without assignments.
		/// </summary>
		public EnumRequestChange LastChange
		{
			get
			{
				EnumRequestChange lastChange = EnumRequestChange.NONE;
				DateTime changeDate;
				lastChange = getLastChange(false, false, out changeDate);
				return lastChange;
			}
		}
		public DateTime LastChangeOn
		{
			get
			{
				EnumRequestChange lastChange = EnumRequestChange.NONE;
				DateTime changeDate;
				lastChange = getLastChange(false, false, out changeDate);
				if (lastChange != EnumRequestChange.NONE) return changeDate;
				return DateTime.MinValue;
			}
		}
		/// <summary>
		/// Flag kept in the USERREQUESTS state group under "ProcessingStateChange.WasSent". The
		/// setter persists it at once through SaveStates, and the getter defaults to false.
		/// </summary>
		public bool WasProcessingSent
		{
			set
			{
				// State keys are plain strings; the getter must use exactly the same key to read
				// the value back.
				this.SetState(EnumObjectStateGroup.USERREQUESTS, "ProcessingStateChange.WasSent", value);
				this.SaveStates();
			}
			get { return this.GetState<bool>(EnumObjectStateGroup.USERREQUESTS, "ProcessingStateChange.WasSent", false); }

		}

		/// <summary>
		/// Starts at CreatedOn and steps through the change sources in a fixed order, keeping the
		/// newest. It returns NONE, with CreatedOn as the date, when nothing is later. Each step
		/// uses a strict comparison except the close reason.
		/// </summary>
		private EnumRequestChange getLastChange(bool onlyAdmin, bool withAssignations, out DateTime changeDate)
		{
			EnumRequestChange lastChange = EnumRequestChange.NONE;
			// CreatedOn is the baseline, so changes stamped at or before creation are ignored.
			DateTime modifiedOn = this.CreatedOn;

			// The attribute timestamps go first: state, approval, then solution method.
			if (this.StateChangedOn > modifiedOn)
			{
				modifiedOn = this.StateChangedOn;
				lastChange = EnumRequestChange.STATE;
			}
			if (this.ApprovalStatusChangedOn > modifiedOn)
			{
				modifiedOn = this.ApprovalStatusChangedOn;
				lastChange = EnumRequestChange.APPROVALSTATUS;
			}
			if (this.SolutionMethodChangedOn > modifiedOn)
			{
				modifiedOn = this.SolutionMethodChangedOn;
				lastChange = EnumRequestChange.SOLUTIONMETHOD;
			}
			
			if (this.LastInternalReaction != null && this.LastInternalReaction.CreatedOn > modifiedOn)
			{
				modifiedOn = this.LastInternalReaction.CreatedOn;
				lastChange = EnumRequestChange.INTERNALCOMMENT;
			}

			// A public reaction counts only when AnswerByAuthor is true.
			if (this.LastPublicReaction != null && this.LastPublicReaction.AnswerByAuthor && this.LastPublicReaction.CreatedOn > modifiedOn)
			{
				modifiedOn = this.LastPublicReaction.CreatedOn;
				lastChange = EnumRequestChange.PUBLICREACTION;
			}

			// The close reason wins on an equal timestamp. With a state change at 10:00 and a
			// close reason at 10:00 the result is CLOSEREASON; with a strict comparison it would
			// stay STATE.
			if (this.CloseReason != null && this.CloseReason.CreatedOn >= modifiedOn)
			{
				modifiedOn = this.CloseReason.CreatedOn;
				lastChange = EnumRequestChange.CLOSEREASON;
			}

			if (this.IsClosed && this.ClosedOn > modifiedOn)
			{
				modifiedOn = this.ClosedOn;
				lastChange = EnumRequestChange.CLOSED;
			}

			if (this.LastAdminDocument != null && this.LastAdminDocument.InsertedOn > modifiedOn)
			{
				modifiedOn = this.LastAdminDocument.InsertedOn;
				lastChange = EnumRequestChange.ADDDOCUMENT;
			}

			// User-side sources are skipped when only staff changes are wanted.
			if (!onlyAdmin)
			{
				if (this.LastUserDocument != null && this.LastUserDocument.InsertedOn > modifiedOn)
				{
					modifiedOn = this.LastUserDocument.InsertedOn;
					lastChange = EnumRequestChange.USERADDDOCUMENT;
				}

				if (this.LastUserReaction != null && this.LastUserReaction.CreatedOn > modifiedOn)
				{
					modifiedOn = this.LastUserReaction.CreatedOn;
					lastChange = EnumRequestChange.USERREACTION;
				}
			}

			// Assignment dates are checked last, so with equal timestamps an earlier-checked
			// change keeps priority.
			if (withAssignations)
			{
				if (this.AssignedToAccountOn > modifiedOn)
				{
					modifiedOn = this.AssignedToAccountOn;
					lastChange = EnumRequestChange.ASSIGNED;
				}
				if (this.MainAccountAssignedOn > modifiedOn)
				{
					modifiedOn = this.MainAccountAssignedOn;
					lastChange = EnumRequestChange.ASSIGNEDMAIN;
				}
			}
			// The out date is the baseline CreatedOn when lastChange is NONE; the public
			// properties turn that case into DateTime.MinValue.
			changeDate = modifiedOn;
			return lastChange;
		}

		/// <summary>
		/// Same scan as getLastChange, limited to the user's documents and reactions, both with
		/// strict comparisons.
		/// </summary>
		private EnumRequestChange getLastUserChange(out DateTime changeDate)
		{
			EnumRequestChange lastChange = EnumRequestChange.NONE;
			DateTime modifiedOn = this.CreatedOn;

			if (this.LastUserDocument != null && this.LastUserDocument.InsertedOn > modifiedOn)
			{
				modifiedOn = this.LastUserDocument.InsertedOn;
				lastChange = EnumRequestChange.USERADDDOCUMENT;
			}

			if (this.LastUserReaction != null && this.LastUserReaction.CreatedOn > modifiedOn)
			{
				modifiedOn = this.LastUserReaction.CreatedOn;
				lastChange = EnumRequestChange.USERREACTION;
			}

	


			changeDate = modifiedOn;
			return lastChange;
		}


		/// <summary>
		/// State flag under the key "WasReadByAdmin", saved at once when set, false by default.
		/// </summary>
		public bool WasReadByAdmin
		{
			set
			{
				this.SetState(EnumObjectStateGroup.USERREQUESTS, "WasReadByAdmin", value);
				this.SaveStates();
			}
			get { bool res = this.GetState<bool>(EnumObjectStateGroup.USERREQUESTS, "WasReadByAdmin", false); return res; }
		}

		/// <summary>
		/// Read timestamps are stored per role as state values and default to DateTime.MinValue.
		/// </summary>
		public DateTime LastReadByAssignedAccount
		{
			set
			{
				this.SetState(EnumObjectStateGroup.USERREQUESTS, "LastReadByAssignedAccount", value);
				this.SaveStates();
			}
			get { return this.GetState<DateTime>(EnumObjectStateGroup.USERREQUESTS, "LastReadByAssignedAccount", DateTime.MinValue); }
		}

		public DateTime LastReadByMainAccount
		{
			set
			{
				this.SetState(EnumObjectStateGroup.USERREQUESTS, "LastReadByMainAccount", value);
				this.SaveStates();
			}
			get { return this.GetState<DateTime>(EnumObjectStateGroup.USERREQUESTS, "LastReadByMainAccount", DateTime.MinValue); }
		}

		/// <summary>
		/// Set by SetLastSentToAsync when the send goes to the admin side; the setter saves states
		/// immediately.
		/// </summary>
		public bool WasSentToAdmin
		{
			set
			{
				this.SetState(EnumObjectStateGroup.USERREQUESTS, "WasSentToAdmin", value);
				this.SaveStates();
			}
			get { bool res = this.GetState<bool>(EnumObjectStateGroup.USERREQUESTS, "WasSentToAdmin", false); return res; }
		}
		public bool WasSentToUser
		{
			set
			{
				this.SetState(EnumObjectStateGroup.USERREQUESTS, "WasSentToUser", value);
				this.SaveStates();
			}
			get { bool res = this.GetState<bool>(EnumObjectStateGroup.USERREQUESTS, "WasSentToUser", false); return res; }
		}


		/// <summary>
		/// Last attempts to send warnings are kept as state values and default to DateTime.MinValue
		/// when never set.
		/// </summary>
		public DateTime LastAttemptToSendAdminWarning
		{
			set
			{
				this.SetState(EnumObjectStateGroup.USERREQUESTS, "AdminWarning.LastAttempt", value);
				this.SaveStates();
			}
			get
			{
				DateTime res = this.GetState<DateTime>(EnumObjectStateGroup.USERREQUESTS, "AdminWarning.LastAttempt", DateTime.MinValue);

				return res;
			}
		}

		public DateTime LastAttemptToSendUserWarning
		{
			set
			{
				this.SetState(EnumObjectStateGroup.USERREQUESTS, "UserWarning.LastAttempt", value);
				this.SaveStates();
			}
			get
			{
				DateTime res = this.GetState<DateTime>(EnumObjectStateGroup.USERREQUESTS, "UserWarning.LastAttempt", DateTime.MinValue); ;

				return res;
			}
		}

		/// <summary>
		/// Last attempt to send a state-change notice, stored under "StateChange.LastAttempt".
		/// </summary>
		public DateTime LastAttemptToSendStateChange
		{
			set
			{
				this.SetState(EnumObjectStateGroup.USERREQUESTS, "StateChange.LastAttempt", value);
				this.SaveStates();
			}
			get
			{
				DateTime res = this.GetState<DateTime>(EnumObjectStateGroup.USERREQUESTS, "StateChange.LastAttempt", DateTime.MinValue); ;

				return res;
			}

		}


		#endregion
	}
}
