using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
	using Exceptions = Quaretix.InShop.Misc.Exceptions;

	/// <summary>
	/// Loading, change tracking and saving of a business object through its BusinessConfig entry.
	/// </summary>
	public partial class BaseBusinessObject
	{
		protected const int LOG_PRIORITY_OF_TAG = 3;

		/// <summary>
		/// The key of a reference that is not set.
		/// </summary>
		protected const int INT_NULL_KEY = Int32.MinValue;

		protected BusinessCore _BusinessCore;

		/// <summary>
		/// Values of the changed properties before their first change since the last save.
		/// </summary>
		private Dictionary<string, object> _PrevValues = new Dictionary<string, object>();

		/// <summary>
		/// Constraint values of the collection the object was loaded by.
		/// </summary>
		internal Dictionary<string, object> _ConstraintValues;

		protected BaseBusinessObject()
		{
			_SaveState = EnumSaveState.INSERTED;
			CreateAttributes();
		}

		protected BaseBusinessObject(BusinessCore inBusinessCore, int PrimaryKey)
			: this(inBusinessCore, (long)PrimaryKey)
		{
		}

		protected BaseBusinessObject(BusinessCore inBusinessCore, long PrimaryKey)
		{
			_BusinessCore = inBusinessCore;
			CreateAttributes();
			Load("*", new[] { GetConfigOrThrow().PrimaryKeyColumn.Name }, new object[] { PrimaryKey });
		}

		protected BaseBusinessObject(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
		{
			_BusinessCore = inBusinessCore;
			_ThisPropertyName = Property;
			CreateAttributes();
			AssignDataFromMicroCore(new MicroCore.BaseData { Data = Data, Attributes = Attributes });
		}

		protected BaseBusinessObject(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
		{
			_BusinessCore = inBusinessCore;
			CreateAttributes();
			LoadByForeignKeys(propertyInfos.Select(p => p.Name).ToArray(), KeyObjects);
		}

		protected BaseBusinessObject(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs)
		{
			_BusinessCore = inBusinessCore;
			CreateAttributes();
			SetObjectAttributes(objAttrs);
			_SaveState = EnumSaveState.UNCHANGED;
		}

		/// <summary>
		/// Takes over attributes already read for the object.
		/// </summary>
		protected virtual void SetObjectAttributes(MicroCore.ObjectAttributes objAttrs)
		{
			foreach (FieldInfo f in objAttrs.Attributes.GetType().GetFields())
				f.SetValue(Attributes, f.GetValue(objAttrs.Attributes));
		}

		protected virtual MicroCore.BaseAttributes Attributes
		{
			get { return null; }
		}

		protected virtual void CreateAttributes()
		{
		}

		public int PrimaryKey
		{
			get { return Attributes.IsLongPrimaryKey ? (int)Attributes.GetLongPrimaryKey() : Attributes.GetPrimaryKey(); }
		}

		internal long LongPrimaryKey
		{
			get { return Attributes.GetLongPrimaryKey(); }
		}

		public EnumSaveState SaveState
		{
			get { return _SaveState; }
		}

		public bool IsInserted
		{
			get { return _SaveState == EnumSaveState.INSERTED; }
		}

		public BasicCollection ParentCollection
		{
			get { return _ParentCollection; }
			internal set { _ParentCollection = value; }
		}

		#region Config

		public virtual BusinessConfig.BusinessObjectConfig GetConfig()
		{
			return _BusinessCore.Config.GetObjectConfig(GetType());
		}

		private BusinessConfig.BusinessObjectConfig GetConfigOrThrow()
		{
			if (_Config == null)
				_Config = GetConfig();
			if (_Config == null)
				throw new Exceptions.EConfigMissing("Missing definition of object " + GetType().Name);
			return _Config;
		}

		protected BusinessConfig.SimpleProcedure GetProcedure(string type, string fieldName)
		{
			return GetConfigOrThrow().FindProcedure(type, fieldName);
		}

		protected BusinessConfig.SimpleProcedure GetProcedure(string type)
		{
			return GetConfigOrThrow().FindProcedure(type, null);
		}

		protected string GetPrimaryKeyLabel()
		{
			BusinessConfig.MappedColumn pk = GetConfigOrThrow().PrimaryKeyColumn;
			if (pk == null)
				throw new Exceptions.EConfigMissing(@"Missing definition of PrimaryKey " + GetType().Name);
			return pk.Name;
		}

		protected virtual string GetPrimaryKeyLabelLower()
		{
			return GetPrimaryKeyLabel().ToLower();
		}

		#endregion

		#region Loading

		/// <summary>
		/// Makes sure the attributes hold the stored values.
		/// </summary>
		public void CheckAttributes()
		{
			if (_SaveState == EnumSaveState.UNREAD && PrimaryKey != Int32.MinValue)
				Load("*", new[] { GetPrimaryKeyLabel() }, new object[] { Attributes.GetLongPrimaryKey() });
		}

		public void CheckAttributes(string propertyName)
		{
			CheckAttributes();
		}

		protected virtual void PrepareForUpdate()
		{
			CheckAttributes();
		}

		protected virtual void AssignObjects()
		{
		}

		/// <summary>
		/// Loads the object by the values of columns (or of the properties mapped to them);
		/// throws EdbItmNotExists when no row matches.
		/// </summary>
		public void LoadByForeignKeys(string[] props, object[] args)
		{
			BusinessConfig.BusinessObjectConfig config = GetConfigOrThrow();
			string[] columns = new string[props.Length];
			for (int i = 0; i < props.Length; i++)
			{
				BusinessConfig.MappedColumn col = config.FindColumnByName(props[i]) ?? config.FindColumn(props[i]);
				if (col == null)
					throw new Exceptions.EConfigMissing(string.Format(@"Missing definition of field {0}", props[i]));
				columns[i] = col.Name;
			}
			Load("*", columns, args);
		}

		private void Load(string what, string[] columns, object[] values)
		{
			BusinessConfig.BusinessObjectConfig config = GetConfigOrThrow();
			List<SqlParameter> pars = new List<SqlParameter>();
			List<string> where = new List<string>();
			for (int i = 0; i < columns.Length; i++)
			{
				object v = ToDbValue(values[i]);
				if (v == DBNull.Value)
					where.Add(columns[i] + " IS NULL");
				else
				{
					where.Add(columns[i] + " = @k" + i);
					pars.Add(new SqlParameter("@k" + i, v));
				}
			}
			string sql = "SELECT " + what + " FROM " + config.Table + " WHERE " + string.Join(" AND ", where);
			MicroCore.DataList rows = Get_Module().ReadList(CommandType.Text, sql, pars.ToArray(), config.Name);
			if (rows.Count == 0)
				throw new Exceptions.EdbItmNotExists(string.Format("{0} not found: {1}", GetType().Name, sql));
			AssignDataFromMicroCore(new MicroCore.BaseData { Data = rows[0], Attributes = Attributes });
			_PrevValues.Clear();
		}

		#endregion

		#region Change tracking

		/// <summary>
		/// Returns the new value of an attribute; a value that differs from the current one marks the object
		/// changed and keeps the first previous value of the property.
		/// </summary>
		protected T SetAttrribute<T>(ref T attribute, T value, [CallerMemberName] string propertyName = "")
		{
			if (!EqualityComparer<T>.Default.Equals(attribute, value))
			{
				if (!_restoringSaveState && !_PrevValues.ContainsKey(propertyName))
					_PrevValues.Add(propertyName, attribute);
				if (_SaveState == EnumSaveState.UNCHANGED)
					_SaveState = EnumSaveState.UPDATED;
			}
			return value;
		}

		/// <summary>
		/// Sets the key of a referenced object and returns the object.
		/// </summary>
		protected object SetProperty<T>(object current, object value, ref T key, T newKey, [CallerMemberName] string propertyName = "")
		{
			key = SetAttrribute(ref key, newKey, propertyName);
			return value;
		}

		/// <summary>
		/// The referenced object for a key: the cached one while its key fits, else the object of the property's
		/// type loaded by the key; for an empty key the cached object not saved yet, else null.
		/// </summary>
		protected object GetPropertyValue(string propertyName, object current, object key)
		{
			BaseBusinessObject cur = current as BaseBusinessObject;
			if (key == null || Convert.ToInt64(key) == Int32.MinValue)
				return cur != null && cur.PrimaryKey == Int32.MinValue ? cur : null;
			if (cur != null && cur.Attributes.GetLongPrimaryKey() == Convert.ToInt64(key))
				return cur;
			Type type = GetPropertyInfo(propertyName).PropertyType;
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(BusinessCore), key.GetType() }, null)
				?? type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(BusinessCore), typeof(long) }, null)
				?? type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(BusinessCore), typeof(int) }, null);
			object k = Convert.ChangeType(key, ctor.GetParameters()[1].ParameterType);
			try
			{
				return ctor.Invoke(new object[] { _BusinessCore, k });
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		public EnumSaveState GetTotalSaveState()
		{
			RegisterInnerObjects();
			if (_SaveState != EnumSaveState.UNCHANGED && _SaveState != EnumSaveState.UNREAD)
				return _SaveState;
			return GetPropertiesState();
		}

		/// <summary>
		/// UPDATED when a registered inner object or collection has unsaved changes.
		/// </summary>
		protected virtual EnumSaveState GetPropertiesState()
		{
			RegisterInnerObjects();
			foreach (BaseBusinessObject o in _innerObjects)
				if (o != null && o.GetTotalSaveState() != EnumSaveState.UNCHANGED && o.GetTotalSaveState() != EnumSaveState.UNREAD)
					return EnumSaveState.UPDATED;
			foreach (BasicCollection c in _innerCollections)
				if (c != null && c.GetTotalSaveState() != EnumSaveState.UNCHANGED)
					return EnumSaveState.UPDATED;
			return EnumSaveState.UNCHANGED;
		}

		/// <summary>
		/// Registers the inner objects and collections whose changes make the object changed.
		/// </summary>
		protected virtual void RegisterInnerObjects()
		{
		}

		protected void RegisterInnerObject(BaseBusinessObject o)
		{
			if (!_innerObjects.Contains(o)) _innerObjects.Add(o);
		}

		protected void RegisterInnerCollection(BasicCollection c)
		{
			if (!_innerCollections.Contains(c)) _innerCollections.Add(c);
		}

		internal void CleanInnerObjectsList()
		{
			_innerObjects.Clear();
			_innerCollections.Clear();
		}

		public string[] GetUpdatedProperties(string prefix)
		{
			return _PrevValues.Keys.Select(k => prefix + k).ToArray();
		}

		public object GetPrevValue(string propertyName)
		{
			object res;
			_PrevValues.TryGetValue(propertyName, out res);
			return res;
		}

		/// <summary>
		/// Puts back the state the object had before a save that failed.
		/// </summary>
		internal void RestoreSaveState()
		{
			_restoringSaveState = true;
			if (_LastSaveState != EnumSaveState.UNREAD)
				_SaveState = _LastSaveState;
			_restoringSaveState = false;
		}

		/// <summary>
		/// Clears the keys that refer to a parent whose insert failed, so that they are set again on the next save.
		/// </summary>
		internal void ResetParentPrimaryKey(BaseBusinessObject parentObject)
		{
			if (parentObject == null) return;
			string parentKey = parentObject.GetPrimaryKeyLabel();
			foreach (BusinessConfig.MappedColumn col in GetConfigOrThrow().MappedColumns)
				if (!col.IsPrimaryKey && string.Equals(col.Name, parentKey, StringComparison.OrdinalIgnoreCase))
					SetField(col, Int32.MinValue);
		}

		protected EnumSaveState WriteCollectionToSaveInfos(BasicCollection collection, string name)
		{
			if (collection == null) return EnumSaveState.UNCHANGED;
			if (_SaveInfos == null) _SaveInfos = new SaveInfos();
			collection.WriteToSaveInfos(name + ".", _SaveInfos);
			return collection.GetTotalSaveState();
		}

		protected EnumSaveState WriteSinglePropertyToSaveInfos(BaseBusinessObject o, string name)
		{
			if (o == null) return EnumSaveState.UNCHANGED;
			if (_SaveInfos == null) _SaveInfos = new SaveInfos();
			foreach (string p in o.GetUpdatedProperties(string.Empty))
				_SaveInfos.Add(new SaveInfo(name + "." + p, o.SaveState, o.GetPrevValue(p)));
			return o.GetTotalSaveState();
		}

		#endregion

		#region Keys and properties

		public List<Tuple<string, object>> GetPrimaryKeysJSON(bool lowerCase)
		{
			var res = new List<Tuple<string, object>>();
			foreach (BusinessConfig.MappedColumn col in GetConfigOrThrow().MappedColumns.Where(c => c.IsPrimaryKey))
				res.Add(new Tuple<string, object>(lowerCase ? col.Property.ToLower() : col.Property, GetField(col)));
			return res;
		}

		public bool MatchesKeys(JSKeys keys)
		{
			return keys.Matches(this);
		}

		protected PropertyInfo GetPropertyInfo(string name)
		{
			return GetPropertyInfo(this, name);
		}

		protected PropertyInfo GetPropertyInfo(object o, string name)
		{
			if (o == null) return null;
			try
			{
				return o.GetType().GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
			}
			catch (AmbiguousMatchException)
			{
				// a property hidden by one of a derived class: the most derived one
				for (Type t = o.GetType(); t != null; t = t.BaseType)
				{
					PropertyInfo p = t.GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
					if (p != null) return p;
				}
				return null;
			}
		}

		protected void SetPInfoValue(PropertyInfo pInfo, object target, object value, object[] index)
		{
			if (pInfo == null)
				throw new Exceptions.EPropertyNotFound();
			Type t = Nullable.GetUnderlyingType(pInfo.PropertyType) ?? pInfo.PropertyType;
			if (value != null && !t.IsInstanceOfType(value))
				value = t.IsEnum ? Enum.ToObject(t, value) : Convert.ChangeType(value, t);
			pInfo.SetValue(target, value, index);
		}

		public bool HasConstraint(string name)
		{
			return _ConstraintValues != null && _ConstraintValues.ContainsKey(name);
		}

		public object GetConstraintValue(string name)
		{
			object res = null;
			if (_ConstraintValues != null)
				_ConstraintValues.TryGetValue(name, out res);
			return res;
		}

		#endregion

		#region Saving

		public void Save()
		{
			Save(false);
		}

		public void Save(bool CheckVersion)
		{
			if (_saving) return;
			bool main = _BusinessCore.MainSavingObject == null;
			if (main) _BusinessCore.MainSavingObject = this;
			_saving = true;
			_LastSaveState = _SaveState;
			try
			{
				EnumSaveState state = GetTotalSaveState();
				if ((state != EnumSaveState.UNCHANGED && state != EnumSaveState.UNREAD) || (state == EnumSaveState.UNCHANGED && IsSaveUnchagedNeeded()))
				{
					MarkChangedByParts();
					SaveAttrs(CheckVersion);
				}
			}
			catch
			{
				RestoreSaveState();
				throw;
			}
			finally
			{
				_saving = false;
				if (main) _BusinessCore.MainSavingObject = null;
			}
		}

		public Task SaveAsync()
		{
			return SaveAsync(false);
		}

		public async Task SaveAsync(bool CheckVersion)
		{
			if (_saving) return;
			bool main = _BusinessCore.MainSavingObject == null;
			if (main) _BusinessCore.MainSavingObject = this;
			_saving = true;
			_LastSaveState = _SaveState;
			try
			{
				EnumSaveState state = GetTotalSaveState();
				if ((state != EnumSaveState.UNCHANGED && state != EnumSaveState.UNREAD) || (state == EnumSaveState.UNCHANGED && IsSaveUnchagedNeeded()))
				{
					MarkChangedByParts();
					await SaveAttrsAsync(CheckVersion);
				}
			}
			catch
			{
				RestoreSaveState();
				throw;
			}
			finally
			{
				_saving = false;
				if (main) _BusinessCore.MainSavingObject = null;
			}
		}

		/// <summary>
		/// An object saved for a change of its parts alone writes its row too, as the parts' new keys may be
		/// copied into its attributes while they are saved.
		/// </summary>
		private void MarkChangedByParts()
		{
			if (_SaveState == EnumSaveState.UNCHANGED)
				_SaveState = EnumSaveState.UPDATED;
		}

		/// <summary>
		/// True when an object without changes is still saved (its SaveAttrs runs); none by default.
		/// </summary>
		public virtual bool IsSaveUnchagedNeeded()
		{
			return false;
		}

		/// <summary>
		/// Writes the object's own row as its state says; derived classes save their inner objects around it.
		/// </summary>
		protected virtual void SaveAttrs(bool CheckVersion)
		{
			WriteOwnRow();
		}

		protected virtual Task SaveAttrsAsync(bool CheckVersion)
		{
			WriteOwnRow();
			return Task.FromResult(0);
		}

		private void WriteOwnRow()
		{
			EnumSaveState state = _SaveState;
			switch (_SaveState)
			{
				case EnumSaveState.INSERTED: Insert(); break;
				case EnumSaveState.UPDATED: Update(); break;
				case EnumSaveState.DELETED:
				case EnumSaveState.FORCEDELETED: Delete(_SaveState == EnumSaveState.FORCEDELETED); break;
			}
			SavedAs(state);
		}

		private void SavedAs(EnumSaveState state)
		{
			if (state == EnumSaveState.DELETED || state == EnumSaveState.FORCEDELETED)
			{
				_IsDeleted = true;
				_SaveState = EnumSaveState.UNREAD;
			}
			else if (state != EnumSaveState.UNREAD)
				_SaveState = EnumSaveState.UNCHANGED;
			_IsNewObject = state == EnumSaveState.INSERTED;
			_PrevValues.Clear();
			if (OnSave != null) OnSave(_CollectionIndex);
		}

		protected virtual void Insert()
		{
			BusinessConfig.BusinessObjectConfig config = GetConfigOrThrow();
			List<SqlParameter> pars = new List<SqlParameter>();
			List<string> cols = new List<string>();
			BusinessConfig.MappedColumn identity = null;
			// columns left empty or written by the database are not sent, so that the database fills them
			List<BusinessConfig.MappedColumn> unset = new List<BusinessConfig.MappedColumn>();
			foreach (BusinessConfig.MappedColumn col in config.MappedColumns)
			{
				if (col.IsIdentity) { identity = col; continue; }
				if (GetAttributeField(col) == null) continue;
				object value = ToDbValue(GetField(col));
				if (value == DBNull.Value || col.IsWrittenByDatabase) { unset.Add(col); continue; }
				cols.Add(col.Name);
				pars.Add(new SqlParameter("@" + col.Name, value));
			}
			string sql = "INSERT INTO " + config.Table + (cols.Count == 0 ? " DEFAULT VALUES"
				: " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", cols.Select(c => "@" + c)) + ")");
			if (identity == null)
				Get_Module().DBEngine.ExecuteNonQuery(CommandType.Text, sql, pars.ToArray());
			else
			{
				object id = Get_Module().DBEngine.ExecuteScalar(CommandType.Text, sql + "; SELECT SCOPE_IDENTITY()", pars.ToArray());
				if (Attributes.IsLongPrimaryKey)
					Attributes.SetPrimaryKey(Convert.ToInt64(id));
				else
					Attributes.SetPrimaryKey(Convert.ToInt32(id));
			}
			if (unset.Count > 0 && config.PrimaryKeyColumn != null)
				ReadStoredValues(config, unset);
		}

		/// <summary>
		/// Reads the values the database stored in the columns (its defaults) into the attributes.
		/// </summary>
		private void ReadStoredValues(BusinessConfig.BusinessObjectConfig config, List<BusinessConfig.MappedColumn> columns)
		{
			string sql = "SELECT " + string.Join(", ", columns.Select(c => c.Name)) + " FROM " + config.Table + " WHERE " + GetPrimaryKeyLabel() + " = @pk";
			using (SqlDataReader reader = Get_Module().DBEngine.ExecuteReader(CommandType.Text, sql, new SqlParameter("@pk", Attributes.GetLongPrimaryKey())))
				if (reader.Read())
					for (int i = 0; i < columns.Count; i++)
						SetAttributeValue(GetAttributeField(columns[i]), reader.GetValue(i));
		}

		protected virtual void Update()
		{
			BusinessConfig.BusinessObjectConfig config = GetConfigOrThrow();
			List<SqlParameter> pars = new List<SqlParameter>();
			List<string> sets = new List<string>();
			List<BusinessConfig.MappedColumn> written = new List<BusinessConfig.MappedColumn>();
			foreach (BusinessConfig.MappedColumn col in config.MappedColumns)
			{
				if (col.IsPrimaryKey || GetAttributeField(col) == null) continue;
				if (col.IsWrittenByDatabase) { written.Add(col); continue; }
				sets.Add(col.Name + " = @" + col.Name);
				pars.Add(new SqlParameter("@" + col.Name, ToDbValue(GetField(col))));
			}
			if (sets.Count == 0) return;
			pars.Add(new SqlParameter("@pk", Attributes.GetLongPrimaryKey()));
			Get_Module().DBEngine.ExecuteNonQuery(CommandType.Text,
				"UPDATE " + config.Table + " SET " + string.Join(", ", sets) + " WHERE " + GetPrimaryKeyLabel() + " = @pk", pars.ToArray());
			if (written.Count > 0)
				ReadStoredValues(config, written);
		}

		protected virtual void Delete(bool ForceDelete)
		{
			if (PrimaryKey == Int32.MinValue) return;
			Get_Module().DBEngine.ExecuteNonQuery(CommandType.Text,
				"DELETE FROM " + GetConfigOrThrow().Table + " WHERE " + GetPrimaryKeyLabel() + " = @pk",
				new SqlParameter("@pk", Attributes.GetLongPrimaryKey()));
		}

		/// <summary>
		/// Whether a load from XML may save the object by itself; parent is the object it is loaded into.
		/// </summary>
		internal virtual bool CanSaveInLoadFromXml(BaseBusinessObject parent)
		{
			return true;
		}

		/// <summary>
		/// Gives an item that is not linked yet the key of its collection's owner.
		/// </summary>
		internal void AssignOwnerKey(string column, long ownerKey)
		{
			BusinessConfig.MappedColumn col = GetConfigOrThrow().FindColumnByName(column);
			if (col != null && ToDbValue(GetField(col)) == DBNull.Value)
				SetField(col, ownerKey);
		}

		#endregion

		#region Reloading and preloaded data

		/// <summary>
		/// The property the object was loaded for from its row ("this" or empty for the row's own object).
		/// </summary>
		private string _ThisPropertyName;

		/// <summary>
		/// The stored object that an inserted object replaces, when there is one.
		/// </summary>
		protected BaseBusinessObject _OriginalObject;

		private static System.Collections.Concurrent.ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();

		/// <summary>
		/// Per type: which properties may be written; derived types keep their own table.
		/// </summary>
		protected virtual System.Collections.Concurrent.ConcurrentDictionary<string, bool> getWriteInPropertyTable()
		{
			return _canWriteInPropertyTable;
		}

		public virtual void DisableRemovingFromCache(bool onlyInternals)
		{
			if (!onlyInternals)
				_removeFromCacheDisabled = true;
		}

		public bool HasOriginalObject()
		{
			return _OriginalObject != null;
		}

		public BaseBusinessObject GetOriginalObject()
		{
			return _OriginalObject;
		}

		/// <summary>
		/// The property path of the object within the row it was loaded from; empty for the row's own object.
		/// </summary>
		protected string GetThisPropertyName()
		{
			if (string.IsNullOrEmpty(_ThisPropertyName) || _ThisPropertyName == "this")
				return string.Empty;
			return _ThisPropertyName;
		}

		/// <summary>
		/// True when the loaded row also holds the data of the property.
		/// </summary>
		protected bool IsExistsPropertyObjectData(string propertyName)
		{
			return _ObjectData != null && _ObjectData.Tables.Exists(t => string.Equals(t.Property, propertyName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Reads the stored values again; changes not saved are dropped.
		/// </summary>
		public virtual void Refresh()
		{
			if (PrimaryKey == Int32.MinValue) return;
			Load("*", new[] { GetPrimaryKeyLabel() }, new object[] { Attributes.GetLongPrimaryKey() });
		}

		public virtual async Task RefreshAsync()
		{
			if (PrimaryKey == Int32.MinValue) return;
			BusinessConfig.BusinessObjectConfig config = GetConfigOrThrow();
			MicroCore.DataList rows = await Get_Module().ReadListAsync(CommandType.Text,
				"SELECT * FROM " + config.Table + " WHERE " + GetPrimaryKeyLabel() + " = @k0", new[] { new SqlParameter("@k0", Attributes.GetLongPrimaryKey()) }, config.Name);
			if (rows.Count == 0)
				throw new Exceptions.EdbItmNotExists(GetType().Name + " not found: " + PrimaryKey);
			AssignDataFromMicroCore(new MicroCore.BaseData { Data = rows[0], Attributes = Attributes });
			_PrevValues.Clear();
		}

		/// <summary>
		/// Sets the primary key from a row read for the object.
		/// </summary>
		protected void SetPrimaryKey(MicroCore.ObjectData data)
		{
			int idx;
			if (data.ColumnMapping.TryGetValue((_lPrefix.Length > 0 ? _lPrefix + "_" : string.Empty) + GetPrimaryKeyLabel().ToLower(), out idx) && data[idx] != null && data[idx] != DBNull.Value)
				Attributes.SetPrimaryKey(Convert.ToInt64(data[idx]));
		}

		/// <summary>
		/// Keeps the row of the object in the core's cache for twenty minutes.
		/// </summary>
		protected void SaveDataToCache(MicroCore.ObjectData data)
		{
			_BusinessCore.Cache.Add(GetType().FullName, PrimaryKey.ToString(), data, 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
		}

		/// <summary>
		/// Loads the object by its key, from the cached row when there is one.
		/// </summary>
		protected void LoadByPrimaryKey(int PK)
		{
			MicroCore.ObjectData data = _BusinessCore.Cache.Get(GetType().FullName, PK.ToString(), 0, 0, 0, 0, 0) as MicroCore.ObjectData;
			if (data != null)
				AssignDataFromMicroCore(new MicroCore.BaseData { Data = data, Attributes = Attributes });
			else
				Load("*", new[] { GetConfigOrThrow().PrimaryKeyColumn.Name }, new object[] { PK });
		}

		#endregion

		#region Attribute fields

		private FieldInfo GetAttributeField(BusinessConfig.MappedColumn col)
		{
			return Attributes.GetType().GetField(col.Property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
		}

		private object GetField(BusinessConfig.MappedColumn col)
		{
			FieldInfo f = GetAttributeField(col);
			return f != null ? f.GetValue(Attributes) : null;
		}

		private void SetField(BusinessConfig.MappedColumn col, long value)
		{
			FieldInfo f = GetAttributeField(col);
			if (f != null)
				f.SetValue(Attributes, Convert.ChangeType(value, Nullable.GetUnderlyingType(f.FieldType) ?? f.FieldType));
		}

		/// <summary>
		/// The stored form of an attribute value: the empty markers (Int32.MinValue, DATETIME_NULL_VALUE, null) are NULL.
		/// </summary>
		internal static object ToDbValue(object value)
		{
			if (value == null) return DBNull.Value;
			if (value is int && (int)value == Int32.MinValue) return DBNull.Value;
			if (value is long && (long)value == Int32.MinValue) return DBNull.Value;
			if (value is DateTime && (DateTime)value == DatabaseLayer.DBEngine.DATETIME_NULL_VALUE) return DBNull.Value;
			if (value is Enum) return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
			return value;
		}

		#endregion
	}
}
