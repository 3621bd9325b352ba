/*
 * Keeps a typed collection of usage records that link external resources either to an object,
 * identified by object type id and UniqueID, or to a template path. It offers lookups over these
 * records and a get-or-create for template usages. Most finders scan the items in order and return
 * the first full match. FindItemsAsync and FindFirstUrlForISObjectTypeAsync instead build a
 * dictionary on their first call and reuse it afterwards. AddTemplateUsage returns an existing
 * template usage, or finds or creates the full-URL resource in the caller's resource collection
 * and adds a new usage here. The Add override keeps the URL lookup table current once it exists,
 * and the subclasses only forward constructors with a typed owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;

using CM = Quaretix.InShop.ConfigManager;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Summary description for ExternalResourceUsageCollection.
	/// </summary>
	public class ExternalResourceUsageCollection : BasicCollection
	{
		public ExternalResourceUsageCollection(BusinessCore inpBusinessCore, string inpName)
		  : base(inpBusinessCore, inpName)
		{
		}

		/// <summary>
		/// This overload ties the collection to an owning business object, and the typed subclasses
		/// below pass their owners through it.
		/// </summary>
		public ExternalResourceUsageCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public ExternalResourceUsageCollection(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceUsageCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}

		/// <summary>
		/// Returns the same base module that ExternalResourceCollection uses.
		/// </summary>
		internal override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.BaseModule;
		}


		/// <summary>
		/// Return item from collection at specified index
		/// </summary>
		public new ExternalResourceUsage this[int index]
		{
			get
			{
				// The cast assumes the item at this index is an ExternalResourceUsage; any other
				// object type throws InvalidCastException.
				return (ExternalResourceUsage)GetObject(index);
			}
		}

		/// <summary>
		/// Hledá použití odpovídající zadanému typu objektu, položce konfigurace a URL
		/// </summary>
		/// <param name="url"> URL resource. Example: "config/externalResources.jpg"</param>
		/// <param name="resourceType"> Resource Type - must match!</param>
		/// <param name="usageType"> Usage Type - must match!</param>
		/// <param name="urlType"> URL type - must match!</param>
		public async System.Threading.Tasks.Task<ExternalResourceUsage> FindItemAsync(ISObjectTypeEnum isoType, string uniqueID, string config, string property, string url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUsageType usageType, ExternalResource.EnumUrlType urlType)
		{
			// This is a plain linear scan with no cached table, so every call makes one full pass
			// over the asynchronously loaded items.
			int cnt = await GetCountAsync();
			// For example, config "header" and property "logo" give searchPath "header.logo",
			// which must equal the stored Path exactly.
			string searchPath = string.Format("{0}.{1}", config, property);
			for (int i = 0; i < cnt; i++)
			{
				ExternalResourceUsage item = await GetObjectAsync(i) as ExternalResourceUsage;

				// All seven conditions must hold. The URL test here is an ordinal, case-sensitive
				// string comparison, unlike the lowercased dictionary lookups elsewhere.
				if (item.IDISObjectType == (int)isoType &&
					item.Path == searchPath &&
					item.UniqueID == uniqueID &&
					item.UsageType == usageType &&
					item.ExternalResource.UrlType == urlType &&
					item.ExternalResource.ResourceType == resourceType &&
					item.ExternalResource.Url == url)
					return item;
			}
			// Null means no usage matched; with an empty collection the loop never runs.
			return null;
		}




		/// <summary>
		/// Groups usages by (Path, object type id, UniqueID). Each value is a separate collection
		/// holding every usage with that key, in collection order. The field stays null until the
		/// first FindItemsAsync call.
		/// </summary>
		private Dictionary<SearchByConfigPathKey, ExternalResourceUsageCollection> _tableSearchByConfigPath;
		public async System.Threading.Tasks.Task<ExternalResourceUsageCollection> FindItemsAsync(ISObjectTypeEnum isoType, string uniqueID, string config, string property)
		{
			// The table is filled once, on the first call. The Add override updates only the URL
			// table, so these groups hold the items that were present at fill time.
			if (_tableSearchByConfigPath == null)
				await fillSearchByConfigPathTableAsync();

			// The table is keyed by the stored item.Path, which joins config and property with '.',
			// as FindItemAsync above does.
			var key = new SearchByConfigPathKey($"{config}.{property}", (int)isoType, uniqueID);
			ExternalResourceUsageCollection result;
			// A missing group returns null, not an empty collection.
			if (_tableSearchByConfigPath.TryGetValue(key, out result))
				return result;
			else
				return null;
		}

		private async System.Threading.Tasks.Task fillSearchByConfigPathTableAsync()
		{
			_tableSearchByConfigPath = new Dictionary<SearchByConfigPathKey, ExternalResourceUsageCollection>();
			int cnt = await GetCountAsync();
			for (int i = 0; i < cnt; i++)
			{
				ExternalResourceUsage item = await GetObjectAsync(i) as ExternalResourceUsage;

				var key = new SearchByConfigPathKey(item.Path, item.IDISObjectType, item.UniqueID);
				ExternalResourceUsageCollection collection;
				if (!_tableSearchByConfigPath.TryGetValue(key, out collection))
				{
					// A group is created the first time its key is seen, and ManuallyFilled is set
					// on it before any usage is added.
					collection = new ExternalResourceUsageCollection(BusinessCore, "Usages");
					collection.ManuallyFilled = true;
					_tableSearchByConfigPath.Add(key, collection);
				}

				// Every usage is added, so usages that share a key all end up in the same group,
				// in the order they were read.
				collection.Add(item);

				collection = null;
			}
		}


		/// <summary>
		/// Vrací objekt se zadanou definicí externího URL. Pokud je více vhodných objektů, metoda vrací první nalezený.
		/// </summary>
		/// <param name="url"> URL resource. Example: "config/externalResources.jpg"</param>
		/// <param name="resourceType"> Resource Type - must match!</param>
		/// <param name="usageType"> Usage Type - must match!</param>
		/// <param name="urlType"> URL type - must match!</param>
		public ExternalResourceUsage FindItem(ISObjectBase parentObject, string url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUsageType usageType, ExternalResource.EnumUrlType urlType)
		{
			// This synchronous scan ignores Path, so any usage of this object with the given URL
			// and types qualifies, and the first one in order is returned.
			for (int i = 0; i < Count; i++)
			{
				ExternalResourceUsage item = this[i];

				// The object is matched by its ISObject's type id together with its UniqueID.
				if (item.IDISObjectType == parentObject.ISObject.IDISObjectType &&
					item.UniqueID == parentObject.UniqueID &&
					item.UsageType == usageType &&
					item.ExternalResource.UrlType == urlType &&
					item.ExternalResource.ResourceType == resourceType &&
					item.ExternalResource.Url == url)
					return item;
			}
			return null;
		}


		public async System.Threading.Tasks.Task<ExternalResourceUsage> FindItemAsync(ISObjectBase parentObject, string url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUsageType usageType, ExternalResource.EnumUrlType urlType)
		{
			// Asynchronous twin of FindItem above, with the same seven conditions and the same
			// first-match result.
			int cnt = await GetCountAsync();
			for (int i = 0; i < cnt; i++)
			{
				ExternalResourceUsage item = await GetObjectAsync(i) as ExternalResourceUsage;

				if (item.IDISObjectType == parentObject.ISObject.IDISObjectType &&
					item.UniqueID == parentObject.UniqueID &&
					item.UsageType == usageType &&
					item.ExternalResource.UrlType == urlType &&
					item.ExternalResource.ResourceType == resourceType &&
					item.ExternalResource.Url == url)
					return item;
			}
			return null;
		}


		/// <summary>
		/// Maps (lowercased URL, object type id, resource type, usage type, URL type) to the first
		/// usage seen. UniqueID is not part of the key, so one entry stands for all objects of that
		/// type.
		/// </summary>
		private Dictionary<SearchByUrlAndIDISObjectTypeKey, ExternalResourceUsage> _tableSearchByUrlAndISObjectType;

		/// <summary>
		/// Najde první objekt odpovídající zadanému URL. Podle něj mohu zkontrolovat, zda daný typ objektu má zadané URL přiřazeno.
		/// </summary>
		public async System.Threading.Tasks.Task<ExternalResourceUsage> FindFirstUrlForISObjectTypeAsync(ISObjectTypeEnum isObjectType, string url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUsageType usageType, ExternalResource.EnumUrlType urlType)
		{
			// The table is filled on the first call only; afterwards the Add override keeps it in
			// step.
			if (_tableSearchByUrlAndISObjectType == null)
				await fillSearchByUrlAndISObjectTypeTableAsync();

			// Lowercasing the URL matches the stored keys. For example, "Logo.PNG" finds a usage
			// stored under "logo.png" for the same object type and enums, whichever object it was
			// added for first.
			var key = new SearchByUrlAndIDISObjectTypeKey(url.ToLower(), (int)isObjectType, resourceType, usageType, urlType);
			ExternalResourceUsage result;
			if (_tableSearchByUrlAndISObjectType.TryGetValue(key, out result))
				return result;
			else
				return null;
		}

		/// <summary>
		/// Synchronous builder of the same URL table, reading Count and the indexer.
		/// </summary>
		private void fillSearchByUrlAndISObjectTypeTable()
		{
			_tableSearchByUrlAndISObjectType = new Dictionary<SearchByUrlAndIDISObjectTypeKey, ExternalResourceUsage>();
			for (int i = 0; i < Count; i++)
			{
				ExternalResourceUsage item = this[i];
				addItemToSearchByUrlAndISObjectTypeTable(item);
			}
		}
	
		/// <summary>
		/// Asynchronous builder of the URL table, reading the count and the items through the async
		/// getters.
		/// </summary>
		private async System.Threading.Tasks.Task fillSearchByUrlAndISObjectTypeTableAsync()
		{
			_tableSearchByUrlAndISObjectType = new Dictionary<SearchByUrlAndIDISObjectTypeKey, ExternalResourceUsage>();
			int cnt = await GetCountAsync();
			for (int i = 0; i < cnt; i++)
			{
				ExternalResourceUsage item = await GetObjectAsync(i) as ExternalResourceUsage;
				addItemToSearchByUrlAndISObjectTypeTable(item);
			}
		}

		private void addItemToSearchByUrlAndISObjectTypeTable(ExternalResourceUsage item)
		{
			// URL, resource type and URL type are read through the item's ExternalResource, so
			// that reference has to be set before the item is indexed.
			var key = new SearchByUrlAndIDISObjectTypeKey(item.ExternalResource.Url.ToLower(), item.IDISObjectType, item.ExternalResource.ResourceType, item.UsageType, item.ExternalResource.UrlType);
			// The first usage wins; later usages with the same key stay in the collection but are
			// not indexed.
			if (!_tableSearchByUrlAndISObjectType.ContainsKey(key))
				 _tableSearchByUrlAndISObjectType.Add(key, item);
		}

		/// <summary>
		/// Deriving from Tuple gives component-wise equality and hashing, so two keys built from
		/// equal parts find the same dictionary entry.
		/// </summary>
		private class SearchByUrlAndIDISObjectTypeKey: Tuple<string, int, ExternalResource.EnumResourceType, ExternalResource.EnumUsageType, ExternalResource.EnumUrlType>
		{
			public SearchByUrlAndIDISObjectTypeKey(string item1, int item2, ExternalResource.EnumResourceType item3, ExternalResource.EnumUsageType item4, ExternalResource.EnumUrlType item5) : base(item1, item2, item3, item4, item5)
			{
			}
		}

		/// <summary>
		/// Its parts are the config path, the object type id and the UniqueID, in the order
		/// fillSearchByConfigPathTableAsync supplies them from each usage.
		/// </summary>
		private class SearchByConfigPathKey: Tuple<string, int, string>
		{
			public SearchByConfigPathKey(string configPath, int isObjectType, string uniqueid) : base(configPath, isObjectType, uniqueid) { }
		}



		/// <summary>
		/// Pokud existuje používání daného URL, vrací objekt s usage. Jinak vrací null.
		/// </summary>
		/// <param name="templatePath">Specifikace umístění, v praxi relativní cesta k šabloně, případně další specifikace, viz. doc.</param>
		/// <param name="url"> URL resource. Example: "config/externalResources.jpg"</param>
		/// <param name="resourceType"> Resource Type - must match!</param>
		/// <param name="usageType"> Usage Type - must match!</param>
		/// <param name="urlType"> URL type - must match!</param>
		public ExternalResourceUsage FindTemplateUsage(string templatePath, string url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUsageType usageType, ExternalResource.EnumUrlType urlType)
		{
			// Template usages are those tied to no object: IDISObjectType equals int.MinValue and
			// UniqueID is empty, matching the unset defaults in ExternalResourceUsageAttributes.
			// Path must also equal templatePath exactly.
			for (int i = 0; i < Count; i++)
			{
				ExternalResourceUsage item = this[i];

				if (item.IDISObjectType == int.MinValue &&
					item.UniqueID == string.Empty &&
					item.UsageType == usageType &&
					item.Path == templatePath &&
					item.ExternalResource.UrlType == urlType &&
					item.ExternalResource.ResourceType == resourceType &&
					item.ExternalResource.Url == url)
					return item;
			}
			return null;
		}

		public async System.Threading.Tasks.Task<ExternalResourceUsage> FindTemplateUsageAsync(string templatePath, string url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUsageType usageType, ExternalResource.EnumUrlType urlType)
		{
			// Asynchronous twin of FindTemplateUsage, with the same conditions and the same
			// first-match result.
			int cnt = await GetCountAsync();
			for (int i = 0; i < cnt; i++)
			{
				ExternalResourceUsage item = await GetObjectAsync(i) as ExternalResourceUsage;

				if (item.IDISObjectType == int.MinValue &&
					item.UniqueID == string.Empty &&
					item.UsageType == usageType &&
					item.Path == templatePath &&
					item.ExternalResource.UrlType == urlType &&
					item.ExternalResource.ResourceType == resourceType &&
					item.ExternalResource.Url == url)
					return item;
			}
			return null;
		}


		/// <summary>
		/// Přidá externí url na základě její znalosti, přímo k šabloně. Před definování nového URL se kontroluje, zda se již náhodou takové dané URL nenachází.
		/// </summary>
		/// <param name="templatePath">Specifikace umístění, v praxi relativní cesta k šabloně, případně další specifikace, viz. doc.</param>
		/// <param name="url"> URL resource. Example: "config/externalResources.jpg"</param>
		/// <param name="resourceType"> Resource Type </param>
		/// <param name="usageType"> Usage Type </param>
		/// <param name="urlType"> URL type </param>
		/// <param name="allExternalResources"> Collection containing all known external resources. This method will eventually put there new url definition.</param>
		public ExternalResourceUsage AddTemplateUsage(string templatePath, string url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUrlType urlType, ExternalResource.EnumUsageType usageType, ExternalResourceCollection allExternalResources)
		{
			// Passing null as sourceData means a newly created resource gets no source data.
			return AddTemplateUsage(templatePath, url, null, resourceType, urlType, usageType, allExternalResources);
		}
		public async System.Threading.Tasks.Task<ExternalResourceUsage> AddTemplateUsageAsync(string templatePath, string url, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUrlType urlType, ExternalResource.EnumUsageType usageType, ExternalResourceCollection allExternalResources)
		{
			return await AddTemplateUsageAsync(templatePath, url, null, resourceType, urlType, usageType, allExternalResources);
		}

		/// <summary>
		/// Get-or-create: an existing template usage for this path, URL, resource type and usage
		/// type is returned unchanged; otherwise a new usage is added to this collection and
		/// returned.
		/// </summary>
		public ExternalResourceUsage AddTemplateUsage(string templatePath, string url, string sourceData, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUrlType urlType, ExternalResource.EnumUsageType usageType, ExternalResourceCollection allExternalResources)
		{
			// Je už předefinováno odpovídající url?
			ExternalResourceUsage existingUsage = FindTemplateUsage(templatePath, url, resourceType, usageType, ExternalResource.EnumUrlType.FULL);
			if (existingUsage == null)
			{
				//Našel jsem resource odpovídající úplné url?
				ExternalResource resource = allExternalResources.FindItem(url, resourceType, ExternalResource.EnumUrlType.FULL);
				if (resource == null)
				{
					//Resources neexistuje. Vytvoříme nový a obohatíme jej
					resource = new ExternalResource(BusinessCore, url, resourceType, ExternalResource.EnumUrlType.FULL, true);
					resource.SourceData = sourceData;
					// The parent is resolved with URL type PATH through the helper below, against
					// the same shared resource collection.
					resource.ParentResource = getParentResource(url, allExternalResources, resourceType, ExternalResource.EnumUrlType.PATH);
					// The resource is added to the shared collection before the usage is created,
					// so later calls find it instead of making another. That collection's Add also
					// indexes it if its lookup table already exists.
					allExternalResources.Add(resource);
				}

				//Vytvoření usage pro konkrétní šablonu
				ExternalResourceUsage newUsage = new ExternalResourceUsage(BusinessCore, resource, usageType, null, templatePath, true);
				// This goes through the Add override below, so the URL table picks up the new
				// usage if it is already built.
				Add(newUsage);

				return newUsage;
			}
			return existingUsage;
		}
		public async System.Threading.Tasks.Task<ExternalResourceUsage> AddTemplateUsageAsync(string templatePath, string url, string sourceData, 
			ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUrlType urlType, ExternalResource.EnumUsageType usageType, ExternalResourceCollection allExternalResources)
		{
			// Je už předefinováno odpovídající url?
			var existingUsage = await FindTemplateUsageAsync(templatePath, url, resourceType, usageType, ExternalResource.EnumUrlType.FULL);
			if (existingUsage == null)
			{
				//Našel jsem resource odpovídající úplné url?
				ExternalResource resource = await allExternalResources.FindItemAsync(url, resourceType, ExternalResource.EnumUrlType.FULL);
				if (resource == null)
				{
					//Resources neexistuje. Vytvoříme nový a obohatíme jej
					resource = new ExternalResource(BusinessCore, url, resourceType, ExternalResource.EnumUrlType.FULL, true);
					resource.SourceData = sourceData;
					resource.ParentResource = await getParentResourceAsync(url, allExternalResources, resourceType, ExternalResource.EnumUrlType.PATH);
					allExternalResources.Add(resource);
				}

				//Vytvoření usage pro konkrétní šablonu
				ExternalResourceUsage newUsage = new ExternalResourceUsage(BusinessCore, resource, usageType, null, templatePath, true);
				Add(newUsage);

				return newUsage;
			}
			return existingUsage;
		}

		private ExternalResource getParentResource(string url, ExternalResourceCollection allExternalResources, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUrlType urlType)
		{
			// Forwards to the static ExternalResource helper with this collection's BusinessCore
			// and a fixed true flag.
			return ExternalResource.GetParentResource(BusinessCore, url, allExternalResources, resourceType, urlType, true);
		}
		private async System.Threading.Tasks.Task<ExternalResource> getParentResourceAsync(string url, ExternalResourceCollection allExternalResources, ExternalResource.EnumResourceType resourceType, ExternalResource.EnumUrlType urlType)
		{
			return await ExternalResource.GetParentResourceAsync(BusinessCore, url, allExternalResources, resourceType, urlType, true);
		}

		public override void Add(BaseBusinessObject businessObject, bool checkValidity)
		{
			// The base add runs first, so the item is stored even when no lookup table exists yet.
			base.Add(businessObject, checkValidity);

			// Only the URL table is updated here; the config-path groups are left as they are.
			if (_tableSearchByUrlAndISObjectType != null)
			{
				if (businessObject is ExternalResourceUsage)
				{
					ExternalResourceUsage item = businessObject as ExternalResourceUsage;
					addItemToSearchByUrlAndISObjectTypeTable(item);
				}
			}

		}

	}

	/// <summary>
	/// Forwards constructors only, typing the owner as ExternalResource.
	/// </summary>
	public class ExternalResourceUsageCollectionForResource : ExternalResourceUsageCollection
	{

		public ExternalResourceUsageCollectionForResource(BusinessCore inpBussinessCore, string inpName, ExternalResource Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public ExternalResourceUsageCollectionForResource(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceUsageCollectionForResource(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}

	public class ExternalResourceUsageCollectionForISObject : ExternalResourceUsageCollection
	{

		public ExternalResourceUsageCollectionForISObject(BusinessCore inpBussinessCore, string inpName, ISObject Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public ExternalResourceUsageCollectionForISObject(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceUsageCollectionForISObject(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}

	public class ExternalResourceUsageCollectionForProduct : ExternalResourceUsageCollection
	{

		public ExternalResourceUsageCollectionForProduct(BusinessCore inpBussinessCore, string inpName, Product Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public ExternalResourceUsageCollectionForProduct(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceUsageCollectionForProduct(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}

	public class ExternalResourceUsageCollectionForLevel : ExternalResourceUsageCollection
	{

		public ExternalResourceUsageCollectionForLevel(BusinessCore inpBussinessCore, string inpName, Level Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public ExternalResourceUsageCollectionForLevel(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceUsageCollectionForLevel(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}

	public class ExternalResourceUsageCollectionForUserText : ExternalResourceUsageCollection
	{

		/// <summary>
		/// The user-text and tag-group variants accept any ISObjectBase as owner.
		/// </summary>
		public ExternalResourceUsageCollectionForUserText(BusinessCore inpBussinessCore, string inpName, ISObjectBase Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public ExternalResourceUsageCollectionForUserText(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceUsageCollectionForUserText(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}

	public class ExternalResourceUsageCollectionForTagGroups : ExternalResourceUsageCollection
	{

		public ExternalResourceUsageCollectionForTagGroups(BusinessCore inpBussinessCore, string inpName, ISObjectBase Owner)
			: base(inpBussinessCore, inpName, Owner)
		{
		}

		public ExternalResourceUsageCollectionForTagGroups(BasicCollection inParentCollection)
		  : base(inParentCollection)
		{
		}

		public ExternalResourceUsageCollectionForTagGroups(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
		  : base(inpBussinessCore, objAttrsList)
		{
		}
	}
}
