using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
  [Serializable]
  public class UserRequestAssignationAttributes : BaseAttributes
  {
    //primary key
    public Int64 IDRow = INT_NULL_KEY;

    public Int64 IDUserRequest = INT_NULL_KEY;
    public Int32 IDManagerAccount = INT_NULL_KEY;

    public short AssignationType = 0;
    public DateTime AssignedOn = DBEngine.DATETIME_NULL_VALUE;
    public bool Inform = false;

    /// <summary>
    /// nastavenie len pre internalne potreby
    /// </summary>
    public override Boolean IsLongPrimaryKey
    {
      get { return true; }
    }

    public override void SetPrimaryKey(Int64 Value)
    {
      IDRow = Value;
    }

    public override Int64 GetLongPrimaryKey()
    {
      return IDRow;
    }
  }

  /// <summary>
  /// A manager assigned to a user request in one role; at most one record per manager, request and
  /// assignation type is looked up.
  /// </summary>
  public class UserRequestAssignation : BaseBusinessObject
  {
    public enum EnumAssignationType
    {
      MAIN_MANAGER = 0,
      /// <summary>
      /// The manager who handles or handled the request.
      /// </summary>
      CURRENT_MANAGER = 1, //manzal, ktotry riesi alebo riesil poziadavku
      INTERESTED_IN = 2,
      /// <summary>
      /// The manager was assigned to handle the request; the gap in numbering is kept because
      /// values are stored as numbers.
      /// </summary>
      WAS_ASSIGNED = 10 //bol priradeni na ridenie poziadavky
    }




    /// <summary>
    /// atributy
    /// </summary>
    public short AssignationType
    {
      get
      {
        CheckAttributes("AssignationType");
        return _Attributes.AssignationType;
      }
      set
      {
        _Attributes.AssignationType = SetAttrribute(ref _Attributes.AssignationType, value, "AssignationType");
      }
    }


    /// <summary>
    /// atributy
    /// </summary>
    public Boolean Inform
    {
      get
      {
        CheckAttributes("Inform");
        return _Attributes.Inform;
      }
      set
      {
        _Attributes.Inform = SetAttrribute(ref _Attributes.Inform, value, "Inform");
      }
    }




    /// <summary>
    /// atributy
    /// </summary>
    public Int64 IDUserRequest
    {
      get
      {
        CheckAttributes("IDUserRequest");
        return _Attributes.IDUserRequest;
      }
    }

    public int IDManagerAccount
    { 
      get
      {
        CheckAttributes("IDManagerAccount");
        return _Attributes.IDManagerAccount;
      }
    }



    /// <summary>
    /// atributy
    /// </summary>
    public DateTime AssignedOn
    {
      get
      {
        CheckAttributes("AssignedOn");
        return _Attributes.AssignedOn;
      }
      set
      {
        _Attributes.AssignedOn = SetAttrribute(ref _Attributes.AssignedOn, value, "AssignedOn");
      }
    }




    /// <summary>
    /// reference na nadradeny objekt
    /// </summary>
    private UserRequest _UserRequest = null;

    /// <summary>
    /// reference na referenciu
    /// </summary>
    public UserRequest UserRequest
    {
      get
      {
        //pokus z objekt o nacitanie referencie, obidenie pretazenu z BaseBusinessObject
        return (UserRequest) (_UserRequest = (UserRequest) GetPropertyValue("UserRequest", _UserRequest, IDUserRequest));
      }
      internal set
      {
        _UserRequest = (UserRequest) SetProperty(_UserRequest, value, ref _Attributes.IDUserRequest,
          value != null ? value.IDUserRequest : INT_NULL_KEY);
      }
    }

    /// <summary>
    /// reference na nadradeny objekt
    /// </summary>
    private Account _ManagerAccount = null;

    /// <summary>
    /// reference na referenciu
    /// </summary>
    public Account ManagerAccount
    {
      get
      {
        //pokus z objekt o nacitanie referencie, obidenie pretazenu z BaseBusinessObject
        return  (Account) (_ManagerAccount =  (Account) GetPropertyValue(
          "ManagerAccount", _ManagerAccount, IDManagerAccount));
      }
      internal set
      {
        _ManagerAccount = (Account) SetProperty(_ManagerAccount, value, ref _Attributes.IDManagerAccount,
          value != null ? value.IDAccount : INT_NULL_KEY, "ManagerAccount");
      }
    }


    /// <summary>
    /// referencia na atributy
    /// </summary>
    private UserRequestAssignationAttributes _Attributes = new UserRequestAssignationAttributes();

    /**
    * konstruktory
    */
    public UserRequestAssignation(BusinessCore inBusinessCore, Int64 PrimaryKey)
      : base(inBusinessCore, PrimaryKey)
    {
    }

    public UserRequestAssignation(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs)
    { 
    }

    //konstruktor pre vyhladanie objektu v DB, pouzitie pri clenskych premennych
    public UserRequestAssignation(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
      : base(inBusinessCore, propertyInfos, KeyObjects)
    {
    }

    //konstruktor pre vyhladanie objektu v DB, pouzitie pri clenskych premennych
    public UserRequestAssignation(BusinessCore inBusinessCore, ObjectData Data, string Property)
      : base(inBusinessCore, Data, Property)
    {
    }

    public UserRequestAssignation(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos,  BaseBusinessObject[] KeyObjects
      ,EnumAssignationType assignationType)
      : base(inBusinessCore)
    {
      // The assignation type is part of the key, as in the constructor below, so another role of
      // the same manager on the request is not loaded in its place.
      LoadByForeignKeys(propertyInfos.Select(p => p.Name).Concat(new[] { "intAssignationType" }).ToArray(),
        KeyObjects.Cast<object>().Concat(new object[] { (short) assignationType }).ToArray());
      _Attributes.AssignationType = (short) assignationType;
    }

        //konstruktor, ktory testuje database pre existujucu hodnotu s danym indexom
        //ZAKAZANE, MUSIA SA POUZIVAT LEN TYPED COLLECTION CONSTRUCTORY !!!!!!
        internal UserRequestAssignation(BusinessCore inBusinessCore, UserRequest inUserRequest, Account inManager, bool CreateNewIfNotExists, short assignationType)
			: base(inBusinessCore)
		{
			if(inUserRequest==null||inManager==null)
				throw new ENullObject();
            
			// Only when both the request and the manager are saved can an existing record be
			// looked up.
			if(inUserRequest.IDUserRequest!= INT_NULL_KEY && inManager.IDAccount!=INT_NULL_KEY)
            {
                // The column order must match KeyObjects; the assignation type is part of the key,
                // so the same manager can hold several roles on one request.
                String[] propNames = new String[] { "intIDManagerAccount", "intIDUserRequest", "intAssignationType" };
                Object[] KeyObjects = new Object[] { inManager.IDAccount, inUserRequest.IDUserRequest, assignationType };
                try
                {
                    //hladane priradenie existuje, dame do atributu jeho PK				
                    LoadByForeignKeys(propNames, KeyObjects);
                }
                catch (EdbItmNotExists)
                {
                    // When the record is missing and creation is not requested, the object stays
                    // unloaded with no exception.
                    if (CreateNewIfNotExists)
                        CreateNew(inUserRequest, inManager, assignationType);
                }
            }
			else
			{
				if(CreateNewIfNotExists)
					CreateNew(inUserRequest, inManager, assignationType);
				else
				{
					// If either side is unsaved and creation is not requested, there is nothing to
					// load, so this throws.
					throw new EObjectNotInserted();
				}
			}

		}
		private void CreateNew(UserRequest inUserRequest, Account inManager, short assignationType)
		{
            _Attributes.AssignationType = assignationType;
            // Keeping the passed objects spares reloading them through the lazy getters.
            _ManagerAccount = inManager;
            _UserRequest = inUserRequest;

            _Attributes.IDManagerAccount = inManager.IDAccount;
            _Attributes.IDUserRequest = inUserRequest.IDUserRequest;

			//zmenime status vytvoreneho objektu
			_SaveState = EnumSaveState.INSERTED;
		}



        protected override BaseAttributes Attributes 
		{ 
			get{return _Attributes;}
		}

    /// <summary>
    /// override, cache pre rychlejsie vykonanie
    /// </summary>
    /// <returns></returns>
    protected override string GetPrimaryKeyLabelLower()
    {
      // The label is cached in a static field, shared by all instances, once the base has computed
      // it.
      if (!String.IsNullOrEmpty(_primaryKeyLabelLower)) 
        return _primaryKeyLabelLower;

      _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
      return _primaryKeyLabelLower; 
    }

    private static string _primaryKeyLabelLower = null;

    /// <summary>
    /// A static table shared by all instances of this type.
    /// </summary>
    private static ConcurrentDictionary<string, Boolean> _canWriteInPropertyTable = new ConcurrentDictionary<string,Boolean>();

    /// <summary>
    /// override, zoznam povolenych property pre write usera, boli donacitane v contructore
    /// </summary>
    /// <returns></returns>
    protected override System.Collections.Concurrent.ConcurrentDictionary<string, bool> getWriteInPropertyTable()
    {
      return _canWriteInPropertyTable;
    }
  }
}
