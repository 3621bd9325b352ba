/*
 * Owns typed state values, grouped by EnumObjectStateGroup and addressed by key code. Values live
 * in ObjectStateValueCollectionForStateHolder collections: AllObjectStates is unfiltered, and each
 * group gets its own collection filtered on StateGroup, made on first request and cached in a
 * dictionary. GetState finds a value by key code in its group, picks a value slot from the key's
 * DataType name, and the typed overloads convert that object or return the caller's default.
 * SetState overloads find or create the value, creating the key too if needed, then write one
 * slot. The save and change-state overrides cover every collection that has been opened.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
    public class StateHolder : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Unfiltered collection of this holder's values, made on first access to AllObjectStates.
        /// </summary>
        ObjectStateValueCollection _ObjectStates;
        
        /// <summary>
        /// One filtered collection per group requested through GetObjectStates; only groups listed
        /// here are saved and checked for changes.
        /// </summary>
        Dictionary<EnumObjectStateGroup, ObjectStateValueCollection> _ObjectStatesByGroup;
        
        class StateHolderAttributes : Quaretix.InShop.MicroCore.BaseAttributes
        {
            //primary key
            public Int64 IDStateHolder = BaseAttributes.INT_NULL_KEY;
            
            
            public override long GetLongPrimaryKey()
            {
                return IDStateHolder;
            }

            public override void SetPrimaryKey(long Value)
            {
                IDStateHolder = Value;
            }
            public override bool IsLongPrimaryKey
            {
                get
                {
                    return true;
                }
            }
        }

        StateHolderAttributes _Attributes;

        protected override void CreateAttributes()
        {
            // Creates a new attributes instance on every call, with no null check.
            _Attributes = new StateHolderAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        public StateHolder(BusinessCore inBusinessCore, Int64 PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public StateHolder(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// A new holder keeps the default INT_NULL_KEY id, so ObjectStateValue lookups for it skip
        /// the database.
        /// </summary>
        public StateHolder(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public Int64 IDStateHolder
        {
            get
            {
                return _Attributes.IDStateHolder;
            }
        }

        /// <summary>
        /// Built once and reused, so edits made through it stay in memory until the holder is
        /// saved.
        /// </summary>
        public ObjectStateValueCollection AllObjectStates
        {
            get
            {
                
                if (_ObjectStates == null)
                    _ObjectStates = new ObjectStateValueCollectionForStateHolder(_BusinessCore, "ObjectStates", this);
                
                return _ObjectStates;
            }
        }

        public ObjectStateValueCollection GetObjectStates(EnumObjectStateGroup group)
        {
            if (_ObjectStatesByGroup == null)
                _ObjectStatesByGroup = new Dictionary<EnumObjectStateGroup, ObjectStateValueCollection>();
            ObjectStateValueCollection res = null;
            // On a miss TryGetValue leaves res null, and the branch below builds the group
            // collection.
            _ObjectStatesByGroup.TryGetValue(group, out res);

            if (res == null)
            {
                res = new ObjectStateValueCollectionForStateHolder(_BusinessCore, "ObjectStates", this);
                // The group is passed as a short, the type in which ObjectStateKey stores
                // StateGroup.
                res.setFilterCondition("StateGroup", ((short)group));
                // Added once per group, so later calls return the same collection together with
                // its unsaved changes.
                _ObjectStatesByGroup.Add(group, res);
            }
            return res;
        }

        /// <summary>
        /// Any non-string result is turned into text; an Int64 of 42 becomes "42".
        /// </summary>
        public string GetState(EnumObjectStateGroup group, string keyCode, string defValue)
        {
            object r = GetState(group,keyCode);
            if (r == null)
                return defValue;
            else if (r is string)
                return (string)r;
            else if (r == null)
                return defValue;
            else
                return r.ToString();
        }
        /// <summary>
        /// Int32 and Int64 results go through Convert.ToInt32, which throws OverflowException when
        /// an Int64 is out of Int32 range, for example 5000000000.
        /// </summary>
        public int GetState(EnumObjectStateGroup group, string keyCode, int defValue)
        {
            object r = GetState(group, keyCode);
            if (r == null)
                return defValue;
            else if (r is int || r is Int64)
                return Convert.ToInt32(r);
            else
            {
                return StaticFunctions.ConvertToInt(r, defValue);
            }
        }
        /// <summary>
        /// Int32 and Int64 results are widened with Convert.ToInt64; anything else goes to
        /// ConvertToLong with the default.
        /// </summary>
        public Int64 GetState(EnumObjectStateGroup group, string keyCode, Int64 defValue)
        {
            object r = GetState(group, keyCode);
            if (r == null)
                return defValue;
            else if (r is int || r is Int64)
                return Convert.ToInt64(r);
            else
            {
                return StaticFunctions.ConvertToLong(r, defValue);
            }
        }
        /// <summary>
        /// Integer results are taken as ticks, the form SetState uses for DateTime; 0 ticks gives
        /// DateTime.MinValue.
        /// </summary>
        public DateTime GetState(EnumObjectStateGroup group, string keyCode, DateTime defValue)
        {
            object r = GetState(group, keyCode);
            if (r == null)
                return defValue;
            else if (r is int || r is Int64)
                return new DateTime(Convert.ToInt64(r));
            else
            {
                return StaticFunctions.ConvertToDateTime(r, defValue);
            }
        }
        /// <summary>
        /// Integer results are taken as ticks; 600000000 ticks is one minute.
        /// </summary>
        public TimeSpan GetState(EnumObjectStateGroup group, string keyCode, TimeSpan defValue)
        {
            object r = GetState(group, keyCode);
            if (r == null)
                return defValue;
            else if (r is int || r is Int64)
                return new TimeSpan(Convert.ToInt64(r));
            else
            {
                return StaticFunctions.ConvertToTimeSpan(r, defValue);
            }
        }
        /// <summary>
        /// An Int32 result, which GetState returns for an Int32 DataType, has no branch here and
        /// goes through the string conversion.
        /// </summary>
        public double GetState(EnumObjectStateGroup group, string keyCode, double defValue)
        {
            object r = GetState(group, keyCode);
            if (r == null)
                return defValue;
            else if (r is double)
                return (double)r;
            else if(r is Int64)
            {
                return Convert.ToDouble((Int64)r);
            }
            else
            {
                return StaticFunctions.ConvertToDouble(r.ToString(), defValue);
            }
        }

        /// <summary>
        /// A non-bool result is handed to ConvertToBool together with the default.
        /// </summary>
        public bool GetState(EnumObjectStateGroup group, string keyCode, bool defValue)
        {
            object r = GetState(group, keyCode);
            if (r == null)
                return defValue;
            else if (r is bool)
                return (bool)r;
            else
            {
                return StaticFunctions.ConvertToBool(r, defValue);
            }
        }

        /// <summary>
        /// Returns null when no value exists or the DataType cannot be resolved, so the caller can
        /// tell 'not set' apart from false.
        /// </summary>
        public bool? Get3State(EnumObjectStateGroup group, string keyCode)
        {
            object r = GetState(group, keyCode);
            if (r == null)
                return null;
            else if (r is bool)
                return (bool)r;
            else
            {
                return StaticFunctions.ConvertToNullableBool(r);
            }
        }




        /// <summary>
        /// Returns null when the key code is not in the group, when DataType is empty, or when the
        /// type name cannot be resolved.
        /// </summary>
        public object GetState(EnumObjectStateGroup group, string keyCode)
        {
            //nacitat vsetky hodnoty
            ObjectStateValueCollection coll = GetObjectStates(group);
            // Searches only the group's filtered collection, so the same key code in another group
            // is not found.
            ObjectStateValue v = coll.FindByCode(keyCode) as ObjectStateValue;
            object res = null;
            
            if (v != null)
            {
                if (!String.IsNullOrEmpty(v.DataType))
                {
                    //odmackaj datatype
					Type dt = getDataType(v);
					if (dt != null)
					{
						// Int32 data is kept in the Int64 slot and cast down here.
						if (dt == typeof(Int32))
						{
							//zmenil som datatyp na Int64  ale v databaze ukladam aj Int32, takze dam try
							 res = (Int32)v.IntValue;
						}
						else if (dt == typeof(Int64) || dt == typeof(DateTime) || dt == typeof(TimeSpan))
						{
                            // DateTime and TimeSpan come back as raw Int64 ticks; the typed
                            // overloads rebuild them.
                            res = v.IntValue;
                        }
                        else if (dt == typeof(bool))
                            res = v.BoolValue;
                        else if (dt == typeof(double))
                            res = v.NumValue;
						else if (dt == typeof(string))
							res = v.StringValue;
						else 
                            res = StaticFunctions.ConvertToSystemType(v.StringValue, dt);
                    }
				}
            }


            return res;
        }



		private static Type getDataType(ObjectStateValue state)
		{
			// Type.GetType resolves full names such as "System.Int32" but returns null for short
			// names such as "Int32", which the table below maps instead.
			Type dt = Type.GetType(state.DataType);
			if (dt == null)
			{
				if (state.DataType == "Boolean")
					dt = typeof(Boolean);
				else if (state.DataType == "Int16")
					dt = typeof(Int16);
                else if (state.DataType == "Int32")
                    dt = typeof(Int32);
				else if (state.DataType == "Int64")
					dt = typeof(Int64);
				else if (state.DataType == "String")
					dt = typeof(String);
				else if (state.DataType == "Double")
					dt = typeof(Double);
                else if (state.DataType == "DateTime")
                    dt = typeof(DateTime);
                else if (state.DataType == "TimeSpan")
                    dt = typeof(TimeSpan);
				else
				{
                    //nezname datatype
				}
			}
			// Null for an unknown name, which makes GetState return null.
			return dt;
		}
		public void SetState(EnumObjectStateGroup group, string keyCode, string value)
        {
			//nacitat vsetky hodnoty
			ObjectStateValueCollection coll = GetObjectStates(group);
			ObjectStateValue v = coll.FindByCode(keyCode) as ObjectStateValue;
			// A missing value is created only for a non-null string; a null for an existing value
			// writes null into StringValue.
			if(v == null && value != null)//nehladam empty value
			{
				// The key is made on demand with typeof(string), and the new value is added to the
				// group collection so the holder's save writes it.
				v = new ObjectStateValue(_BusinessCore, this, _BusinessCore.GetObjectStateKey(keyCode, group, typeof(string), true));
				coll.Add(v);
			}
			if (v != null)
			{
				v.StringValue = value;
            }
        }

        public void SetState(EnumObjectStateGroup group, string keyCode, Int64 value)
        {
            //nacitat vsetky hodnoty
            ObjectStateValueCollection coll = GetObjectStates(group);
            ObjectStateValue v = coll.FindByCode(keyCode) as ObjectStateValue;
            // The sentinel is int.MinValue, -2147483648, not long.MinValue; that exact value
            // creates nothing when the key is missing.
            if (v == null && value != int.MinValue) //nehladam null value
            {
                v = new ObjectStateValue(_BusinessCore, this, _BusinessCore.GetObjectStateKey(keyCode, group, typeof(long), true));
                coll.Add(v);
            }
            if (v != null)
            {
                v.IntValue = value;
            }
        }
        public void SetState(EnumObjectStateGroup group, string keyCode, double value)
        {
            //nacitat vsetky hodnoty
            ObjectStateValueCollection coll = GetObjectStates(group);
            ObjectStateValue v = coll.FindByCode(keyCode) as ObjectStateValue;
            // A double equal to int.MinValue is also treated as 'no value' and is not created.
            if (v == null && value != int.MinValue) //nehladam null value
            {
                v = new ObjectStateValue(_BusinessCore, this, _BusinessCore.GetObjectStateKey(keyCode, group, typeof(double), true));
                coll.Add(v);
            }
            if (v != null)
            {
                v.NumValue = value;
            }
        }
        public void SetState(EnumObjectStateGroup group, string keyCode, DateTime value)
        {
            //nacitat vsetky hodnoty
            ObjectStateValueCollection coll = GetObjectStates(group);
            ObjectStateValue v = coll.FindByCode(keyCode) as ObjectStateValue;
            // DATETIME_NULL_VALUE is not stored for a missing key; other dates are stored as ticks
            // in IntValue.
            if (v == null && value != DBEngine.DATETIME_NULL_VALUE) //nehladam null value
            {
                v = new ObjectStateValue(_BusinessCore, this, _BusinessCore.GetObjectStateKey(keyCode, group, typeof(DateTime), true));
                coll.Add(v);
            }
            if (v != null)
            {
                // Stored as ticks, which GetState returns as Int64 and the DateTime overload turns
                // back into a date.
                v.IntValue = value.Ticks;
            }
        }
        public void SetState(EnumObjectStateGroup group, string keyCode, TimeSpan value)
        {
            //nacitat vsetky hodnoty
            ObjectStateValueCollection coll = GetObjectStates(group);
            ObjectStateValue v = coll.FindByCode(keyCode) as ObjectStateValue;
            // TimeSpan.MinValue is treated as 'no value' for a missing key.
            if (v == null && value != TimeSpan.MinValue) //nehladam null value
            {
                v = new ObjectStateValue(_BusinessCore, this, _BusinessCore.GetObjectStateKey(keyCode, group, typeof(TimeSpan), true));
                coll.Add(v);
            }
            if (v != null)
            {
                v.IntValue = value.Ticks;
            }
        }
        public void SetState(EnumObjectStateGroup group, string keyCode, bool value)
        {
            //nacitat vsetky hodnoty
            ObjectStateValueCollection coll = GetObjectStates(group);
            ObjectStateValue v = coll.FindByCode(keyCode) as ObjectStateValue;
            // Bool has no sentinel, so a missing value is always created.
            if (v == null)
            {
                v = new ObjectStateValue(_BusinessCore, this, _BusinessCore.GetObjectStateKey(keyCode, group, typeof(bool), true));
                coll.Add(v);
            }
            if (v != null)
            {
                v.BoolValue = value;
            }
        }
        public void Set3State(EnumObjectStateGroup group, string keyCode, bool? value)
        {
            //nacitat vsetky hodnoty
            ObjectStateValueCollection coll = GetObjectStates(group);
            ObjectStateValue v = coll.FindByCode(keyCode) as ObjectStateValue;
            // A null value also creates the row when it is missing, and it is then removed below.
            if (v == null)
            {
                v = new ObjectStateValue(_BusinessCore, this, _BusinessCore.GetObjectStateKey(keyCode, group, typeof(bool), true));
                coll.Add(v);
            }
            if (v != null)
            {
                if (value != null)
                    v.BoolValue = value.Value;
                else
                {
                    //delete this vlaue
                    coll.Remove(v);
                }
            }
        }

		/// <summary>
		/// override a dosavovanie stavovych objektov
		/// </summary>
		/// <param name="CheckVersion"></param>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// The holder's own attributes are saved first, then the unfiltered collection, then
			// each group collection that has been opened.
			base.SaveAttrs(CheckVersion);
			if (_ObjectStates != null)
				_ObjectStates.SaveCollection(CheckVersion);
			if (_ObjectStatesByGroup != null)
			{
				// Groups never requested through GetObjectStates were never loaded and are not
				// saved.
				foreach (var k in _ObjectStatesByGroup.Keys)
				{
					ObjectStateValueCollection v = _ObjectStatesByGroup[k];
					v.SaveCollection(CheckVersion);
				}
			}
		}
		protected async override Task SaveAttrsAsync(bool CheckVersion)
		{
			// Same order as SaveAttrs; each collection is awaited before the next one starts.
			await base.SaveAttrsAsync(CheckVersion);
			if (_ObjectStates != null)
				await _ObjectStates.SaveCollectionAsync(CheckVersion);
			if (_ObjectStatesByGroup != null)
			{
				foreach (var k in _ObjectStatesByGroup.Keys)
				{
					ObjectStateValueCollection coll = _ObjectStatesByGroup[k];
					await coll.SaveCollectionAsync(CheckVersion);
				}
			}
		}

		/// <summary>
		/// implementacia statu objektov
		/// </summary>
		/// <returns></returns>
		protected override EnumSaveState GetPropertiesState()
		{
			// The holder counts as changed if its own attributes or any opened collection has
			// changed.
			EnumSaveState res = base.GetPropertiesState();
			if (res == EnumSaveState.UNCHANGED)
			{
				if (_ObjectStates != null)
					res = _ObjectStates.GetTotalSaveState();
				if (res == EnumSaveState.UNCHANGED && _ObjectStatesByGroup != null)
				{
					// Stops at the first group whose state is not UNCHANGED; with an unchanged
					// base and unfiltered collection, one edited group gives that group's state.
					foreach (var k in _ObjectStatesByGroup.Keys)
					{
						ObjectStateValueCollection v = _ObjectStatesByGroup[k];
						res = v.GetTotalSaveState();
						if (res != EnumSaveState.UNCHANGED)
							break;
					}
				}
			}
			return res;
		}
	}
}
