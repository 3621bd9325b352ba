/*
 * Keeps a typed collection of external resources and finds one by URL, resource type and URL type
 * through a dictionary built on first use. The first FindItem or FindItemAsync call walks the
 * loaded items once, and later calls from either method reuse that table. The key is each item's
 * lowercased URL plus the two enums. The Add override puts newly added resources into the table,
 * but only once the table exists. The subclasses only forward constructors with a typed owner, and
 * the attributes class holds the fields of one usage record, with IDUsage as its 64-bit key and
 * Int32.MinValue or empty values meaning unset.
 */
using System;
using Quaretix.InShop.MicroCore;
using System.IO;
using CM = Quaretix.InShop.ConfigManager;
using Quaretix.InShop.DatabaseLayer;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using Quaretix.InShop.ConfigManager;
using System.Xml.Serialization;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Summary description for ExternalResourceCollection.
	/// </summary>
	public class ExternalResourceCollection : BasicCollection
	{
		public ExternalResourceCollection(BusinessCore inpBusinessCore, string inpName)
		  : base(inpBusinessCore, inpName)
		{
		}

		/// <summary>
		/// This overload ties the collection to an owning business object, and the typed subclasses
		/// below pass their owners through it.
		/// </summary>
		internal ExternalResourceCollection(BusinessCore inpBusinessCore, string inpName, BaseBusinessObject owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}

		public ExternalResourceCollection(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}

		/// <summary>
		/// Points the base collection at the base module of the micro core's bases, the same module
		/// ExternalResourceUsageCollection returns.
		/// </summary>
		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}


		/// <summary>
		/// Return item from collection at specified index
		/// </summary>
		public new ExternalResource this[int index]
		{
			get
			{
				// The cast assumes the item at this index is an ExternalResource; any other object
				// type throws InvalidCastException.
				return (ExternalResource)GetObject(index);
			}
		}

		/// <summary>
		/// Hledá externí zdroj odpovídající zadanému URL, typu zdroje a typu URL
		/// </summary>
		public ExternalResource FindItem(string Url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUrlType urlType)
		{
			// The table is built once, on the first lookup from either FindItem or FindItemAsync;
			// after that only the Add override changes it.
			if (_table == null)
				fillTable();

			ExternalResource item = null;

			// Lowercasing the query, as the fill methods lowercase stored URLs, makes the URL part
			// case-insensitive: "Img/Logo.PNG" and "img/logo.png" give the same key, while
			// resource type and URL type must match exactly.
			var key = Tuple.Create(Url.ToLower(), resourceType, urlType);
			// TryGetValue leaves item null on a miss, so an unknown combination returns null
			// instead of throwing.
			_table.TryGetValue(key, out item);
			return item;
		}

	  public async System.Threading.Tasks.Task<ExternalResource> FindItemAsync(string Url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUrlType urlType)
	  {
		// Uses the same _table as the synchronous path, so whichever finder runs first fills it
		// for both.
		if (_table == null)
		  await fillTableAsync();

		ExternalResource result = null;

		var key = Tuple.Create(Url.ToLower(), resourceType, urlType);
		_table.TryGetValue(key, out result);
		return result;
	  }


		/// <summary>
		/// Maps (lowercased URL, resource type, URL type) to the first resource seen with that
		/// combination; it stays null until the first lookup.
		/// </summary>
		private Dictionary<Tuple<string, ExternalResource.EnumResourceType, ExternalResource.EnumUrlType>, ExternalResource> _table;
		private void fillTable()
		{
			_table = new Dictionary<Tuple<string, ExternalResource.EnumResourceType, ExternalResource.EnumUrlType>, ExternalResource>();
			for (int i = 0; i < Count; i++)
			{
				ExternalResource item = this[i];
				var key = Tuple.Create(item.Url.ToLower(), item.ResourceType, item.UrlType);
				// When several items share a key, the first in collection order stays and later
				// ones are skipped, so lookups return the earliest.
				if (!_table.ContainsKey(key))
					_table.Add(key, item);
			}
		}

	  private async System.Threading.Tasks.Task fillTableAsync()
	  {
		_table = new Dictionary<Tuple<string, ExternalResource.EnumResourceType, ExternalResource.EnumUrlType>, ExternalResource>();
		// Reads the count and the items through the asynchronous getters, where fillTable uses
		// Count and the indexer.
		int cnt = await GetCountAsync();
		for (int i = 0; i < cnt; i++)
		{
		  ExternalResource item = await GetObjectAsync(i) as ExternalResource;
		  var key = Tuple.Create(item.Url.ToLower(), item.ResourceType, item.UrlType);
		  if (!_table.ContainsKey(key))
			_table.Add(key, item);
		}
	  }


	  public override void Add(BaseBusinessObject businessObject, bool checkValidity)
		{
			// The base add runs first, and the table is updated only if a lookup has already built
			// it; a later fill picks the item up from the collection anyway.
			base.Add(businessObject, checkValidity);

			if (_table != null)
			{
				if (businessObject is ExternalResource)
				{
					ExternalResource item = businessObject as ExternalResource;
					var key = Tuple.Create(item.Url.ToLower(), item.ResourceType, item.UrlType);
					// Follows the same first-wins rule as the fill methods: a resource whose key
					// is already present joins the collection but is not indexed.
					if (!_table.ContainsKey(key))
						_table.Add(key, item);
				}
			}

		}
	}

	/// <summary>
	/// Forwards constructors only, typing the owner as ISObject.
	/// </summary>
	public class ExternalResourceCollectionForISObject : ExternalResourceCollection
	{

		internal ExternalResourceCollectionForISObject(BusinessCore inpBusinessCore, string inpName)
			: base(inpBusinessCore, inpName)
		{
		}

		internal ExternalResourceCollectionForISObject(BusinessCore inpBusinessCore, string inpName, ISObject owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}

		public ExternalResourceCollectionForISObject(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceCollectionForISObject(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}

	public class ExternalResourceCollectionForProduct : ExternalResourceCollection
	{

		internal ExternalResourceCollectionForProduct(BusinessCore inpBusinessCore, string inpName)
			: base(inpBusinessCore, inpName)
		{
		}

		internal ExternalResourceCollectionForProduct(BusinessCore inpBusinessCore, string inpName, Product owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}

		public ExternalResourceCollectionForProduct(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceCollectionForProduct(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}

	public class ExternalResourceCollectionForLevel : ExternalResourceCollection
	{

		internal ExternalResourceCollectionForLevel(BusinessCore inpBusinessCore, string inpName)
			: base(inpBusinessCore, inpName)
		{
		}

		internal ExternalResourceCollectionForLevel(BusinessCore inpBusinessCore, string inpName, Level owner)
			: base(inpBusinessCore, inpName, owner)
		{
		}

		public ExternalResourceCollectionForLevel(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceCollectionForLevel(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}

	/// <summary>
	/// The root resource passed here becomes the owner of the collection.
	/// </summary>
	public class ExternalResourceTreeCollection : ExternalResourceCollection
	{

		internal ExternalResourceTreeCollection(BusinessCore inpBusinessCore, string inpName)
			: base(inpBusinessCore, inpName)
		{
		}

		public ExternalResourceTreeCollection(BusinessCore inpBusinessCore, string inpName, ExternalResource rootItem)
			: base(inpBusinessCore, inpName, rootItem)
		{
		}

		public ExternalResourceTreeCollection(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceTreeCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}















	/// <summary>
	/// Summary description for ExternalResourceUsageAttributes.
	/// </summary>
	class ExternalResourceUsageAttributes : BaseAttributes
	{
		/// <summary>
		/// ID Usage
		/// </summary>
		public Int64 IDUsage = Int32.MinValue;

		/// <summary>
		/// ID externího url
		/// </summary>
		public Int64 IDExternalResource = Int32.MinValue;

		/// <summary>
		/// Typ použití url
		/// </summary>
		public Int16 UsageType = (Int16)ExternalResource.EnumUsageType.UNDEFINED;


		// Konkretni prirazeni resource
		
		/// <summary>
		/// Typ ISObjectu kerý používá url
		/// </summary>
		public Int32 IDISObjectType = Int32.MinValue;

		/// <summary>
		/// UniqueID objektu ISObject, který obsluhuje URL.
		/// </summary>
		public string UniqueID = string.Empty;

		/// <summary>
		/// XML cesta, identifikující položku v configu, která používá toto URL resource.
		/// </summary>
		public string Path = string.Empty;

		/// <summary>
		/// Last inserted date of resource
		/// </summary>
		public DateTime InsertedOn = DBEngine.DATETIME_NULL_VALUE;

		/// <summary>
		/// IDUsage serves as the record's key, and IsLongPrimaryKey returning true marks it as a
		/// 64-bit key.
		/// </summary>
		public override long GetLongPrimaryKey()
		{
			return IDUsage;
		}

		public override void SetPrimaryKey(Int64 Value)
		{
			IDUsage = Value;
		}

		public override bool IsLongPrimaryKey
		{
			get { return true; }
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public ExternalResourceUsageAttributes()
		{
		}
	}

}
