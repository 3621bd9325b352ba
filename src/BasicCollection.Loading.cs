/*
 * Loads a collection's items on first read by wrapping its named query's SQL, adding the owner-key
 * filter and the DynamicSql filter and ordering, and building one object per row by reflection. It
 * also tracks removed items and saves them with the rest. Count, the indexer, GetItems and the
 * async getters all go through EnsureLoaded or EnsureLoadedAsync. These read once, until a filter
 * or ordering change clears _Loaded and _List. The set and remove filter methods always change
 * ViewFilter and DynamicSql together. ViewFilter's single-valued equality conditions become the
 * constraint values given to each loaded item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Loading of a collection by its named query with the filter and ordering set on it, and saving of its items.
	/// </summary>
	public partial class BasicCollection
	{
		protected BusinessCore _BusinessCore;
		private QueryConfig _Query;
		private string _Name;
		/// <summary>
		/// Set by MustLoad before the read; only FilterChanged clears it again, which makes the
		/// next read query once more.
		/// </summary>
		private bool _Loaded;
		/// <summary>
		/// Items in load and insertion order; reading this field directly skips loading, so the
		/// methods here reach it after Count, List or EnsureLoaded.
		/// </summary>
		private ArrayList _List = new ArrayList();
		/// <summary>
		/// Removed items that were not INSERTED, already signed deleted; SaveCollection saves these
		/// first and takes each out after its save.
		/// </summary>
		private ArrayList _RemovedItems = new ArrayList();
		/// <summary>
		/// When set, Add also gives a new item to this collection if it lacks it, and Remove passes
		/// the removal on to it.
		/// </summary>
		private BasicCollection _selectedFromColl;
		private List<BasicCollection> _subSelections;
		private JSKeys _keys;
		private bool _removingFromCacheDisabled;

		public BasicCollection()
		{
		}

		public BasicCollection(BusinessCore inpBusinessCore, string inpName)
		{
			// Throws EConfigMissing when the BusinessConfig has no query of this name, so a
			// collection built this way always has one.
			_BusinessCore = inpBusinessCore;
			_Name = inpName;
			_Query = inpBusinessCore.Config.GetQuery(inpName);
			if (_Query == null)
				throw new EConfigMissing("Query " + inpName + " is not defined");
		}

		public BasicCollection(BusinessCore inpBusinessCore, string inpName, BaseBusinessObject owner)
			: this(inpBusinessCore, inpName)
		{
			// The owner's key filters the rows when the query has an OwnerColumn, and is written
			// into items on save.
			ParentObject = owner;
		}

		/// <summary>
		/// The objects of attributes already read, of the list's class.
		/// </summary>
		public BasicCollection(BusinessCore inpBusinessCore, MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject owner)
			: this(inpBusinessCore, objAttrsList)
		{
			ParentObject = owner;
		}

		/// <summary>
		/// An empty view of the same query and owner, filled by hand.
		/// </summary>
		public BasicCollection(BasicCollection inpCollection)
		{
			// Shares the source's query and owner but none of its items, filters or removals;
			// ManuallyFilled keeps it from ever loading.
			_BusinessCore = inpCollection._BusinessCore;
			_Name = inpCollection._Name;
			_Query = inpCollection._Query;
			ParentObject = inpCollection.ParentObject;
			ManuallyFilled = true;
		}

		public BusinessCore BusinessCore
		{
			get { return _BusinessCore; }
		}

		public BaseBusinessObject ParentObject { get; private set; }

		/// <summary>
		/// The filter of the view of the items.
		/// </summary>
		public DynamicQuery ViewFilter { get; } = new DynamicQuery();

		/// <summary>
		/// The filter and ordering sent to the database with the named query.
		/// </summary>
		public DynamicQuery DynamicSql { get; } = new DynamicQuery();

		/// <summary>
		/// True when the items are added by hand and nothing is loaded.
		/// </summary>
		public bool ManuallyFilled { get; set; }

		protected IList List
		{
			// Loads on first access, so protected readers see the query's rows and not an empty
			// list.
			get { EnsureLoaded(); return _List; }
		}

		public override int Count
		{
			get { EnsureLoaded(); return _List.Count; }
		}

		public override object this[int index]
		{
			get { return GetObject(index); }
		}

		public object GetObject(int index)
		{
			// Loads first; an index outside 0 to Count - 1 throws from the ArrayList.
			EnsureLoaded();
			return _List[index];
		}

		public async Task<int> GetCountAsync()
		{
			await EnsureLoadedAsync();
			return _List.Count;
		}

		public async Task<object> GetObjectAsync(int index)
		{
			await EnsureLoadedAsync();
			return _List[index];
		}

		public BaseBusinessObjectList GetItems()
		{
			// Count loads only on its first call in the loop; entries that are not business
			// objects come out as null.
			BaseBusinessObjectList res = new BaseBusinessObjectList();
			for (int i = 0; i < Count; i++)
				res.Add(_List[i] as BaseBusinessObject);
			return res;
		}

		public async Task<BaseBusinessObjectList> GetItemsAsync()
		{
			await EnsureLoadedAsync();
			return GetItems();
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerates a copy, so adding or removing items inside a foreach does not break the
			// loop.
			return GetItems().GetEnumerator();
		}

		public BasicCollection GetView()
		{
			// Calls the runtime type's constructor that takes a BasicCollection, public or not, so
			// a derived class needs one; the view starts empty.
			BasicCollection view = (BasicCollection)Activator.CreateInstance(GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
			view.ManuallyFilled = true;
			return view;
		}

		#region Items

		public void Add(BaseBusinessObject businessObject)
		{
			// Validity checking is asked for by default.
			Add(businessObject, true);
		}

		public virtual void Add(BaseBusinessObject businessObject, bool checkValidity)
		{
			// AddEx loads the stored rows first, so the new item follows them and is not joined by
			// a later first load.
			AddEx(businessObject);
			AddToSubSelections(businessObject);
			// The other collection gets the item only if it lacks it; this collection itself takes
			// duplicates.
			if (_selectedFromColl != null && !_selectedFromColl.List.Contains(businessObject))
				_selectedFromColl.AddEx(businessObject);
		}

		internal void AddEx(BaseBusinessObject item)
		{
			EnsureLoaded();
			_List.Add(item);
			// An item already owned by another collection keeps that owner.
			if (item != null && item.ParentCollection == null)
				item.ParentCollection = this;
		}

		/// <summary>
		/// Takes the item out; a stored item is marked deleted and deleted when the collection is saved.
		/// An item that is not in the collection is left alone; a view passes the removal to its source.
		/// </summary>
		public virtual void Remove(BaseBusinessObject item)
		{
			EnsureLoaded();
			// Items not in the collection are ignored, so removing twice does nothing the second
			// time.
			if (!_List.Contains(item)) return;
			_List.Remove(item);
			// An INSERTED item is only dropped; any other is signed deleted, unless it already is,
			// and kept for SaveCollection to save.
			if (item != null && item.SaveState != EnumSaveState.INSERTED)
			{
				if (!item.IsSignedAsDeleted)
					item.SignedAsDeleted(false);
				_RemovedItems.Add(item);
			}
			if (_selectedFromColl != null) _selectedFromColl.Remove(item);
		}

		public void Remove(BaseBusinessObjectList items)
		{
			foreach (BaseBusinessObject item in items)
				if (item != null && List.Contains(item))
					Remove(item);
		}

		internal virtual IInShopItem FindByCode(string code)
		{
			for (int i = 0; i < Count; i++)
			{
				BaseBusinessObject bo = _List[i] as BaseBusinessObject;
				// Returns the first item whose Code value, as a string, matches ignoring case
				// under the current culture; null when none does.
				if (bo != null && string.Equals(Convert.ToString(bo.GetValue("Code")), code, StringComparison.CurrentCultureIgnoreCase))
					return bo;
			}
			return null;
		}

		public virtual void DisableRemovingFromCache()
		{
			_removingFromCacheDisabled = true;
		}

		#endregion

		#region Loading

		private string BuildSql(List<SqlParameter> pars)
		{
			// The named query is wrapped as a derived table q so filters and ordering apply to its
			// columns. Example: OwnerColumn OrderID, owner key 42, no filter and no ordering give
			// SELECT * FROM (Sql) q WHERE OrderID = @owner ORDER BY OrderBy, with @owner = 42.
			string sql = "SELECT * FROM (" + _Query.Sql + ") q";
			List<string> where = new List<string>();
			if (!string.IsNullOrEmpty(_Query.OwnerColumn) && ParentObject != null)
			{
				where.Add(_Query.OwnerColumn + " = @owner");
				pars.Add(new SqlParameter("@owner", ParentObject.LongPrimaryKey));
			}
			// The filter adds its own parameters to pars; an empty result adds no condition.
			string filter = DynamicSql.FilterRoot.ToSql(pars);
			if (filter.Length > 0) where.Add(filter);
			if (where.Count > 0) sql += " WHERE " + string.Join(" AND ", where);
			// Ordering set by setOrdering replaces the query's OrderBy instead of adding to it.
			string order = DynamicSql.Ordering.Count > 0 ? DynamicSql.Ordering.ToSql() : _Query.OrderBy;
			if (!string.IsNullOrEmpty(order)) sql += " ORDER BY " + order;
			return sql;
		}

		/// <summary>
		/// False when there is nothing to read: a view, or the items of an owner that is not stored yet.
		/// </summary>
		private bool MustLoad()
		{
			// _Loaded is set before the read and before the owner test, so later calls return
			// false until FilterChanged resets it.
			if (_Loaded || ManuallyFilled || _Query == null) return false;
			_Loaded = true;
			// An owner key of Int32.MinValue marks an owner that is not stored, so nothing is read
			// for its items.
			return !(ParentObject != null && !string.IsNullOrEmpty(_Query.OwnerColumn) && ParentObject.PrimaryKey == Int32.MinValue);
		}

		private void EnsureLoaded()
		{
			if (!MustLoad()) return;
			List<SqlParameter> pars = new List<SqlParameter>();
			string sql = BuildSql(pars);
			// Rows are read as text SQL through the module under the collection's name, and Fill
			// appends them.
			Fill(Get_Module().ReadList(CommandType.Text, sql, pars.ToArray(), _Name));
		}

		private async Task EnsureLoadedAsync()
		{
			if (!MustLoad()) return;
			List<SqlParameter> pars = new List<SqlParameter>();
			string sql = BuildSql(pars);
			// Same steps as EnsureLoaded, awaiting the read.
			Fill(await Get_Module().ReadListAsync(CommandType.Text, sql, pars.ToArray(), _Name));
		}

		public async Task ReadItemsAsync(int count)
		{
			await EnsureLoadedAsync();
		}

		private void Fill(MicroCore.DataList rows)
		{
			// Looks up the item class by the query's ObjectName in this assembly's BusinessLayer
			// namespace; throwOnError true makes a missing class throw TypeLoadException.
			Type itemType = typeof(BasicCollection).Assembly.GetType("Quaretix.InShop.BusinessLayer." + _Query.ObjectName, true);
			// Each item class needs a constructor taking BusinessCore, ObjectData and string,
			// public or not.
			ConstructorInfo ctor = itemType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
				new[] { typeof(BusinessCore), typeof(MicroCore.ObjectData), typeof(string) }, null);
			// Keeps the first EQ value per constraint name, ignoring case, when it is not null and
			// its group is AND-bound or holds one value. setFilterCondition's single-value AND
			// groups qualify; the two-value OR group of setBoolFilterConditionNullable with false
			// does not. Every loaded item shares this one dictionary.
			Dictionary<string, object> constraints = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach (WhereFilterValue v in ViewFilter.FilterRoot.AllValues())
				if (v.CompareOperator == EnumCompareOperator.EQ && v.Value != null && !constraints.ContainsKey(v.ConstraintConfig.Name)
					&& (v.Parent.BindOperator == EnumBindOperator.AND || v.Parent.AllValues().Count() == 1))
					constraints.Add(v.ConstraintConfig.Name, v.Value);
			foreach (MicroCore.ObjectData row in rows)
			{
				BaseBusinessObject item;
				// Unwraps the constructor's own exception so callers see it and not
				// TargetInvocationException.
				try
				{
					item = (BaseBusinessObject)ctor.Invoke(new object[] { _BusinessCore, row, "this" });
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException;
				}
				item.ParentCollection = this;
				item._ConstraintValues = constraints;
				_List.Add(item);
			}
		}

		internal virtual MicroCore.BaseModule Get_Module()
		{
			// Overridable; by default rows come from the core's base module.
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}

		/// <summary>
		/// Drops the loaded items so that the next read loads them with the current filter.
		/// </summary>
		private void FilterChanged()
		{
			// Manually filled collections and views keep their items, since they have nothing to
			// reload.
			if (!ManuallyFilled)
			{
				_Loaded = false;
				_List.Clear();
			}
		}

		#endregion

		#region Filter and ordering

		private ConstraintDef GetConstraintOrThrow(string constraintName)
		{
			// Unknown constraint names throw EConfigMissing, before any filter is touched.
			ConstraintDef res = _BusinessCore.Config.GetConstraint(constraintName);
			if (res == null)
				throw new EConfigMissing(string.Format("Constraint {0} is not defined", constraintName));
			return res;
		}

		public void removeFilterCondition(string constraintName)
		{
			// Both filters are cleared together, because the set methods always fill them
			// together.
			foreach (DynamicQuery q in new[] { ViewFilter, DynamicSql })
			{
				WhereFilterValue v;
				while ((v = q.FilterRoot.IsAppliedConstr(constraintName, EnumCompareOperator.EQ)) != null)
				{
					// A value directly under the root is removed alone. A value inside a group
					// removes the whole group, such as both values of a nullable bool OR group.
					// The loop repeats until IsAppliedConstr finds no EQ condition left.
					if (v.Parent == q.FilterRoot) { v.Parent.RemoveValue(v); continue; }
					q.FilterRoot.RemoveFilterOperator(v.Parent);
				}
			}
			// Drops loaded items once, after both filters have changed.
			FilterChanged();
		}

		/// <summary>
		/// The constraint equals the value; a null value removes the condition.
		/// </summary>
		public void setFilterCondition(string constraintName, object value)
		{
			ConstraintDef constraint = GetConstraintOrThrow(constraintName);
			removeFilterCondition(constraintName);
			// The old condition is already gone, so null only clears it. The items were dropped by
			// removeFilterCondition, and the next read uses the value added below.
			if (value == null) return;
			value = convertValueForConstraint(value, constraint);
			foreach (DynamicQuery q in new[] { ViewFilter, DynamicSql })
				q.FilterRoot.AddFilterOperator(EnumBindOperator.AND).AddFilterValue(constraint).Value = value;
		}

		/// <summary>
		/// True: the column is 1; false: the column is 0 or NULL.
		/// </summary>
		public void setBoolFilterConditionNullable(string constraintName, bool value)
		{
			ConstraintDef constraint = GetConstraintOrThrow(constraintName);
			removeFilterCondition(constraintName);
			foreach (DynamicQuery q in new[] { ViewFilter, DynamicSql })
			{
				// true gives one AND group, column = true; false gives an OR group of false and
				// null, so 0 and NULL both match.
				FilterBindOperator group = q.FilterRoot.AddFilterOperator(value ? EnumBindOperator.AND : EnumBindOperator.OR);
				group.AddFilterValue(constraint).Value = value;
				if (!value)
					group.AddFilterValue(constraint).Value = null;
			}
		}

		/// <summary>
		/// Orders the items by the constraint's column, descending when asked.
		/// </summary>
		public void setOrdering(string constraintName, bool descending)
		{
			ConstraintDef constraint = GetConstraintOrThrow(constraintName);
			// Replaces any earlier ordering, so only one constraint orders at a time.
			DynamicSql.Ordering.Clear();
			DynamicSql.Ordering.Add(new KeyValuePair<ConstraintDef, bool>(constraint, descending));
			FilterChanged();
		}

		#endregion

		#region Saving

		public EnumSaveState GetTotalSaveState()
		{
			// Removals alone count as a change, even when every remaining item is unchanged.
			if (_RemovedItems.Count > 0) return EnumSaveState.UPDATED;
			for (int i = 0; i < _List.Count; i++)
			{
				BaseBusinessObject bo = _List[i] as BaseBusinessObject;
				if (bo == null) continue;
				EnumSaveState s = bo.GetTotalSaveState();
				// Any item whose total state is other than UNCHANGED or UNREAD makes the whole
				// collection UPDATED.
				if (s != EnumSaveState.UNCHANGED && s != EnumSaveState.UNREAD) return EnumSaveState.UPDATED;
			}
			return EnumSaveState.UNCHANGED;
		}

		public void SaveCollection()
		{
			SaveCollection(false);
		}

		/// <summary>
		/// Deletes the removed items and saves the others, giving new items the key of the collection's owner;
		/// items signed as deleted leave the collection when they are deleted.
		/// </summary>
		public void SaveCollection(bool checkVersion)
		{
			// Removed items are saved first, over a copy, because each is taken out of
			// _RemovedItems as it goes; if a save throws, that item and the rest stay queued.
			foreach (BaseBusinessObject bo in _RemovedItems.Cast<BaseBusinessObject>().ToList())
			{
				bo.Save(checkVersion);
				_RemovedItems.Remove(bo);
			}
			foreach (BaseBusinessObject bo in _List.OfType<BaseBusinessObject>().ToList())
			{
				// The owner key is set before saving, so new items are stored under the owner.
				AssignOwnerKey(bo);
				// Read before Save; items that were signed deleted leave _List after their save.
				bool deleted = bo.IsSignedAsDeleted;
				bo.Save(checkVersion);
				if (deleted) _List.Remove(bo);
			}
		}

		public async Task SaveCollectionAsync(bool checkVersion)
		{
			foreach (BaseBusinessObject bo in _RemovedItems.Cast<BaseBusinessObject>().ToList())
			{
				await bo.SaveAsync(checkVersion);
				_RemovedItems.Remove(bo);
			}
			foreach (BaseBusinessObject bo in _List.OfType<BaseBusinessObject>().ToList())
			{
				AssignOwnerKey(bo);
				bool deleted = bo.IsSignedAsDeleted;
				await bo.SaveAsync(checkVersion);
				if (deleted) _List.Remove(bo);
			}
		}

		private void AssignOwnerKey(BaseBusinessObject bo)
		{
			// Applies only when the query has an OwnerColumn and the owner is stored (key not
			// Int32.MinValue); otherwise items keep their own owner value.
			if (ParentObject != null && _Query != null && !string.IsNullOrEmpty(_Query.OwnerColumn) && ParentObject.PrimaryKey != Int32.MinValue)
				bo.AssignOwnerKey(_Query.OwnerColumn, ParentObject.LongPrimaryKey);
		}

		#endregion

		#region Exchange

		protected bool IsCombinedPropertyKeySupported()
		{
			// Combined property keys are off for every collection here; these three checks return
			// false.
			return false;
		}

		protected bool getIsCombinedPropertyKeyEnabled()
		{
			return false;
		}

		protected bool getCanUseCombinedPropertyKey()
		{
			return false;
		}

		protected virtual MissingKeyImportMode GetDefaultMissingKeyImportMode(Type keyType)
		{
			// The default ERROR makes RaiseErrorOrContinueWhenMissingKey throw for every key type
			// unless overridden.
			return MissingKeyImportMode.ERROR;
		}

		protected virtual bool IsSpecialAssociateUniqueIDForExchange(string property, XmlNode element, ref string uniqueID)
		{
			// Returns false and leaves the ref value untouched; the next hook does the same.
			return false;
		}

		protected virtual bool IsSpecialUniqueIDForExchange(string property, XmlNode element, ref object value)
		{
			return false;
		}

		private static FulltextOptions fillFulltextOptions()
		{
			return new FulltextOptions();
		}

		private partial class BindIdentity
		{
			private static object GetDefaultValue(List<KeyValuePair<string, object>> defPropertyValues, string name)
			{
				// Returns the value of the first entry whose key matches the name ignoring case;
				// null when the list is null or the name is not found.
				if (defPropertyValues == null) return null;
				foreach (var kv in defPropertyValues)
					if (string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase))
						return kv.Value;
				return null;
			}

			/// <summary>
			/// What to do with a key the import does not know: the collection's mode for the key type; ERROR throws.
			/// </summary>
			private MissingKeyImportMode RaiseErrorOrContinueWhenMissingKey(BusinessCore businessCore, BasicCollection collection, Type collItemType, Type keyType, string uniqueID)
			{
				// Any mode other than ERROR is returned for the caller to act on; ERROR throws
				// with the key type, the ID and the item type in the message.
				MissingKeyImportMode mode = GetDefaultMissingKeyImportMode(keyType);
				if (mode == MissingKeyImportMode.ERROR)
					throw new EExchangeItemMissing(keyType.Name + " '" + uniqueID + "' of " + collItemType.Name + " not found");
				return mode;
			}
		}

		#endregion
	}
}
