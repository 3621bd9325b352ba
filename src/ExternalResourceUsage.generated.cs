/*
 * Represents one link between an external resource and a target, which is an IS object (stored by
 * its type ID and unique ID), a path, or both, kept as a row of usage attributes. The detailed
 * constructor first tries to load an existing row by five foreign-key values. When no row exists
 * and creation is requested, it fills the attributes in memory and marks the object as inserted.
 * The static CreateNew assigns the same values through the property setters instead. The resource
 * and IS object are cached in fields and resolved lazily from the stored IDs, and saving writes a
 * still-unsaved external resource before this row so its ID can be copied in.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Interfaces;
using Quaretix.InShop.BasicInterfaces;
using IQuaretix.InShop.Communication;
using Quaretix.InShop.SystemFiles;
using Quaretix.InShop.Tools;
using Quaretix.Data.SqlServer;
using Quaretix.Libraries.CacheManager;

namespace Quaretix.InShop.BusinessLayer
{
	// Třída ExternalResourceUsage zapouzdřuje vlastnosti a metody pro práci s externality
	public class ExternalResourceUsage : BaseBusinessObject, ISaveAsyncBusinessObject
	{
		#region Fields
		/// <summary>
		/// Holds the stored column values; every property reads or writes it, and the base class
		/// reaches it through the Attributes override.
		/// </summary>
		ExternalResourceUsageAttributes _Attributes = new ExternalResourceUsageAttributes();
		/// <summary>
		/// Cached resource object, set by createNew or the private setter, otherwise filled on the
		/// first read of ExternalResource.
		/// </summary>
		private ExternalResource _ExternalResource = null;
		/// <summary>
		/// Cached IS object, set through the private setter or resolved on first read from
		/// IDISObjectType and UniqueID.
		/// </summary>
		private ISObjectBase _ISObjectBase = null;
		#endregion
		#region Constructors
		/// <summary>
		/// Used by CreateNew, which sets every value after construction.
		/// </summary>
		private ExternalResourceUsage(BusinessCore core)
		: base(core)
        {
        }
		public ExternalResourceUsage(BusinessCore inBusinessCore, ObjectData Data, string Property) :
			base(inBusinessCore, Data, Property)
		{
		}
		public ExternalResourceUsage(BusinessCore inBusinessCore, ObjectAttributes attributes) :
			base(inBusinessCore, attributes)
		{
		}
		public ExternalResourceUsage(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
		public ExternalResourceUsage(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
		/// <summary>
		/// Finds or creates the usage for a resource, usage type and IS object or path. A resource
		/// with no ID yet (int.MinValue), or an IS object whose PrimaryKey is 0 or less, skips the
		/// lookup. In that case a new usage is created, or EObjectNotInserted is thrown when
		/// CreateNewIfNotExists is false.
		/// </summary>
		public ExternalResourceUsage(BusinessCore inBusinessCore, ExternalResource inExternalResource, ExternalResource.EnumUsageType usageType, ISObjectBase inISObjectBase, string inPath, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			if (inExternalResource == null)
				throw new ENullObject();

			// At least one target is required: the IS object or a non-empty path.
			if (inISObjectBase == null && string.IsNullOrEmpty(inPath))
				throw new ENullObject();

			// The lookup runs when the resource has an ID and the IS object is either absent or
			// has a positive key. For example, a resource with ID 5 and no IS object is looked up
			// with a null type, an empty unique ID and the given path.
			if (inExternalResource.IDExternalResource != int.MinValue && (inISObjectBase == null || inISObjectBase.PrimaryKey > 0)) // víme o ISObjectBase které lze alokovat, případně nevíme o ISObjectBase
			{
				// Names and values are matched by position, so the two arrays must keep the same
				// order.
				string[] propNames = new string[] { "intIDExternalResource", "intUsageType", "intIDISObjectType", "strUniqueID", "strPath" };
				// Without an IS object the lookup passes null for the type and an empty string for
				// the unique ID.
				object IDISObjectType = null;
				string UniqueID = string.Empty;
				if (inISObjectBase != null)
				{
					IDISObjectType = inISObjectBase.ISObject.IDISObjectType;
					UniqueID = inISObjectBase.UniqueID;
				}
				object[] propValues = new object[] { inExternalResource.IDExternalResource, usageType, IDISObjectType, UniqueID, inPath };
				try
				{
                    // Loads this object's attributes from the matching row; EdbItmNotExists
                    // signals that no row matched.
                    LoadByForeignKeys(propNames, propValues);
                }
				catch (EdbItmNotExists)
				{
					// When the record is missing and creation is not requested, the not-found
					// error goes to the caller.
					if (CreateNewIfNotExists)
						createNew(inExternalResource, usageType, inISObjectBase, inPath);
					else
						throw;
				}
            }
            else if (CreateNewIfNotExists)
                createNew(inExternalResource, usageType, inISObjectBase, inPath);
			else
				throw new EObjectNotInserted();
		}

		/// <summary>
		/// Builds a usage through the setters without a database lookup or null checks; unlike
		/// createNew, it does not set the save state itself.
		/// </summary>
		public static ExternalResourceUsage CreateNew(BusinessCore core, ExternalResource externalResource, ExternalResource.EnumUsageType usageType,
													ISObjectBase inISObjectBase, string inPath)
		{
			ExternalResourceUsage externalResourceUsage = new ExternalResourceUsage(core);
			// The private setters also copy the resource ID and the IS object's type and unique ID
			// into the attributes.
			externalResourceUsage.ExternalResource = externalResource;
			externalResourceUsage.UsageType = usageType;
			externalResourceUsage.ISObjectBase = inISObjectBase;
			externalResourceUsage.Path = inPath;
			return externalResourceUsage;
        }

		/// <summary>
		/// Fills the attributes for a new row and marks the object INSERTED, so the next save
		/// inserts it. Without an IS object the type ID becomes int.MinValue and UniqueID is left
		/// as it was.
		/// </summary>
		private void createNew(ExternalResource inExternalResource, ExternalResource.EnumUsageType usageType, ISObjectBase inISObjectBase, string inPath)
		{
			_Attributes.UsageType		= (short)usageType;
			_Attributes.Path			= inPath;
			_ExternalResource			= inExternalResource;
			_Attributes.IDExternalResource = inExternalResource.IDExternalResource;
			if (inISObjectBase != null)
			{
				_Attributes.IDISObjectType = inISObjectBase.ISObject.IDISObjectType;
				_Attributes.UniqueID = inISObjectBase.UniqueID;
			}
			else
				_Attributes.IDISObjectType = int.MinValue;
			_Attributes.Path = inPath;
			_SaveState = EnumSaveState.INSERTED;
		}
		#endregion
		#region Public properties
		/// <summary>
		/// Gives the base class the attribute row it loads and saves through.
		/// </summary>
		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}
		public long IDUsage
		{
			get
			{
				// CheckAttributes runs before each read of a stored value.
				CheckAttributes();
				return _Attributes.IDUsage;
			}
		}
		public long IDExternalResource
		{
			get
			{
				CheckAttributes();
				return _Attributes.IDExternalResource;
			}
			set
			{
				// SetAttrribute gets the field by reference, and its return value is stored back
				// into the same field.
				_Attributes.IDExternalResource = SetAttrribute(ref _Attributes.IDExternalResource, value);
			}
		}
		public short IntUsageType
		{
			get
			{
				CheckAttributes();
				return _Attributes.UsageType;
			}
			private set
			{
				_Attributes.UsageType = SetAttrribute(ref _Attributes.UsageType, value);
			}
		}
		/// <summary>
		/// Typed view of IntUsageType; values are cast between the enum and short in both
		/// directions, so enum values must fit in a short.
		/// </summary>
		public ExternalResource.EnumUsageType UsageType
		{
			get
			{
				return (ExternalResource.EnumUsageType)IntUsageType;
			}
			set
			{
				IntUsageType = (short)value;
			}
		}
		public int IDISObjectType
		{
			get
			{
				CheckAttributes();
				return _Attributes.IDISObjectType;
			}
			// Unlike the other setters, this one writes the field directly without SetAttrribute.
			private set
			{
				_Attributes.IDISObjectType = value;
			}
		}
		public string UniqueID
		{
			get
			{
				CheckAttributes();
				return _Attributes.UniqueID;
			}
			set
			{
				_Attributes.UniqueID = SetAttrribute(ref _Attributes.UniqueID, value);
			}
		}
		public string Path
		{
			get
			{
				CheckAttributes();
				return _Attributes.Path;
			}
			set
			{
				_Attributes.Path = SetAttrribute(ref _Attributes.Path, value);
			}
		}
		public ExternalResource ExternalResource
		{
			get
			{
				// GetPropertyValue receives the cached object and IDExternalResource, and its
				// result replaces the cache.
				return _ExternalResource = (ExternalResource)GetPropertyValue("ExternalResource", _ExternalResource, IDExternalResource);
			}
			private set
			{
				_ExternalResource = value;
				// A null value clears the cache but leaves the stored resource ID untouched.
				if (value != null)
					_Attributes.IDExternalResource = ((ExternalResource)value).IDExternalResource;
			}
		}
		public ISObjectBase ISObjectBase
		{
			get
			{
				// Resolves only when nothing is cached and a unique ID is stored: the type is
				// looked up by IDISObjectType, then the object by that unique ID as an external
				// ID. With an empty UniqueID the getter returns whatever is cached, possibly null.
				if (_ISObjectBase == null && !String.IsNullOrEmpty(UniqueID))
				{
					ISObjectType isObjectType = _BusinessCore.GetISObjectType(IDISObjectType);
					_ISObjectBase = _BusinessCore.GetISObjectByExternalID(isObjectType, UniqueID);
				}
				return _ISObjectBase;
			}
			private set
			{
				_ISObjectBase = value;
				// A null value leaves the stored type ID and unique ID as they were.
				if (value != null)
				{
					_Attributes.IDISObjectType = value.ISObject.IDISObjectType;
					_Attributes.UniqueID = value.UniqueID;
				}
			}
		}
		#endregion
		#region Save
		protected override void SaveAttrs(bool CheckVersion)
		{
			// An unsaved resource is saved first and its ID (also one given by another usage's save)
			// is copied in before this row is written; saving the other way round would store the old ID.
			if (_ExternalResource != null && _ExternalResource.IsInserted)
				_ExternalResource.Save();
			if (_ExternalResource != null)
				_Attributes.IDExternalResource = _ExternalResource.IDExternalResource;
			base.SaveAttrs(CheckVersion);
		}
		/// <summary>
		/// Async counterpart of SaveAttrs with the same order: the resource first, then its ID,
		/// then this row.
		/// </summary>
		protected override async Task SaveAttrsAsync(bool CheckVersion)
		{
			if (_ExternalResource != null && _ExternalResource.IsInserted)
				await _ExternalResource.SaveAsync();
			if (_ExternalResource != null)
				_Attributes.IDExternalResource = _ExternalResource.IDExternalResource;
			await base.SaveAttrsAsync(CheckVersion);
		}
		#endregion

		/// <summary>
		/// Reports that saving this object without changes is never needed.
		/// </summary>
		public override bool IsSaveUnchagedNeeded()
		{
			return false;
		}
	}
}
