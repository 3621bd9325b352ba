/*
 * Holds the language-specific texts of a base product: names, page title and description,
 * keywords, friendly and old URLs, custom text fields and a disabled flag, all stored in one
 * ProductBaseLangAttrsAttributes record. A row is identified by a language key and a product base
 * key. Getters call CheckAttributes before reading a field, and setters pass the field by ref to
 * SetAttrribute. The ProductBase and Language objects are resolved from those keys when first
 * read. The internal constructor loads the row for a product and language pair or, when asked,
 * builds a new unsaved one. Before a changed object is saved, the core's FriendlyUrlManager can
 * generate auto friendly names. Derived texts come from a cached collection, reused from the
 * parent product when possible. The collection classes add a typed indexer and a lookup by
 * language.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.ProductTexts;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Provozní business třída jazykových atributů základního produktu.
    /// </summary>
    public class ProductBaseLangAttrs : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Backing record for every property here; each setter passes its field by ref to
        /// SetAttrribute and stores the value it returns.
        /// </summary>
        private ProductBaseLangAttrsAttributes _Attributes = new ProductBaseLangAttrsAttributes();
        /// <summary>
        /// Cached linked objects, resolved from IDProductBase and IDLanguage by the property
        /// getters and filled directly by CreateNew.
        /// </summary>
        private ProductBase _ProductBase;
        private Language _Language;
        /// <summary>
        /// Friendly name as it was before the first change made through the FriendlyName setter; it
        /// stays null until then, and FriendlyNameChanged relies on that.
        /// </summary>
        private string _prevFriendlyName;
        /// <summary>
        /// Static cache shared by all instances of this type; filled by GetPrimaryKeyLabelLower.
        /// </summary>
        private static string _primaryKeyLabelLower;

        /// <summary>
        /// Primary key of the record; unlike the other getters it reads the field without calling
        /// CheckAttributes.
        /// </summary>
        public int IDRow
        {
            get
            {
                return _Attributes.IDRow;
            }
        }

        /// <summary>
        /// Název produktu.
        /// </summary>
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                _Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Name");
            }
        }

        /// <summary>
        /// Název produktu doplněný o nějaký dodatek, využití nemusí být vázáno na produkt, může být používán pro jiné 
        /// entity. Uplatňuje se např. při generování titulků (title) stránek, je součástí strukturovaných dat.
        /// </summary>
        public string EnhancedName
        {
            get
            {
                CheckAttributes("EnhancedName");
                return _Attributes.EnhancedName;
            }
            set
            {
                _Attributes.EnhancedName = SetAttrribute(ref _Attributes.EnhancedName, value, "EnhancedName");
            }
        }

        /// <summary>
        /// Zkrácený název produktu vulgo "přátelská adresa stránky". Zvolený tak, aby bylo možné ho využít v URL.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                CheckAttributes("FriendlyName");
                return _Attributes.FriendlyName;
            }
            set
            {
                CheckAttributes("FriendlyName");
                // Only the first change is remembered: after A, then B, then C, the previous name
                // stays A, so FriendlyNameChanged compares C with A. If the stored name is null,
                // nothing is captured and a later set tries again.
                if(_prevFriendlyName == null)
                    _prevFriendlyName=_Attributes.FriendlyName;
                _Attributes.FriendlyName = SetAttrribute(ref _Attributes.FriendlyName, value, "FriendlyName");
            }
        }

        public string AutoFriendlyName
        {
            get
            {
                CheckAttributes("AutoFriendlyName");
                return _Attributes.AutoFriendlyName;
            }
            set
            {
                _Attributes.AutoFriendlyName = SetAttrribute(ref _Attributes.AutoFriendlyName, value);
            }
        }

        /// <summary>
        /// Stará url - pokud tato url je používána na webu a je rozdílná od žádoucí url, 
        /// systém přesměruje na požadovanou.
        /// </summary>
        public string OldUrl
        {
            get
            {
                CheckAttributes("OldUrl");
                return _Attributes.OldUrl;
            }
            set
            {
                // The value is normalized to a site-relative path before it is stored, so an
                // absolute URL loses its scheme and host.
                string url = getUrlPath(value);
                
                _Attributes.OldUrl = SetAttrribute(ref _Attributes.OldUrl, url, "OldUrl");
            }
        }

        /// <summary>
        /// Pokud se jedná o absolutní cestu je vrácena relativní URL, tj. pro http://shop.example/nahrad/volano/na/server/8?me=a vrací /nahrad/volano/na/server/8?me=a.
        /// </summary>
        private string getUrlPath(string url)
        {
            // Null and empty values are returned as they are. A string that isn't a well-formed
            // URI, for example one with an unescaped space, only gets a leading slash.
            if (string.IsNullOrEmpty(url))
                return url;
            else if(!Uri.IsWellFormedUriString(url, UriKind.RelativeOrAbsolute))
                return ensureFirstSlash(url);
            else
            {
                Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
                
                // Relative input such as "cat/item" becomes "/cat/item", and a lone "/" becomes
                // empty in ensureFirstSlash.
                if(!uri.IsAbsoluteUri)
                {
                    return ensureFirstSlash(url);
                }
                else
                {
                    // For an absolute URL only the path and query are kept, so a URL whose path is
                    // /a/b and whose query is ?x=1 yields "/a/b?x=1". A URL pointing at the site
                    // root yields "/", which is stored as empty.
                    string result = uri.PathAndQuery;
                    if (result == "/")
                        return string.Empty;
                    else
                    {
                        result = ensureFirstSlash(result);
                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// Makes a non-empty value start with "/" and turns a root-only value into empty: "abc"
        /// gives "/abc", "/abc" stays as it is, "/" gives "", and null or "" are returned
        /// unchanged.
        /// </summary>
        private static string ensureFirstSlash(string url)
        {
            string result = url;
            if (result == "/")
                return string.Empty;
            else
            {
                if (!string.IsNullOrEmpty(result) && !result.StartsWith("/"))
                    result = "/" + result;

                return result;
            }
        }

        /// <summary>
        /// Text, který bude umístěný v hlavičce stránek.
        /// </summary>
        public string Title
        {
            get
            {
                CheckAttributes("Title");
                return _Attributes.Title;
            }
            set 
            {
                _Attributes.Title = SetAttrribute(ref _Attributes.Title, value, "Title");
            }
        }
        
        /// <summary>
        /// Popis stránky, který bude umístěný v hlavičce stránek.
        /// </summary>
        public string PageDescription
        {
            get
            {
                CheckAttributes("PageDescription");
                return _Attributes.PageDescription;
            }
            set
            {
                _Attributes.PageDescription = SetAttrribute(ref _Attributes.PageDescription, value, "PageDescription");
            }
        }

        /// <summary>
        /// Klíčová slova používaná v hlavičce dokumentu (meta - keywords atribut content). Na úrovni business<br/>
        /// vrstvy není podporován ENUMERATOR pro zjištění jednotlivých keywords. Jejich extrakci si pro <br/>
        /// potřebu aplikačních objektů uděláte sami, lze to udělat s text funkcí Split.
        /// </summary>
        public string Keywords
        {
            get
            {
                CheckAttributes("Keywords");
                return _Attributes.Keywords;
            }
            set
            {
                string result=value;
                _Attributes.Keywords = SetAttrribute(ref _Attributes.Keywords, result, "Keywords");
            }
        }

        /// <summary>
        /// Popis produktu.
        /// </summary>
        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set
            {
                _Attributes.Description = SetAttrribute(ref _Attributes.Description, value, "Description");
            }
        }

        /// <summary>
        /// Popis produktu doplněný o nějaký dodatek, 
        /// využití nemusí být vázáno na produkt, může být používán pro jiné 
        /// entity. Uplatňuje se např. při generování popisu (description) stránek, je součástí strukturovaných dat.
        /// </summary>
        public string EnhancedDescription
        {
            get
            {
                CheckAttributes("EnhancedDescription");
                return _Attributes.EnhancedDescription;
            }
            set
            {
                _Attributes.EnhancedDescription = SetAttrribute(ref _Attributes.EnhancedDescription, value, "EnhancedDescription");
            }
        }

        /// <summary>
        /// Indikace, zda je v daném jazyce produkt vyřazen z nabídky.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Disabled
        {
            get
            {
                CheckAttributes("Disabled");
                return _Attributes.Disabled;
            }
            set
            {
                _Attributes.Disabled = SetAttrribute(ref _Attributes.Disabled, value);
            }
        }

        /// <summary>
        /// ID jazyka.
        /// </summary>
        public int IDLanguage
        {
            // Read-only here; the key is set through the Language setter or by CreateNew.
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
        }

        /// <summary>
        /// ID základního produktu, ke kterému se tyto lokospecifické atributy vztahují.
        /// </summary>
        public int IDProductBase
        {
            // Read-only here; the key is set through the ProductBase setter or by CreateNew.
            get
            {
                CheckAttributes("IDProductBase");
                return _Attributes.IDProductBase;
            }
        }

        /// <summary>
        /// Volitelné textové pole označené fCustom1.
        /// </summary>
        public string Text1
        {
            get
            {
                CheckAttributes("Text1");
                return _Attributes.Text1;
            }
            set
            {
                _Attributes.Text1 = SetAttrribute(ref _Attributes.Text1, value, "Text1");
            }
        }

        public string Text6
        {
            get
            {
                CheckAttributes("Text6");
                return _Attributes.Text6;
            }
            set
            {
                _Attributes.Text6 = SetAttrribute(ref _Attributes.Text6, value, "Text6");
            }
        }

        public string Text7
        {
            get
            {
                CheckAttributes("Text7");
                return _Attributes.Text7;
            }
            set
            {
                _Attributes.Text7 = SetAttrribute(ref _Attributes.Text7, value, "Text7");
            }
        }

        public string Text8
        {
            get
            {
                CheckAttributes("Text8");
                return _Attributes.Text8;
            }
            set
            {
                _Attributes.Text8 = SetAttrribute(ref _Attributes.Text8, value, "Text8");
            }
        }

        public string Text9
        {
            get
            {
                CheckAttributes("Text9");
                return _Attributes.Text9;
            }
            set
            {
                _Attributes.Text9 = SetAttrribute(ref _Attributes.Text9, value, "Text9");
            }
        }

        public string Text10
        {
            get
            {
                CheckAttributes("Text10");
                return _Attributes.Text10;
            }
            set
            {
                _Attributes.Text10 = SetAttrribute(ref _Attributes.Text10, value, "Text10");
            }
        }

        /// <summary>
        /// Volitelné textové pole označené fCustom2.
        /// </summary>
        public string Text2
        {
            get
            {
                CheckAttributes("Text2");
                return _Attributes.Text2;
            }
            set
            {
                _Attributes.Text2 = SetAttrribute(ref _Attributes.Text2, value, "Text2");
            }
        }

        public string Text3
        {
            get
            {
                CheckAttributes("Text3");
                return _Attributes.Text3;
            }
            set
            {
                _Attributes.Text3 = SetAttrribute(ref _Attributes.Text3, value, "Text3");
            }
        }

        public string Text4
        {
            get
            {
                CheckAttributes("Text4");
                return _Attributes.Text4;
            }
            set
            {
                _Attributes.Text4 = SetAttrribute(ref _Attributes.Text4, value, "Text4");
            }
        }

        public string Text5
        {
            get
            {
                CheckAttributes("Text5");
                return _Attributes.Text5;
            }
            set
            {
                _Attributes.Text5 = SetAttrribute(ref _Attributes.Text5, value, "Text5");
            }
        }

        /// <summary>
        /// Odkaz na objekt základního produktu, k němuž se vztahují atributy v tomto objektu.
        /// </summary>
        public ProductBase ProductBase
        {
            get
            {
                // Resolves the product from IDProductBase through the base class and keeps the
                // result in _ProductBase for later calls.
                return _ProductBase = (ProductBase)GetPropertyValue("ProductBase", _ProductBase, IDProductBase);
            }
            set
            {
                // A product can be assigned only while no product key is stored, meaning the key
                // is still int.MinValue. Once a product is assigned or loaded, later assignments
                // are ignored. Assigning null keeps the key at int.MinValue.
                if (_Attributes.IDProductBase == int.MinValue)
                    _ProductBase = (ProductBase)SetProperty(_ProductBase, value, ref _Attributes.IDProductBase, ((value==null) ? int.MinValue : value.IDProductBase));
            }
        }

        /// <summary>
        /// Odkaz na objekt jazyka, ke kterému vztahují se atributy v tomto objektu.
        /// </summary>
        public Language Language
        {
            get
            {
                // Resolves the language from IDLanguage and keeps the result in _Language.
                return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage);
            }
            set
            {
                // Same rule as ProductBase: a language can be assigned only while IDLanguage is
                // still int.MinValue.
                if (_Attributes.IDLanguage == int.MinValue)
                    _Language = (Language)SetProperty(_Language, value, ref _Attributes.IDLanguage, ((value == null) ? int.MinValue : value.IDLanguage));
            }
        }

        /// <summary>
        /// Gives the base class the backing record it reads and writes.
        /// </summary>
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// The base class works with the Bases module of the core for this type.
        /// </summary>
        protected override Quaretix.InShop.MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        /// <summary>
        /// The base class computes the label on the first call, and the static field keeps it so
        /// that later calls from any instance return it directly. An empty result is not kept and
        /// is computed again next time.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        /// <summary>
        /// Konstruktor, který načte objekt podle primárního klíče.
        /// </summary>
        public ProductBaseLangAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        { }
        /// <summary>
        /// These constructors pass their data straight to the base class.
        /// </summary>
        public ProductBaseLangAttrs(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        { }

        public ProductBaseLangAttrs(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        { }

        public ProductBaseLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        public ProductBaseLangAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        /// <summary>
        /// Finds the attributes of a product base in one language. When both parents have keys, the
        /// row is loaded by those two keys. If no row exists, CreateNewIfNotExists decides between
        /// a new unsaved object and rethrowing EdbItmNotExists. When either parent has no key yet,
        /// no lookup is possible, so the constructor either creates a new object or throws
        /// EObjectNotInserted.
        /// </summary>
        internal ProductBaseLangAttrs(BusinessCore inBusinessCore, ProductBase inProductBase, Language inLanguage, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Both parents are required; a null one throws ENullObject before any lookup.
            if (inProductBase == null || inLanguage == null)
                throw new Quaretix.InShop.Misc.Exceptions.ENullObject();

            if ((inProductBase.IDProductBase != int.MinValue) && (inLanguage.IDLanguage != int.MinValue))
            {
                // Property names and values are matched by position, so both arrays must keep the
                // same order: language first, then product base.
                string[] Properties = { "intIDLanguage", "intIDProductBase" };
                object[] ForeignKeysObjs = { inLanguage.IDLanguage, inProductBase.IDProductBase };
                try
                {
                    this.LoadByForeignKeys(Properties, ForeignKeysObjs);
                }
                catch (EdbItmNotExists e)
                {
                    if(CreateNewIfNotExists)
                        CreateNew(inProductBase, inLanguage);
                    else
                        throw e;
                }
            }
            else
                if (CreateNewIfNotExists)
                    CreateNew(inProductBase, inLanguage);
                else
                    throw new EObjectNotInserted();
        }

        /// <summary>
        /// Stores both parents and their keys and marks the object INSERTED, so the next save
        /// inserts a row. If a parent is unsaved, the key copied from it is int.MinValue.
        /// </summary>
        private void CreateNew(ProductBase inProductBase, Language inLanguage)
        {
            this._Language = inLanguage;
            this._ProductBase = inProductBase;
            _Attributes.IDLanguage = inLanguage.IDLanguage;
            _Attributes.IDProductBase = _ProductBase.IDProductBase;
            _SaveState = EnumSaveState.INSERTED;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // Auto friendly names are generated only for a changed object, and only when a
            // FriendlyUrlManager exists and generation isn't disabled on the core. Generation runs
            // before the base save, so its results are written in the same save.
            if(SaveState != EnumSaveState.UNCHANGED)
                if(_BusinessCore.FriendlyUrlManager!=null && !_BusinessCore.GenerateAutoFriendlyNameDisabled)
                _BusinessCore.FriendlyUrlManager.GenerateAutoFriendlyNames(this);
            base.SaveAttrs(CheckVersion);
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            // Same steps as SaveAttrs; the name generation itself is a synchronous call and is not
            // awaited.
            if (SaveState != EnumSaveState.UNCHANGED)
                if (_BusinessCore.FriendlyUrlManager != null && !_BusinessCore.GenerateAutoFriendlyNameDisabled)
                    _BusinessCore.FriendlyUrlManager.GenerateAutoFriendlyNames(this);
            await base.SaveAttrsAsync(CheckVersion);
        }

        /// <summary>
        /// One table for all instances of this type, handed to the base class through
        /// getWriteInPropertyTable. ConcurrentDictionary allows instances on different threads to
        /// use it at the same time.
        /// </summary>
        private static ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new ConcurrentDictionary<string,bool>();

        protected override ConcurrentDictionary<string, bool> getWriteInPropertyTable()
        {
            return _canWriteInPropertyTable;
        }

        /// <summary>
        /// Makes sure the attributes are available, then lets the record decide whether it holds
        /// any values.
        /// </summary>
        public bool GetIsEmpty()
        {
            CheckAttributes();

            return _Attributes.IsEmpty();
        }

        /// <summary>
        /// Plain flag with no logic in this class; it keeps whatever value callers set.
        /// </summary>
        public bool AutoFriendlyNameChanged { get; set; }

        public bool FriendlyNameChanged
        {
            // A friendly name never set has no previous value and is unchanged.
            get { return _prevFriendlyName != null && FriendlyName != _prevFriendlyName; }
        }

        #region Param getter+caching

        private ProductLangTextDerivedCollection _DerivedTexts;
        /// <summary>
        /// Built on first access and then kept for the lifetime of this object; which collection is
        /// used depends on the core settings and on the parent collection at that moment.
        /// </summary>
        internal ProductLangTextDerivedCollection DerivedTexts
        {
            get
            {
                if (_DerivedTexts == null)
                {
                    // When derived texts aren't installed, a collection for this product base is
                    // created and marked as manually filled.
                    if (!_BusinessCore.IsDerivedTextsInstalled)
                    {
                        _DerivedTexts = new ProductLangTextDerivedCollectionForProductBase(_BusinessCore, "ProductLangTextsDerived1", this.ProductBase);
                        _DerivedTexts.ManuallyFilled = true;
                    }
                    else if (this.ParentCollection != null && this.ParentCollection.ParentObject is ProductBase)
                    {
                        // When this object belongs to a collection owned by a ProductBase, that
                        // product's derived texts for the main text variant are reused instead of
                        // creating a separate collection.
                        ProductBase inParentProduct = this.ParentCollection.ParentObject as ProductBase;
                        _DerivedTexts = inParentProduct.GetDerivedTexts(_BusinessCore.MainProductTextVariant.IDProductTextVariant);
                    }
                    else
                    {
                        // Otherwise a separate collection for this product base is created and
                        // filtered to the main text variant.
                        _DerivedTexts = new ProductLangTextDerivedCollectionForProductBase(_BusinessCore, "ProductLangTextsDerived1", this.ProductBase);
                        _DerivedTexts.setFilterCondition("IDProductTextVariant", _BusinessCore.MainProductTextVariant.IDProductTextVariant);
                    }
                }

                return _DerivedTexts;
            }
        }

        #endregion Param getter+caching

        #region Derived Texts

        /// <summary>
        /// Looks the text up in DerivedTexts by language, main text variant, product base, derivate
        /// type and field, and returns null when no such text exists.
        /// </summary>
        public string GetDerivedFieldText(EnumProductTextField idField, EnumProductTextDerivate derivateType)
        {
            var dtCol = this.DerivedTexts;
            ProductLangTextDerived plt = dtCol.FindFieldText(
                                this.IDLanguage,
                                _BusinessCore.MainProductTextVariant.IDProductTextVariant,
                                this.IDProductBase,
                                derivateType,
                                idField
                                );

            return plt != null ? plt.TextValue : null;
        }

        /// <summary>
        /// Creates, updates or removes one derived text and returns true only when it changed
        /// something. With no text and an empty value, the result is false. With no text and "abc",
        /// a new text is created, added and filled. An existing text given an empty or null value
        /// is removed. An existing "abc" set to "abd" is updated, and set to "abc" again it returns
        /// false.
        /// </summary>
        public async Task<bool> SetDerivedFieldAsync(EnumProductTextField idField,EnumProductTextDerivate derivateType, string textValue)
        {
            var dtCol = this.DerivedTexts;
            var derivedText = await dtCol.FindFieldTextAsync(this.IDLanguage, 
                this._BusinessCore.MainProductTextVariant.IDProductTextVariant, 
                this.IDProductBase, 
                derivateType,
                idField);

            if (derivedText == null)
            {
                if (!string.IsNullOrEmpty(textValue))
                {
                    // The last argument is passed as true when the text is created for a new
                    // value.
                    derivedText = new ProductLangTextDerived(
                            this._BusinessCore,
                            this.ProductBase,
                            this.Language,
                            this._BusinessCore.MainProductTextVariant,
                            derivateType,
                            idField,
                            true);
                    dtCol.Add(derivedText);
                    derivedText.TextValue = textValue;
                    return true;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(textValue))
                {
                        dtCol.Remove(derivedText);
                        return true;
                }
                else if (derivedText.TextValue != textValue)
                {
                    derivedText.TextValue = textValue;
                    return true;
                }
            }
            return false;
        }
        #endregion Derived texts

    }

    /// <summary>
    /// Kolekce provozních business objektů třídy ProductBaseLangAttrs.
    /// </summary>
    public class ProductBaseLangAttrsCollection : BasicCollection
    {
        public ProductBaseLangAttrsCollection(BusinessCore inpBussinessCore, String Name)
            : base(inpBussinessCore, Name)
        {  }

        public ProductBaseLangAttrsCollection(BusinessCore inpBussinessCore, String Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {  }

        public ProductBaseLangAttrsCollection(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrs)
            : base(inBusinessCore, objAttrs)
        { }

        
        public ProductBaseLangAttrsCollection(BasicCollection parentColl)
            : base(parentColl)
        {  }

        public ProductBaseLangAttrs this[int index]
        {
            get { return (ProductBaseLangAttrs)GetObject(index); }
        }

        /// <summary>
        /// Linear search that returns the first item whose language key matches, or null. Each
        /// check reads the item's Language object, which its getter resolves and keeps per item.
        /// </summary>
        public ProductBaseLangAttrs FindValueByLanguage(int inIDLanguage)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Language.IDLanguage == inIDLanguage)
                    return this[i];
            }
            return null; 
        }
    }
    /// <summary>
    /// Kolekce provozních business objektů třídy ProductBaseLangAttrs,
    /// specielně pro objekty, kolekce je při zakládání přiřazena k objektu ProductBase.
    /// </summary>
    public class ProductBaseLangAttrsCollectionForProductBase: ProductBaseLangAttrsCollection
    {
        /// <summary>
        /// Only constructors; indexer and lookup come from ProductBaseLangAttrsCollection.
        /// </summary>
        public ProductBaseLangAttrsCollectionForProductBase(BusinessCore inpBussinessCore, String Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }

        public ProductBaseLangAttrsCollectionForProductBase(BasicCollection parentColl)
            : base(parentColl)
        { }
    
    
    }
    /// <summary>
    /// Kolekce provozních business objektů třídy ProductBaseLangAttrs specielně
    /// implementovaná pro objekty, kolekce je při zakládání přiřazena k objektu Product.
    /// </summary>
    public class ProductBaseLangAttrsCollectionForProduct : ProductBaseLangAttrsCollection
    {
        /// <summary>
        /// Konstruktor třídy ProductBaseLangAttrsCollectionForProduct
        /// </summary>
        /// <param name="inpBussinessCore">Reference na globální BusinessCore</param>
        /// <param name="Name">Název kolekce</param>
        /// <param name="Owner">Reference na objekt vlastníka kolekce.</param>
        public ProductBaseLangAttrsCollectionForProduct(
            BusinessCore inpBussinessCore,
            String Name,
            BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
        }

        public ProductBaseLangAttrsCollectionForProduct(BasicCollection parentColl)
            : base(parentColl)
        { }
    }
}
