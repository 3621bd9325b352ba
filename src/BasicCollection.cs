/*
 * Extends the business collection with import, filter, save-tracking and selection helpers. While
 * importing, BindIdentity reads each bound property from an XML element or from an object, turns
 * external unique IDs into internal IDs through the BusinessCore lookups, and compares the
 * resulting value rows. The filter setters build OR groups and mirror them into both the
 * ViewFilter and DynamicSql filter trees. Change tracking walks the live items and _RemovedItems
 * to emit key-path SaveInfo entries. Key selections create manually filled views, record their
 * source in _selectedFromColl, and register in _subSelections so that items added later reach
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Xml;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.DataExchangeConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;
using Quaretix.InShop.Modules;
using Quaretix.InShop.BusinessLayer.Compact;

namespace Quaretix.InShop.BusinessLayer
{
	public partial class BasicCollection :
		Quaretix.InShop.Modules.InShopCollection, Quaretix.InShop.Modules.IInShopCollection
	{
		/// <summary>
		/// Static, so every collection instance on every thread shares one dictionary;
		/// ConcurrentDictionary allows concurrent reads and writes without an outside lock.
		/// </summary>
		static protected ConcurrentDictionary<Type, bool> _ContainsProductDataByType = new ConcurrentDictionary<Type, bool>();

		#region TreeIndexes class ...............................

		/// <summary>
		/// Pairs a property name with a Hashtable of indexes and caches the lowercase form of the
		/// name.
		/// </summary>
		private class TreeIndexes
		{
			private string _PropertyName;
			public string PropertyName
			{
				get { return _PropertyName;	}
				set
				{
					_PropertyName = value;
					// Clears the cached lowercase name so LPropertyName computes it again from the
					// new value.
					_lPropertyName = null;
				}
			}
			private string _lPropertyName;
			public string LPropertyName
			{
				// Lowercases lazily on first read; PropertyName must be set before this is read,
				// or ToLower is called on null.
				get { if ( _lPropertyName == null ) _lPropertyName = _PropertyName.ToLower(); return _lPropertyName; }
			}
			private Hashtable _Indexes = new Hashtable();
			public Hashtable Indexes
			{
				get { return _Indexes; }
				set { _Indexes = value; }
			}
		}
		#endregion

		#region ItemEventArgs class ...............................

		public class ItemEventArgs : EventArgs
		{
			public BaseBusinessObject Item { get; set; }
		}
		#endregion

		#region AssignItemsEventArgs class .................................
		public class AssignItemsEventArgs : EventArgs
		{
			/// <summary>
			/// Starts at 0, so handlers that never set it report the first position.
			/// </summary>
			int _ActiveIndex = 0;
			public int ActiveIndex
			{
				get { return _ActiveIndex; }
				set { _ActiveIndex = value; }
			}
		}
		#endregion

		/// <summary>
		/// Filled once when the type is initialised and shared by every instance.
		/// </summary>
		private static FulltextOptions _fulltextOptions = fillFulltextOptions();

		private partial class BindIdentity
		{
			/// <summary>
			/// Holds parallel arrays (pInfos, mpC, pAssocInfos, ISObjectTypes) indexed by the same
			/// position; Values and IsInsertedValues are always sized to pInfos.Length to match
			/// them.
			/// </summary>
			public BindMask bindMask;
			public object[] Values;
			public bool[] IsInsertedValues;
			private BusinessCore _Core;
			private BasicCollection _Collection;
			public bool IsDeleted = false;


			public BindIdentity( BusinessCore Core, BasicCollection Collection )
			{
				_Core = Core;
				_Collection = Collection;
			}
			public bool Compare( object[] cValues )
			{
				return Compare( cValues, false );
			}

			/// <summary>
			/// Compares the stored row with a candidate position by position; cValues must be at
			/// least as long as Values. With emptyAllowed, any position where either side is null
			/// is skipped. A stored null only matches a null candidate or Int32.MinValue, which
			/// counts as empty. Strings match case-insensitively. A stored 3.0 and a candidate 3
			/// fail Equals, since a boxed double never equals a boxed int, but pass through
			/// CompareNumbers.
			/// </summary>
			public bool Compare( object[] cValues, bool emptyAllowed )
			{
				for( int i=0; i<Values.Length; i++ )
				{
					if ( !emptyAllowed || (cValues[i]!=null && Values[i]!=null) )
					{
						if ( Values[i] == null )
						{
							if ( cValues[i] != null )
							{
								if ( !(cValues[i] is Int32) || (Int32)cValues[i] != Int32.MinValue )
									return false;
							}
						}
						else
						{
							// Replaces the stored string with a Guid in place, so this and later
							// comparisons see a Guid; new Guid throws FormatException if the text
							// is not in Guid form.
							if ( cValues[i] is Guid && Values[i] is string )
								Values[i] = new Guid( Values[i].ToString() );
							if ( cValues[i] is string && Values[i] is string )
							{
								string s1 = cValues[i] as string;
								string s2 = Values[i] as string;
								if ( string.Compare( s1, s2, true )!=0 )
									return false;
							}
							else
							{
								if ( !Values[i].Equals( cValues[i] ) )
								{
									if ( Values[i] is Double && cValues[i] is Int32 )
									{
										if ( !CompareNumbers( (double)Values[i], (Int32)cValues[i] ) )
											return false;
									}
									else if ( Values[i] is Int32 && cValues[i] is Double )
									{
										if ( !CompareNumbers( (double)cValues[i], (Int32)Values[i] ) )
											return false;
									}
									else
										return false;
								}
							}
						}
					}
				}
				return true;
			}

			/// <summary>
			/// Widens the int to double and tests exact equality, so 2.0 against 2 matches but 2.5
			/// against 2 does not.
			/// </summary>
			private bool CompareNumbers( double v1, int v2 )
			{
				double ve = v2;
				return v1.Equals( ve );
			}

			/// <summary>
			/// Reads every bound property by reflection; the new IsInsertedValues array is all
			/// false, so no value counts as inserted.
			/// </summary>
			public void LoadObjectValues( BaseBusinessObject baseobject )
			{
				Values = new object[ bindMask.pInfos.Length ];
				IsInsertedValues = new bool[ bindMask.pInfos.Length ];
				for( int i=0; i<bindMask.pInfos.Length; i++ )
					Values[ i ] = bindMask.pInfos[ i ].GetValue( baseobject, null );
			}

			protected virtual MissingKeyImportMode GetDefaultMissingKeyImportMode(Type keyType)
			{
				return _Collection.GetDefaultMissingKeyImportMode(keyType);
			}

			/// <summary>
			/// Fills Values from the element's child nodes, one per bound property. Comment nodes
			/// return true and leave Values untouched. Foreign-key properties are read as a
			/// UniqueID attribute and mapped to an internal ID. Plain properties come from a
			/// default, from the special-ID hook, or from the parsed node text. The result starts
			/// as true and becomes false when a plain property ends up null, or when the
			/// missing-key branch sets it false.
			/// </summary>
			public bool LoadValues( XmlNode element, BusinessCore businessCore, Type collItemType, bool createISObjectsEnabled, List<KeyValuePair<string,object>> defPropertyValues )
			{
				if ( element.NodeType == XmlNodeType.Comment )
					return true;

				bool errorOccured = true;
				Values = new object[ bindMask.pInfos.Length ];
				IsInsertedValues = new bool[ bindMask.pInfos.Length ];

				for( int propIdx = 0; propIdx < bindMask.pInfos.Length; propIdx++ )
				{
					PropertyInfo pInfo = bindMask.pInfos[ propIdx ];
					XmlNode valueNode;
					string uniqueID;
					if ( bindMask.mpC[propIdx].AssocPropertyByForeignKey != string.Empty )
					{
						// The association's child node is looked up by the foreign-key name, not
						// by the property name.
						valueNode = StaticFunctions.GetNode( element, bindMask.mpC[propIdx].AssocPropertyByForeignKey );
						if ( valueNode == null )
						{
							uniqueID = null;

							if ( uniqueID == null )
							{
								// The collection hook may supply the unique ID when the node is
								// absent; failing that, a nullable key becomes null, and any other
								// key throws EExchangeItemMissing.
								if ( _Collection.IsSpecialAssociateUniqueIDForExchange( bindMask.mpC[propIdx].AssocPropertyByForeignKey, element, ref uniqueID ) )
								{
									Values[ propIdx ] = uniqueID;
								}
								else if ( bindMask.mpC[propIdx].IsNullableKey )
									Values[ propIdx ] = null;
								else
									throw new EExchangeItemMissing( bindMask.mpC[propIdx].AssocPropertyByForeignKey + " not exist in Xml. Not found in collection " + element.Name + "!" );
							}
						}
						else
							uniqueID = StaticFunctions.GetAttributeValue( valueNode, "UniqueID", string.Empty );

						if ( uniqueID != null )
						{
							Hashtable assocCollItems = null;
							// Ordinary associations look up the external-to-internal ID table by
							// the associated type's name; ISObject associations look it up by
							// ISObjectTypeEnum instead.
							if ( bindMask.pAssocInfos[propIdx].PropertyType != typeof( ISObject ) )
								assocCollItems = businessCore.GetIDsForExternalID( bindMask.pAssocInfos[propIdx].PropertyType.Name );
							else
							{
								ISObjectTypeEnum isObjectType = bindMask.ISObjectTypes[ propIdx ];
								// When the bind mask fixes no type, the type is read from the
								// node's ISObjectType attribute; if that attribute is empty, it
								// stays NotDefined.
								if ( isObjectType == ISObjectTypeEnum.NotDefined )
								{
									string s = StaticFunctions.GetAttributeValue( valueNode, "ISObjectType" );
									if(!string.IsNullOrEmpty(s))
									{
										isObjectType = (ISObjectTypeEnum)
											StaticFunctions.ConvertToSystemType( s, typeof(ISObjectTypeEnum));
									}
								}
								assocCollItems =
									businessCore.GetISObjectIDsForExternalID( isObjectType );
							}

							// A known external ID is replaced by the internal ID that the table
							// maps it to.
							if ( assocCollItems.ContainsKey( uniqueID ) )
							{
								Values[ propIdx ] = assocCollItems[ uniqueID ];
							}
							else
							{
								Values[ propIdx ] = null;
								bool insertNew = false;
								// A node with no children or an empty ID leaves the value null,
								// and RaiseErrorOrContinueWhenMissingKey decides the outcome:
								// CREATENEW marks the slot as inserted, any other result falls
								// back to the computed flag.
								if ( ( valueNode != null && valueNode.ChildNodes.Count == 0 ) || string.IsNullOrEmpty( uniqueID ) )
								{
									errorOccured = createISObjectsEnabled && valueNode.ChildNodes.Count > 0;
									var b = RaiseErrorOrContinueWhenMissingKey( businessCore, _Collection, collItemType, bindMask.pAssocInfos[propIdx].PropertyType, uniqueID );
									if(b == MissingKeyImportMode.CREATENEW)
										insertNew = true;
									else
										insertNew = errorOccured;
									IsInsertedValues[ propIdx ] = insertNew;
								}
								else
								{
									// Otherwise the raw external ID is kept as the value and the
									// slot is flagged as inserted.
									Values[ propIdx ] = uniqueID;
									IsInsertedValues[ propIdx ] = true;
								}
							}
						}
					}
					else
					{
						// The default is applied first, so a missing node is tolerated; a node
						// that is present overwrites it.
						object defValue = GetDefaultValue( defPropertyValues, pInfo.Name );
						if ( defValue != null )
							Values[ propIdx ] = defValue;

						// The slot is passed by ref so the hook can write straight into Values;
						// when it returns true, the XML lookup is skipped.
						if ( !_Collection.IsSpecialUniqueIDForExchange( bindMask.mpC[propIdx].Property, element, ref Values[ propIdx ] ) )
						{
							valueNode = StaticFunctions.GetNode( element, bindMask.mpC[propIdx].Property );
							if ( valueNode == null )
							{
								if ( defValue == null )
									throw new EExchangeItemMissing( "Property '" + bindMask.mpC[propIdx].Property + "' of object '" + element.Name + "' not found in Xml!" );
							}
							else
								Values[ propIdx ] = XmlFormatter.Parse( valueNode.InnerText, bindMask.pInfos[ propIdx ].PropertyType );

							// Parsing can leave a string for a Guid property, so a non-empty
							// string is converted here; an empty string stays as it is.
							if ( bindMask.pInfos[ propIdx ].PropertyType == typeof( Guid ) && Values[ propIdx ] != null && Values[ propIdx ] is string && Values[ propIdx ].ToString() != string.Empty )
								Values[ propIdx ] = new Guid( Values[ propIdx ].ToString() );

							if ( Values[propIdx] == null )
								errorOccured = false;
						}
					}
				}
				return errorOccured;
			}
		}

		/// <summary>
		/// Builds an IN-style condition: one OR group of EQ comparisons per value, added to both
		/// the ViewFilter and DynamicSql trees. Example: enum values with underlying numbers 1 and
		/// 3 give OR(c = 1, c = 3). The constraint lookup throws EConfigMissing before any tree is
		/// changed. An existing group found by IsAppliedConstr is removed through its Parent, so
		/// calling again replaces the group rather than stacking another one. An empty sequence
		/// still adds an empty OR group.
		/// </summary>
		public void setFilterConditionIn( string constraintName, IEnumerable<Enum> values )
		{
			var filterValue1 = ( ViewFilter.FilterRoot as FilterBindOperator ).IsAppliedConstr( constraintName, EnumCompareOperator.EQ );
			var filterValue2 =  ( DynamicSql.FilterRoot as FilterBindOperator ).IsAppliedConstr( constraintName, EnumCompareOperator.EQ );
			ConstraintDef fieldConstraint = _BusinessCore.Config.GetConstraint( constraintName );
			if ( fieldConstraint == null )
				throw new EConfigMissing( string.Format( "Constraint {0} is not defined", constraintName ) );

			if ( filterValue1 != null )
				( ViewFilter.FilterRoot as FilterBindOperator ).RemoveFilterOperator( filterValue1.Parent );
			if ( filterValue2 != null )
				( DynamicSql.FilterRoot as FilterBindOperator ).RemoveFilterOperator( filterValue2.Parent );

			FilterBindOperator fcb1 = ( ViewFilter.FilterRoot as FilterBindOperator ).AddFilterOperator( EnumBindOperator.OR );
			FilterBindOperator fcb2 = ( DynamicSql.FilterRoot as FilterBindOperator ).AddFilterOperator( EnumBindOperator.OR );

			foreach ( var val in values )
			{
				EnumCompareOperator op = EnumCompareOperator.EQ;

				filterValue1 = fcb1.AddFilterValue( fieldConstraint );
				filterValue1.CompareOperator = op;
				filterValue2 = fcb2.AddFilterValue( fieldConstraint );
				filterValue2.CompareOperator = op;
				// Values go in as Int16 for "smallint" constraints and as Int32 otherwise, so a
				// non-numeric value makes Convert throw.
				if(fieldConstraint.ConstraintType == "smallint")
				{
					filterValue1.Value = Convert.ToInt16(val);
					filterValue2.Value = Convert.ToInt16(val);
				}
				else
				{
					filterValue1.Value = Convert.ToInt32(val);
					filterValue2.Value = Convert.ToInt32(val);
				}
			}
		}

		/// <summary>
		/// Applies one value to two constraints, with no third.
		/// </summary>
		public void setOrFilterCondition( string constraintName1, string constraintName2, object value )
		{
			setOrFilterCondition( constraintName1, constraintName2, null, value );
		}

		/// <summary>
		/// Only Enum values change; a "smallint" constraint gives Int16 and everything else,
		/// including a null constraint, gives Int32. Example: an enum member whose value is 2, with
		/// a smallint constraint, becomes (short)2.
		/// </summary>
		private object convertValueForConstraint(object value, ConstraintDef constraint)
		{
			if(value is Enum)
			{
				if(constraint != null && constraint.ConstraintType == "smallint")
					value = Convert.ToInt16(value );
				else
					value = Convert.ToInt32(value );
			}
			return value;
		}

		/// <summary>
		/// Only ViewFilter is searched for existing EQ conditions. If the first two exist, a null
		/// value removes their group from ViewFilter and a non-null value is written into the
		/// existing entries. Otherwise, a non-null value creates matching OR groups in both trees,
		/// and a null value does nothing.
		/// </summary>
		public void setOrFilterCondition( string constraintName1, string constraintName2, string constraintName3, object value )
		{
			WhereFilterValue filterValue1, filterValue2;
			WhereFilterValue filterValue3 = null;

			filterValue1 = ( ViewFilter.FilterRoot as FilterBindOperator ).IsAppliedConstr( constraintName1, EnumCompareOperator.EQ );
			filterValue2 = ( ViewFilter.FilterRoot as FilterBindOperator ).IsAppliedConstr( constraintName2, EnumCompareOperator.EQ );
			if(!string.IsNullOrEmpty(constraintName3))
				filterValue3 = ( ViewFilter.FilterRoot as FilterBindOperator ).IsAppliedConstr( constraintName3, EnumCompareOperator.EQ );
			// A null constraint is passed, so an Enum value always becomes Int32 here, even for
			// smallint constraints.
			value = convertValueForConstraint(value, null);
			if ( filterValue1 != null && filterValue2 != null )
			{
				if ( value == null )
					( ViewFilter.FilterRoot as FilterBindOperator ).RemoveFilterOperator( filterValue1.Parent );
				else
				{
					filterValue1.Value = value;
					filterValue2.Value = value;
					if ( filterValue3 != null )
						filterValue3.Value = value;
				}
			}
			else
			{
				if ( value != null )
					{
					// The two groups are added before the constraints are looked up, so a missing
					// constraint throws after the trees have already changed.
					FilterBindOperator fcb1 = ( ViewFilter.FilterRoot as FilterBindOperator ).AddFilterOperator( EnumBindOperator.OR );
					FilterBindOperator fcb2 = ( DynamicSql.FilterRoot as FilterBindOperator ).AddFilterOperator( EnumBindOperator.OR );
					ConstraintDef fieldConstraint = _BusinessCore.Config.GetConstraint( constraintName1 );
					if ( fieldConstraint == null )
						throw new EConfigMissing( string.Format( "Constraint {0} is not defined", constraintName1 ) );

					filterValue1 = fcb1.AddFilterValue( fieldConstraint );
					filterValue1.CompareOperator = EnumCompareOperator.EQ;
					filterValue1.Value = value;
					filterValue1 = fcb2.AddFilterValue( fieldConstraint );
					filterValue1.CompareOperator = EnumCompareOperator.EQ;
					filterValue1.Value = value;

					fieldConstraint = _BusinessCore.Config.GetConstraint( constraintName2 );
					if ( fieldConstraint == null )
						throw new EConfigMissing( string.Format( "Constraint {0} is not defined", constraintName2 ) );

					filterValue2 = fcb1.AddFilterValue( fieldConstraint );
					filterValue2.CompareOperator = EnumCompareOperator.EQ;
					filterValue2.Value = value;
					filterValue2 = fcb2.AddFilterValue( fieldConstraint );
					filterValue2.CompareOperator = EnumCompareOperator.EQ;
					filterValue2.Value = value;

					if(!string.IsNullOrEmpty(constraintName3)) {
						fieldConstraint = _BusinessCore.Config.GetConstraint( constraintName3 );
						if ( fieldConstraint == null )
							throw new EConfigMissing( string.Format( "Constraint {0} is not defined", constraintName3 ) );

						filterValue3 = fcb1.AddFilterValue( fieldConstraint );
						filterValue3.CompareOperator = EnumCompareOperator.EQ;
						filterValue3.Value = value;
						filterValue3 = fcb2.AddFilterValue( fieldConstraint );
						filterValue3.CompareOperator = EnumCompareOperator.EQ;
						filterValue3.Value = value;
					}
				}
			}
		}

		public void setOrFilterCondition( string constraintName1, object value1, string constraintName2, object value2, string constraintName3, object value3 )
		{
			setOrFilterCondition( constraintName1, EnumCompareOperator.EQ, value1, constraintName2, EnumCompareOperator.EQ, value2, constraintName3, EnumCompareOperator.EQ, value3 );
		}

		/// <summary>
		/// Same pattern as the single-value overload, but each constraint has its own operator and
		/// value, and an existing condition only counts when its operator matches. The group is
		/// removed only when both value1 and value2 are null. New groups are created only when
		/// value1 is non-null, and value2 and value3 are then added even if they are null.
		/// </summary>
		public void setOrFilterCondition( string constraintName1, EnumCompareOperator op1, object value1, string constraintName2, EnumCompareOperator op2, object value2, string constraintName3, EnumCompareOperator op3, object value3 )
		{
			WhereFilterValue filterValue1, filterValue2;
			WhereFilterValue filterValue3 = null;

			filterValue1 = ( ViewFilter.FilterRoot as FilterBindOperator ).IsAppliedConstr( constraintName1, op1 );
			filterValue2 = ( ViewFilter.FilterRoot as FilterBindOperator ).IsAppliedConstr( constraintName2, op2 );
			if(!string.IsNullOrEmpty(constraintName3))
				filterValue3 = ( ViewFilter.FilterRoot as FilterBindOperator ).IsAppliedConstr( constraintName3, op3 );

			if ( filterValue1 != null && filterValue2 != null )
			{
				if ( value1 == null && value2 == null )
					( ViewFilter.FilterRoot as FilterBindOperator ).RemoveFilterOperator( filterValue1.Parent );
				else
				{
					// Existing entries convert Enums using their own ConstraintConfig, so smallint
					// columns get Int16.
					filterValue1.Value = convertValueForConstraint(value1, filterValue1.ConstraintConfig);
					filterValue2.Value = convertValueForConstraint(value2, filterValue2.ConstraintConfig);
					if ( filterValue3 != null )
						filterValue3.Value = convertValueForConstraint(value3, filterValue3.ConstraintConfig);
				}
			}
			else
			{
				if ( value1 != null  )
					 {
					FilterBindOperator fcb1 = ( ViewFilter.FilterRoot as FilterBindOperator ).AddFilterOperator( EnumBindOperator.OR );
					FilterBindOperator fcb2 = ( DynamicSql.FilterRoot as FilterBindOperator ).AddFilterOperator( EnumBindOperator.OR );
					ConstraintDef fieldConstraint = _BusinessCore.Config.GetConstraint( constraintName1 );
					if ( fieldConstraint == null )
						throw new EConfigMissing( string.Format( "Constraint {0} is not defined", constraintName1 ) );

					value1 = convertValueForConstraint(value1, fieldConstraint);
					filterValue1 = fcb1.AddFilterValue( fieldConstraint );
					filterValue1.CompareOperator = op1;
					filterValue1.Value = value1;
					filterValue1 = fcb2.AddFilterValue( fieldConstraint );
					filterValue1.CompareOperator = op1;
					filterValue1.Value = value1;

					fieldConstraint = _BusinessCore.Config.GetConstraint( constraintName2 );
					if ( fieldConstraint == null )
						throw new EConfigMissing( string.Format( "Constraint {0} is not defined", constraintName2 ) );

					value2 = convertValueForConstraint(value2, fieldConstraint);
					filterValue2 = fcb1.AddFilterValue( fieldConstraint );
					filterValue2.CompareOperator = op2;
					filterValue2.Value = value2;
					filterValue2 = fcb2.AddFilterValue( fieldConstraint );
					filterValue2.CompareOperator = op2;
					filterValue2.Value = value2;

					if(!string.IsNullOrEmpty(constraintName3)) {
						fieldConstraint = _BusinessCore.Config.GetConstraint( constraintName3 );
						if ( fieldConstraint == null )
							throw new EConfigMissing( string.Format( "Constraint {0} is not defined", constraintName3 ) );

						value3 = convertValueForConstraint(value3, fieldConstraint);
						filterValue3 = fcb1.AddFilterValue( fieldConstraint );
						filterValue3.CompareOperator = op3;
						filterValue3.Value = value3;
						filterValue3 = fcb2.AddFilterValue( fieldConstraint );
						filterValue3.CompareOperator = op3;
						filterValue3.Value = value3;
					}
				}
			}
		}

		/// <summary>
		/// Restores the save state of each business-object item, skipping null and other entries;
		/// when asked, each item's parent key is reset to this collection's ParentObject.
		/// </summary>
		internal void RestoreSaveStates( bool resetParentPrimaryKey )
		{
			for ( int i = 0; i < List.Count; i++ )
			    if ( List[i] != null && List[i] is BaseBusinessObject )
			    {
			        BaseBusinessObject bo = List[i] as BaseBusinessObject;
			        bo.RestoreSaveState();

			        if ( resetParentPrimaryKey )
			        {
			            bo.ResetParentPrimaryKey( ParentObject );
			        }
			    }
		}

		/// <summary>
		/// Passes the inner-list cleanup to each business-object item, skipping null and other
		/// entries.
		/// </summary>
		internal void CleanInnerObjectsList()
		{
			for (int i = 0; i < List.Count; i++)
				if (List[i] != null && List[i] is BaseBusinessObject)
				{
					var bo = List[i] as BaseBusinessObject;
					bo.CleanInnerObjectsList();
				}
		}

		public virtual bool IsCombinedPropertyKeyQueryEnabled
		{
			// All three checks must pass; the && operators short-circuit, so later checks are not
			// called once an earlier one returns false.
			get { return IsCombinedPropertyKeySupported() && getIsCombinedPropertyKeyEnabled() && getCanUseCombinedPropertyKey(); }
		}

		public bool Debugging { get; set; }

		public bool CountOnly { get; set; }

		public Dictionary<string, object> SelectedFieldsForCount { get; private set; }

		internal bool RemovingFromCacheDisabled()
		{
			return _removingFromCacheDisabled;
		}

		/// <summary>
		/// Adds one SaveInfo per changed property of updated or inserted items, one per inserted
		/// item that has no changed properties, and one per removed item whose key has not been
		/// written already. Paths are the prefix without its trailing dot, then the bracketed key,
		/// then the property. Example: prefix "Order.Lines.", key Id:5 and changed Qty give
		/// "Order.Lines[Id:5].Qty", carrying the previous value.
		/// </summary>
		internal void WriteToSaveInfos( string prefix, SaveInfos saveInfos )
		{
			Dictionary<string, bool> processedItems = new Dictionary<string, bool>();

			for ( int i = 0; i < Count; i++ )
			{
				BaseBusinessObject o = this[i] as BaseBusinessObject;

				// Updates are detected through GetTotalSaveState, while inserts are detected
				// through the item's own SaveState.
				if ( o != null && (o.GetTotalSaveState() == EnumSaveState.UPDATED || o.SaveState == EnumSaveState.INSERTED) )
				{
					string[] updatedProperties = o.GetUpdatedProperties( string.Empty );
					if ( (updatedProperties != null && updatedProperties.Length > 0) || o.SaveState == EnumSaveState.INSERTED )
					{
						var pks = o.GetPrimaryKeysJSON( false );
						string itemPK = String.Join( ",", pks.ConvertAll<string>( nv => nv.Item1 + ":" + nv.Item2 ) );
						// Keys are recorded without brackets so the deleted-item loop below can
						// skip keys already written for live items.
						if ( !processedItems.ContainsKey( itemPK ) )
							processedItems.Add( itemPK, true );
						itemPK = "[" + itemPK + "]";

						if ( updatedProperties != null && updatedProperties.Length > 0 )
						{
							foreach ( string propName in updatedProperties )
							{
								saveInfos.Add( new SaveInfo( RemoveLastChar( prefix, "." ) + itemPK + "." + propName, o.SaveState, o.GetPrevValue( propName ) ) );
							}
						}
						else
						{
							saveInfos.Add( new SaveInfo( RemoveLastChar( prefix, "." ) + itemPK, o.SaveState, null ) );
						}
					}
				}
			}

			// write deleted items to save infos
			if ( _RemovedItems != null )
				for ( int i = 0; i < _RemovedItems.Count; i++ )
				{
					BaseBusinessObject o = _RemovedItems[i] as BaseBusinessObject;
					var pks = o.GetPrimaryKeysJSON( false );
					string itemPK = String.Join( ",", pks.ConvertAll<string>( nv => nv.Item1 + ":" + nv.Item2 ) );
					if ( !processedItems.ContainsKey( itemPK ) )
					{
						processedItems.Add( itemPK, true );
						itemPK = "[" + itemPK + "]";
						saveInfos.Add( new SaveInfo( RemoveLastChar( prefix, "." ) + itemPK, EnumSaveState.DELETED, null ) );
					}
				}
		}

		/// <summary>
		/// Appends lastChar only when it is missing; an empty value returns lastChar alone.
		/// Example: "a" gives "a.", and "a." stays unchanged.
		/// </summary>
		private string EnsureLastChar( string value, string lastChar )
		{
			if ( string.IsNullOrEmpty( value ) )
				return lastChar;

			if ( string.IsNullOrEmpty( lastChar ) )
				return value;

			if ( !value.EndsWith( lastChar ) )
				value = value + lastChar;

			return value;
		}

		/// <summary>
		/// Removes a single trailing occurrence, so "x.." becomes "x."; null inputs are returned
		/// unchanged.
		/// </summary>
		private string RemoveLastChar( string value, string lastChar )
		{
			if ( value == null || lastChar == null )
				return value;

			if ( value.EndsWith( lastChar ) )
				return value.Substring( 0, value.Length - lastChar.Length );

			return value;
		}

		/// <summary>
		/// Registers only collections whose _selectedFromColl is this one, so callers must set that
		/// field before calling.
		/// </summary>
		private void AddSubSelection( BasicCollection coll )
		{
			if ( coll._selectedFromColl == this )
			{
				if ( _subSelections == null )
					_subSelections = new List<BasicCollection>();
				_subSelections.Add( coll );
			}
		}

		/// <summary>
		/// Every registered sub-selection receives the new item through AddEx.
		/// </summary>
		private void AddToSubSelections( BaseBusinessObject item )
		{
			if ( _subSelections != null )
			{
				foreach ( BasicCollection subColl in _subSelections )
				{
					subColl.AddEx( item );
				}
			}
		}

		public BasicCollection SelectForKeys( JSKeys keys )
		{
			return SelectForKeys( keys, ExchConfigItem.JSKeysMode.Default );
		}

		/// <summary>
		/// Returns a manually filled view holding the items that match the keys, or every item in
		/// IgnoreMissing mode. The view remembers its source and keys and is then registered as a
		/// sub-selection, in that order, as AddSubSelection requires.
		/// </summary>
		internal BasicCollection SelectForKeys( JSKeys keys, ExchConfigItem.JSKeysMode keysMode )
		{
			BasicCollection resColl = GetView();
			resColl.ManuallyFilled = true;
			for ( int i = 0; i < Count; i++ )
			{
				BaseBusinessObject bo = this[i] as BaseBusinessObject;
				if ( keysMode == ExchConfigItem.JSKeysMode.IgnoreMissing || bo.MatchesKeys( keys ) )
				{
					resColl.Add( bo );
				}
			}
			resColl._selectedFromColl = this;
			resColl._keys = keys;
			AddSubSelection( resColl );
			return resColl;
		}

		internal async Task<BasicCollection> SelectForKeysAsync( JSKeys keys )
		{
			return await SelectForKeysAsync( keys, ExchConfigItem.JSKeysMode.Default );
		}

		internal async Task<BasicCollection> SelectForKeysAsync( JSKeys keys, ExchConfigItem.JSKeysMode keysMode )
		{
			BasicCollection resColl = GetView();
			resColl.ManuallyFilled = true;
			// The count is awaited again on each pass, and each item is fetched with
			// GetObjectAsync rather than the indexer.
			for ( int i = 0; i < await GetCountAsync(); i++ )
			{
				BaseBusinessObject bo = await GetObjectAsync( i ) as BaseBusinessObject;
				if ( keysMode == ExchConfigItem.JSKeysMode.IgnoreMissing || bo.MatchesKeys( keys ) )
				{
					resColl.Add( bo );
				}
			}
			resColl._selectedFromColl = this;
			resColl._keys = keys;
			AddSubSelection( resColl );
			return resColl;
		}

		/// <summary>
		/// Returns the first removed item, in removal order, whose keys match, or null when none
		/// match or nothing was removed.
		/// </summary>
		internal BaseBusinessObject FindDeletedByKeys( JSKeys keys )
		{
			if ( _RemovedItems == null )
				return null;

			for ( int i = 0; i < _RemovedItems.Count; i++ )
			{
				BaseBusinessObject bo = _RemovedItems[i] as BaseBusinessObject;
				if ( bo.MatchesKeys( keys ) )
				{
					return bo;
				}
			}
			return null;
		}

		public bool HasDeletedItems()
		{
			return _RemovedItems != null && _RemovedItems.Count > 0;
		}

		/// <summary>
		/// True as soon as any business-object item has the INSERTED state.
		/// </summary>
		public bool HasNewItems()
		{
			for ( int i = 0; i < Count; i++ )
			{
				BaseBusinessObject bo = this[i] as BaseBusinessObject;
				if ( bo!=null  && bo.SaveState == EnumSaveState.INSERTED )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a view with the active items first, sorted by Name, followed by the remaining
		/// items of fullColl, also sorted by Name, with duplicates dropped by PrimaryKey. Example:
		/// a full set C, A, B with active B gives B, A, C. When the active list is as long as
		/// fullColl, the method returns early. Dictionary.Add throws on a duplicate PrimaryKey
		/// within the active list.
		/// </summary>
		public static BasicCollection GetSortedCollection( BasicCollection activeColl, BasicCollection fullColl )
		{
			BasicCollection tempColl = fullColl.GetView();
			tempColl.ManuallyFilled = true;
			Dictionary<int, bool> processedPKeys = new Dictionary<int, bool>();
			if ( activeColl != null )
			{
				BaseBusinessObjectList list = activeColl.GetItems();
				list.Sort( compareObjectsByName );
				for ( int i = 0; i < list.Count; i++ )
				{
					BaseBusinessObject o = list[i];
					processedPKeys.Add( o.PrimaryKey, true );
					tempColl.Add( o );
				}

				if ( list.Count == fullColl.Count )
					return tempColl;
			}

			BaseBusinessObjectList fullList = fullColl.GetItems();
			fullList.Sort( compareObjectsByName );
			for ( int i = 0; i < fullList.Count; i++ )
			{
				BaseBusinessObject o = fullList[i];
				if ( !processedPKeys.ContainsKey( o.PrimaryKey ) )
				{
					processedPKeys.Add( o.PrimaryKey, true );
					tempColl.Add( o );
				}
			}

			return tempColl;
		}

		/// <summary>
		/// Compares Name case-insensitively; a missing or non-string Name reads as null, and
		/// string.Compare orders null first.
		/// </summary>
		private static int compareObjectsByName( BaseBusinessObject item1, BaseBusinessObject item2 )
		{
			string sValue1 = item1.GetValue( "Name" ) as string;
			string sValue2 = item2.GetValue( "Name" ) as string;
			int c = string.Compare( sValue1, sValue2, true );
			return c;
		}
	}
}
