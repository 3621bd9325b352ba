/*
 * Business object for one external URL resource such as a script, stylesheet, font or frame,
 * stored as a row whose columns live in a private attributes object and are read and written
 * through checked property accessors. Resources form a tree through IDParentResource, which
 * GetParentResource builds: a path points to its parent path, that path to its host, and the host
 * to a wildcard domain. The allowance checks walk this chain upward until an ENABLED or DISABLED
 * ancestor decides. When saving, an unsaved parent is stored before this row, and the usage
 * collection after it.
 */
using System;
using System.Threading.Tasks;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Common;
using Quaretix.InShop.CacheManager;
using Quaretix.InShop.Modules;
using Quaretix.InShop.MicroCore;
using EDataError = Quaretix.InShop.MicroCore.EDataError;

namespace Quaretix.InShop.BusinessLayer
{
    public class ExternalResource : BaseBusinessObject, ISaveAsyncBusinessObject
    {
	/// <summary>
	/// Uses the private constructor so nothing is loaded during construction, then awaits the load
	/// by key; whatever LoadByPrimaryKeyAsync does for a missing key reaches the caller.
	/// </summary>
	internal static async Task<ExternalResource> GetByPrimaryKeyAsync(BusinessCore core, long iDExternalResource)
	{
	    var res = new ExternalResource(core);
	    await res.LoadByPrimaryKeyAsync(iDExternalResource);
	    return res;
	}

	/// <summary>
	/// The short attribute fields hold these numbers, so existing members must keep their values;
	/// AUTO and SUSPICIOUS give no verdict of their own in the IsParentDisabled and
	/// getEnabledParent walks, which then move on to the next ancestor.
	/// </summary>
	public enum EnumAllowance
	{
		AUTO = 0,
		ENABLED = 1,
		DISABLED = 2,
		SUSPICIOUS = 3
	}

	public enum EnumInputMethod
	{
		AUTO = 0,
		MANUAL = 1
	}

	public enum EnumResourceType
	{
		UNDEFINED = 0,
		SCRIPT = 1,
		STYLESHEET = 2,
		FONT = 3,
		FRAME = 4,
		MEDIA = 5,
		IMAGE = 6,
		STYLE_ATTR = 7,
		CONNECT = 8,
		WORKER = 9,
		FORMACTION = 10
	}

	public enum EnumUrlType
	{
		FULL = 0,
		PATH = 1,
		FULLDOMAIN = 2,
		DOMAINWITHSUBDOMAINS = 3
	}

	/// <summary>
	/// Values are not contiguous (6, then 14, 15 and 101), so new members need explicit numbers
	/// that do not collide.
	/// </summary>
	public enum EnumUsageType
	{
		UNDEFINED = 0,
		STANDARDTEMPLATE = 1,
		CUSTOMTEMPLATE = 2,
		PRODUCTTEXT  = 3,
		PPRODUCTPICTURE = 4,
		LEVELTEXT = 5,
		LEVELPICTURE = 6,
		URLREFERENCE = 14,
		CONFIG = 15,
		CUSTOMPAGE = 101,
	}

	// pomocna struktura pro rezidentni informace, nesmi jit do CacheManageru
	private class ExternalResourceAttributes : BaseAttributes
	{
	    /// <summary>
	    /// -2147483648L equals int.MinValue and is the unset key for both IDs; the ParentResource
	    /// setter writes the same value when the parent is cleared.
	    /// </summary>
	    public long IDExternalResource = -2147483648L;
	    public long IDParentResource = -2147483648L;
	    public string Url = string.Empty;
	    public string SourceData = string.Empty;
	    public short ResourceType = (short)EnumResourceType.UNDEFINED;
	    public short UrlType = (short)EnumUrlType.FULL;
	    public short Allowance = (short)EnumAllowance.AUTO;
	    public short InputMethod = (short)EnumInputMethod.AUTO;
	    public bool Protected = false;
	    /// <summary>
	    /// DBEngine.DATETIME_NULL_VALUE marks a date that has not been set.
	    /// </summary>
	    public DateTime InsertedOn = DBEngine.DATETIME_NULL_VALUE;
	    public DateTime AllowanceChangedOn = DBEngine.DATETIME_NULL_VALUE;
	    public DateTime LastUsedOn = DBEngine.DATETIME_NULL_VALUE;

	    public ExternalResourceAttributes() { }

	    public override long GetLongPrimaryKey() { return IDExternalResource; }
	    public override void SetPrimaryKey(long Value) { IDExternalResource = Value; }
	    public override bool IsLongPrimaryKey { get { return true; } }

	}

	/// <summary>
	/// Holds every column value of this object; the property accessors and SaveAttrs all work on
	/// this one instance.
	/// </summary>
	private ExternalResourceAttributes _Attributes = new ExternalResourceAttributes();

	private ExternalResource _ParentResource;
	private ExternalResource _domain;
	private ExternalResource _EnabledParent;
	/// <summary>
	/// A separate flag is needed because the cached parent may legitimately be null, and a null
	/// test alone would redo the walk on every read.
	/// </summary>
	private bool _EnabledParentEvaluated = false;
	private ExternalResourceUsageCollection _Usages;
	private ExternalResourceCollection _ChildrenResources;
	private ExternalResourceTreeCollection _ResourcesTree;

	private ExternalResource(BusinessCore core) : base(core) {}

	public ExternalResource(BusinessCore inBusinessCore, long PrimaryKey) : base(inBusinessCore, PrimaryKey) {}

	public ExternalResource(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) {}

	public ExternalResource(BusinessCore inBusinessCore, ObjectAttributes attributes) : base(inBusinessCore, attributes) {}

	public ExternalResource(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) {}
	public ExternalResource(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) {}

	/// <summary>
	/// Looks up an existing row by the triple url, resource type and url type. If none exists and
	/// CreateNewIfNotExists is true, the object takes those three values and is marked INSERTED, so
	/// the next save inserts it. If it is false, the object keeps its default attributes, with
	/// IDExternalResource at -2147483648. Exceptions other than EdbItmNotExists propagate.
	/// </summary>
	public ExternalResource(BusinessCore inBusinessCore, string url, EnumResourceType resourceType, EnumUrlType urlType, bool CreateNewIfNotExists)
	    :
	    base(inBusinessCore)
	{
	    if (String.IsNullOrEmpty(url)) throw new ENullObject();

	    string[] ForeignKeys = new string[] {
		"strUrl",
		"intResourceType",
		"intUrlType"
	    };

	    object[] Values = new object[] {
		url,
		resourceType,
		urlType
	    };

	    try
	    {
		LoadByForeignKeys(ForeignKeys, Values);
	    }
	    catch (EdbItmNotExists)
	    {
		if (CreateNewIfNotExists)
		    createNew(url, resourceType, urlType);
	    }
	}

	/// <summary>
	/// Does no lookup for an existing row with the same url; the values go through the property
	/// setters on a fresh object.
	/// </summary>
	public static ExternalResource CreateNew(BusinessCore core, string url, EnumResourceType resourceType, EnumUrlType urlType)
	{
	    var res = new ExternalResource(core);
	    res.Url = url;
	    res.ResourceType = resourceType;
	    res.UrlType = urlType;
	    return res;
	}

	private void createNew(string url, EnumResourceType resourceType, EnumUrlType urlType)
	{
	    // Writes the fields directly, bypassing SetAttrribute, and sets the save state itself
	    // instead.
	    _Attributes.Url = url;
	    _Attributes.ResourceType = (short)resourceType;
	    _Attributes.UrlType = (short)urlType;

	    _SaveState = EnumSaveState.INSERTED;
	}

	public long IDExternalResource { get { return _Attributes.IDExternalResource; } }

	[ExchangeAttrs(true)]
	public string Url
	{
	    get { CheckAttributes("Url"); return _Attributes.Url; }
	    set { _Attributes.Url = SetAttrribute(ref _Attributes.Url, value);}
	}

	[ExchangeAttrs(true)]
	public string SourceData
	{
	    get { CheckAttributes("SourceData"); return _Attributes.SourceData; }
	    set { _Attributes.SourceData = SetAttrribute(ref _Attributes.SourceData, value); }
	}

	public long IDParentResource
	{
	    get { CheckAttributes("IDParentResource"); return _Attributes.IDParentResource; }
	    set { _Attributes.IDParentResource = SetAttrribute(ref _Attributes.IDParentResource, value); }
	}

	[ExchangeAttrs(true)]
	public short IntUrlType
	{
	    // CheckAttributes gets the attributes field name, which for the Int properties lacks the
	    // Int prefix, here "UrlType".
	    get { CheckAttributes("UrlType"); return _Attributes.UrlType; }
	    set { _Attributes.UrlType = SetAttrribute(ref _Attributes.UrlType, value); }
	}

	public EnumUrlType UrlType
	{
	    // Casts without a range check, so a stored number outside the enum comes back as an
	    // unnamed enum value.
	    get { return (EnumUrlType)IntUrlType; }
	    set { IntUrlType = (short)value; }
	}

	[ExchangeAttrs(true)]
	public short IntResourceType
	{
	    get { CheckAttributes("ResourceType"); return _Attributes.ResourceType; }
	    set { _Attributes.ResourceType = SetAttrribute(ref _Attributes.ResourceType, value); }
	}

	public EnumResourceType ResourceType
	{
	    get { return (EnumResourceType)IntResourceType; }
	    set { IntResourceType = (short)value; }
	}

	[ExchangeAttrs(true)]
	public short IntAllowance
	{
	    get { CheckAttributes("Allowance"); return _Attributes.Allowance; }
	    set { _Attributes.Allowance = SetAttrribute(ref _Attributes.Allowance, value); }
	}

	public EnumAllowance Allowance
	{
	    get { return (EnumAllowance)IntAllowance; }
	    set { IntAllowance = (short)value; }
	}

	[ExchangeAttrs(true)]
	public short IntInputMethod
	{
	    get { CheckAttributes("InputMethod"); return _Attributes.InputMethod; }
	    set { _Attributes.InputMethod = SetAttrribute(ref _Attributes.InputMethod, value); }
	}

	public EnumInputMethod InputMethod
	{
	    get { return (EnumInputMethod)IntInputMethod; }
	    set { IntInputMethod = (short)value; }
	}

	[ExchangeAttrs(true)]
	public Boolean Protected
	{
		get { CheckAttributes("Protected"); return _Attributes.Protected; }
		set { _Attributes.Protected = SetAttrribute(ref _Attributes.Protected, value); }
	}

	public DateTime InsertedOn
	{
	    // InsertedOn and AllowanceChangedOn have no setter here; their values come from the
	    // attributes object as loaded.
	    get { CheckAttributes("InsertedOn"); return _Attributes.InsertedOn; }
	}

	public DateTime AllowanceChangedOn
	{
	    get { CheckAttributes("AllowanceChangedOn"); return _Attributes.AllowanceChangedOn; }
	}

	public DateTime LastUsedOn
	{
	    get { CheckAttributes("LastUsedOn"); return _Attributes.LastUsedOn; }
	    set { _Attributes.LastUsedOn = SetAttrribute(ref _Attributes.LastUsedOn, value); }
	}

	[ExchangeAttrs(true)]
	public ExternalResource ParentResource
	{
	    get
	    {
		// Caches only a non-null parent, so when there is none (key -2147483648) the lookup runs
		// again on each read.
		if (_ParentResource != null) return _ParentResource;
		else return _ParentResource = (ExternalResource)GetPropertyValue("ParentResource",  _ParentResource, IDParentResource);
	    }
	    set
	    {
		// Keeps the cached object and the IDParentResource key in step; clearing the parent stores
		// -2147483648L.
		_ParentResource = (ExternalResource)SetProperty(_ParentResource, value, ref _Attributes.IDParentResource, value!=null ? value.IDExternalResource : -2147483648L);
	    }
	}

	protected override string GetPrimaryKeyLabelLower()
	{
	    // The static field shares the label across all instances; because of the IsNullOrEmpty
	    // check, an empty base result is computed again on later calls.
	    if (!String.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;

	    _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
	    return _primaryKeyLabelLower;
	}

	private static string _primaryKeyLabelLower;

	public ExternalResourceUsageCollection Usages
	{
	    get
	    {
		// Created on first read and bound to this object; until then _Usages is null, and
		// GetPropertiesState and both save methods skip the usages.
		if (_Usages == null) _Usages = new ExternalResourceUsageCollectionForResource(_BusinessCore, "ExternalResourceUsages", this);
		return _Usages;
	    }
	    set { _Usages = value; }
	}

	protected override EnumSaveState GetPropertiesState()
	{
		EnumSaveState SaveState = base.GetPropertiesState();

		// The usages are only written into the save infos when the row itself reports UNCHANGED;
		// otherwise the row's own state is returned as it is.
		if ((SaveState == EnumSaveState.UNCHANGED) && (_Usages != null))
			SaveState = WriteCollectionToSaveInfos(_Usages, "Usages");

		return SaveState;
	}

	protected override BaseAttributes Attributes { get { return _Attributes; } }

	/// <summary>
	/// An unsaved parent is saved first, and its key (also one given by another child's save) is
	/// written into IDParentResource before this row is stored.
	/// </summary>
	protected override void SaveAttrs(bool CheckVersion)
	{
	    if ((_ParentResource != null) && (_ParentResource.IsInserted))
		_ParentResource.Save();
	    if (_ParentResource != null)
		_Attributes.IDParentResource = _ParentResource.IDExternalResource;

	    base.SaveAttrs(CheckVersion);

	    // Usages are saved only after base.SaveAttrs has stored this row.
	    if (_Usages != null) _Usages.SaveCollection(CheckVersion);
	}

	protected override async Task SaveAttrsAsync(bool CheckVersion)
	{
	    if ((_ParentResource != null) && (_ParentResource.IsInserted))
		await _ParentResource.SaveAsync();
	    if (_ParentResource != null)
		_Attributes.IDParentResource = _ParentResource.IDExternalResource;

	    // Same order as SaveAttrs: an inserted parent first, then its key copied, then this row,
	    // then the usages.
	    await base.SaveAttrsAsync(CheckVersion);

	    if (_Usages != null) await _Usages.SaveCollectionAsync(CheckVersion);
	}
	
	public ExternalResource Domain
	{
	    get
	    {
		// The nearest FULLDOMAIN ancestor; a null result is not cached, so the chain is walked
		// again on each read.
		if (_domain == null)

		    _domain = GetParent(EnumUrlType.FULLDOMAIN);
		return _domain;
	    }
	}

	public bool IsDisabled
	{
	    // Example: own AUTO, parent SUSPICIOUS, grandparent DISABLED gives true; with the parent
	    // ENABLED instead, the walk stops there and gives false despite the DISABLED grandparent.
	    get { return Allowance == EnumAllowance.DISABLED || IsParentDisabled(); }
	}

	public bool IsDisabledOrSuspicious
	{
	    get { return Allowance == EnumAllowance.DISABLED || Allowance == EnumAllowance.SUSPICIOUS || IsParentDisabledOrSuspicious(); }
	}

	public ExternalResource EnabledParent
	{
	    get
	    {
		// Once evaluated, the result, null included, stays fixed for this object even if
		// ancestors' allowances change later.
		if (!_EnabledParentEvaluated)
		{
		    _EnabledParent = getEnabledParent();
		    _EnabledParentEvaluated = true;
		}

		return _EnabledParent;
	    }
	}


	public ExternalResourceCollection Children
	{
	    get
	    {
		// Children and ResourcesTree each create their own ExternalResourceTreeCollection over
		// "ExternalResources" with this as owner, so they are separate instances.
		if (_ChildrenResources == null) _ChildrenResources = new ExternalResourceTreeCollection(_BusinessCore, "ExternalResources", this);
		return _ChildrenResources;
	    }
	    set { _ChildrenResources = value; }
	}

	public ExternalResourceTreeCollection ResourcesTree
	{
	    get
	    {
		if (_ResourcesTree == null) _ResourcesTree = new ExternalResourceTreeCollection(_BusinessCore, "ExternalResources", this);
		return _ResourcesTree;
	    }
	    set { _ResourcesTree = value; }
	}
	
	public string ParentResourceUrl
	{
	    // Null when there is no parent.
	    get { return ParentResource?.Url ; }
	}

	/// <summary>
	/// Skips AUTO and SUSPICIOUS ancestors and returns the first ENABLED one, or null once a
	/// DISABLED ancestor or the top is reached. Example: parent SUSPICIOUS and grandparent ENABLED
	/// returns the grandparent.
	/// </summary>
	private ExternalResource getEnabledParent()
	{
	    if (ParentResource == null) return null;
	    if (ParentResource.Allowance == EnumAllowance.DISABLED) return null;
	    if (ParentResource.Allowance == EnumAllowance.ENABLED) return ParentResource;
	    return ParentResource.getEnabledParent();
	}

	/// <summary>
	/// For the same chain (parent SUSPICIOUS, grandparent ENABLED) this returns null, because
	/// SUSPICIOUS ends the walk here.
	/// </summary>
	public ExternalResource GetEnabledParentWithoutSuspicious()
	{
	    if (ParentResource == null) return null;
	    if (ParentResource.Allowance == EnumAllowance.DISABLED || ParentResource.Allowance == EnumAllowance.SUSPICIOUS) return null;
	    if (ParentResource.Allowance == EnumAllowance.ENABLED) return ParentResource;
	    return ParentResource.GetEnabledParentWithoutSuspicious();
	}


	/// <summary>
	/// The nearest ancestor that is ENABLED or DISABLED decides; if no ancestor is either, the
	/// result is false.
	/// </summary>
	public bool IsParentDisabled()
	{
	    if (ParentResource == null) return false;
	    if (ParentResource.Allowance == EnumAllowance.ENABLED) return false;
	    if (ParentResource.Allowance == EnumAllowance.DISABLED) return true;
	    return ParentResource.IsParentDisabled();
	}

	public bool IsParentDisabledOrSuspicious()
	{
	    if (ParentResource == null) return false;
	    if (ParentResource.Allowance == EnumAllowance.ENABLED) return false;
	    if (ParentResource.Allowance == EnumAllowance.DISABLED || ParentResource.Allowance == EnumAllowance.SUSPICIOUS) return true;
		return ParentResource.IsParentDisabledOrSuspicious();
	}

	/// <summary>
	/// Starts at the parent, never at this object, and returns the nearest ancestor with that url
	/// type, or null.
	/// </summary>
	public ExternalResource GetParent(EnumUrlType urlType)
	{
	    if (ParentResource == null) return null;
	    if (ParentResource.UrlType == urlType) return ParentResource;
	    return ParentResource.GetParent(urlType);
	}

	public static ExternalResource GetParentResource(BusinessCore core, string fullUrl, ExternalResourceCollection allResources, EnumResourceType resourceType, EnumUrlType urlType, bool createIfMissing)
	{
	    // styly nemaji strom
	    if (resourceType == EnumResourceType.STYLE_ATTR) return null;

	    // Throws UriFormatException for a relative or malformed fullUrl.
	    var url = new Uri(fullUrl);
	    
	    string parentUrl = string.Empty;

	    EnumUrlType parentUrlType = urlType;

	    bool createParent = true;

	    switch (urlType)
	    {
		case EnumUrlType.PATH:
		    parentUrl = url.Scheme + "://" + url.Host + UrlPath.GetParentPath(url.AbsolutePath);
		    if (!parentUrl.EndsWith("/")) parentUrl += "/";
		    parentUrlType = EnumUrlType.FULLDOMAIN;
		    break;
		case EnumUrlType.FULLDOMAIN:
		    parentUrl = url.Scheme + "://" + url.Host;
		    parentUrlType = EnumUrlType.DOMAINWITHSUBDOMAINS;
		    break;
		case EnumUrlType.DOMAINWITHSUBDOMAINS:
			var baseDomain = Get2ndLevelDomain(url.Host);
			// For the two listed base domains the wildcard keeps one label more, so
			// "cdn.shop.host.tld" gives "*.shop.host.tld" rather than "*.host.tld", one wildcard
			// per shop.
			if (baseDomain == "shophost.example" || baseDomain == "shophostsk.example") baseDomain = Get3rdLevelDomain(url.Host);
			parentUrl = url.Scheme + "://*." + baseDomain;
			// The wildcard domain is the top of the tree and gets no parent.
			createParent = false;
		    break;
	    }


	    if (String.IsNullOrEmpty(parentUrl)) return null;

	    var res = allResources.FindItem(parentUrl, resourceType, urlType);

	    // Missing with createIfMissing false returns null; found items are returned without
	    // touching their parents.
	    if (res == null & createIfMissing)
	    {
		res = new ExternalResource(core, parentUrl, resourceType, urlType, true);
		// Adding it before the recursion lets later lookups in the same collection find it rather
		// than create it twice.
		allResources.Add(res);
	
		// The recursion passes parentUrl as fullUrl, so each level is derived from the previous
		// parent's own URL.
		if (createParent) res.ParentResource = GetParentResource(core, parentUrl, allResources, resourceType, parentUrlType, true);
	    }
	    
	    return res;
	}

	/// <summary>
	/// Same URL derivation as GetParentResource; only the collection lookup is awaited, and the
	/// constructor still loads synchronously.
	/// </summary>
	public static async Task<ExternalResource> GetParentResourceAsync(BusinessCore core, string fullUrl, ExternalResourceCollection allResources, EnumResourceType resourceType, EnumUrlType urlType, bool createIfMissing)
	{
	    // styly nemaji strom
	    if (resourceType == EnumResourceType.STYLE_ATTR) return null;

	    var url = new Uri(fullUrl);

	    string parentUrl = string.Empty;

	    EnumUrlType parentUrlType = urlType;

	    bool createParent = true;

	    switch (urlType)
	    {
		case EnumUrlType.PATH:
		    parentUrl = url.Scheme + "://" + url.Host + UrlPath.GetParentPath(url.AbsolutePath);
		    if (!parentUrl.EndsWith("/")) parentUrl += "/";
		    parentUrlType = EnumUrlType.FULLDOMAIN;
		    break;
		case EnumUrlType.FULLDOMAIN:
		    parentUrl = url.Scheme + "://" + url.Host;
		    parentUrlType = EnumUrlType.DOMAINWITHSUBDOMAINS;
		    break;
		case EnumUrlType.DOMAINWITHSUBDOMAINS:
			var baseDomain = Get2ndLevelDomain(url.Host);
			if (baseDomain == "shophost.example" || baseDomain == "shophostsk.example") baseDomain = Get3rdLevelDomain(url.Host);
			parentUrl = url.Scheme + "://*." + baseDomain;
			createParent = false;
			break;
	    }


	    if (String.IsNullOrEmpty(parentUrl)) return null;

	    var res = await allResources.FindItemAsync(parentUrl, resourceType, urlType);

	    if (res == null & createIfMissing)
	    {
		res = new ExternalResource(core, parentUrl, resourceType, urlType, true);
		allResources.Add(res);

		if (createParent) res.ParentResource = await GetParentResourceAsync(core, parentUrl, allResources, resourceType, parentUrlType, true);
	    }

	    return res;
	}

	private static string Get2ndLevelDomain(string domain)
	{
		// Keeps the last two labels: "cdn.a.com" gives "a.com"; hosts with two or fewer labels
		// come back unchanged.
		var parts = domain.Split(new[] { '.' });
		var c = parts.Length;
		if (parts.Length > 2) return $"{parts[c - 2]}.{parts[c - 1]}";
		return domain;
	}

	private static string Get3rdLevelDomain(string domain)
	{
		// Keeps the last three labels: "a.b.c.d" gives "b.c.d"; hosts with three or fewer labels
		// come back unchanged.
		var parts = domain.Split(new[] { '.' });
		var c = parts.Length;
		if (parts.Length > 3) return $"{parts[c - 3]}.{parts[c - 2]}.{parts[c - 1]}";
		return domain;
	}

	/// <summary>
	/// Runs the stored procedure at once, outside Save, passing only the child's key; a child not
	/// yet saved still has -2147483648 as its key.
	/// </summary>
	public void ChildAdded(ExternalResource newChild)
	{
	    if (newChild == null) throw new ArgumentNullException();

	    var sp = "sp_move_ExternalResources";
	    _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, sp, new SqlParameter("@intIDTargetResource", newChild.IDExternalResource));
	}
    }



}
