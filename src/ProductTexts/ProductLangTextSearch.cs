/*
 * Holds the searchable and display texts of one product in one language and text variant: names,
 * keywords, descriptions, a friendly name, a page title and description, an old URL and ten free
 * text slots. The internal constructor loads the row keyed by language, product and variant
 * through LoadByForeignKeys. If no row is found, it can fill the keys through CreateNew and mark
 * the object INSERTED. Each text property reads and writes the nested attributes object, with
 * CheckAttributes called before reads and SetAttrribute used for writes. Keywords are normalised
 * on the way in, and the first prior friendly name is remembered. GetIsEmpty reports whether any
 * content text is present.
 */
using System;
using System.Linq;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.ProductTexts
{
    public class ProductLangTextSearch : BaseBusinessObject, ISaveAsyncBusinessObject
    {

        #region LocalVars

        /// <summary>
        /// Column values for one row. IDs start at the sentinels that the outer class treats as
        /// "not set".
        /// </summary>
        private class ProductLangTextSearchAttributes : BaseAttributes
        {

            #region Const.Vars
            /// <summary>
            /// True only when each listed content field is null or empty. AutoFriendlyName, the IDs
            /// and the timestamps are not checked, so a row holding only an AutoFriendlyName counts
            /// as empty.
            /// </summary>
            public bool IsEmpty()
            {
                bool bRet = String.IsNullOrEmpty(this.Name) 
                            && String.IsNullOrEmpty(this.Keywords) 
                            && String.IsNullOrEmpty(this.Description) 
                            && String.IsNullOrEmpty(this.EnhancedDescription) 
                            && String.IsNullOrEmpty(this.FriendlyName) 
                            && String.IsNullOrEmpty(this.Title) 
                            && String.IsNullOrEmpty(this.PageDescription) 
                            && String.IsNullOrEmpty(this.Text1) 
                            && String.IsNullOrEmpty(this.Text2) 
                            && String.IsNullOrEmpty(this.Text3) 
                            && String.IsNullOrEmpty(this.Text4) 
                            && String.IsNullOrEmpty(this.Text5) 
                            && String.IsNullOrEmpty(this.Text6) 
                            && String.IsNullOrEmpty(this.Text7) 
                            && String.IsNullOrEmpty(this.Text8) 
                            && String.IsNullOrEmpty(this.Text9)
                            && String.IsNullOrEmpty(this.Text10)
                            && String.IsNullOrEmpty(this.OldUrl)
                            && String.IsNullOrEmpty(this.EnhancedName)
                            ;
                return bRet;
            }
            /// <summary>
            /// int.MinValue, widened to long, marks a row with no primary key yet.
            /// </summary>
            public Int64 IDLangTextSearch = int.MinValue;
            public Int32 IDProductBase = DBEngine.INT_NULL_VALUE; //FK
            public Int32 IDLanguage = DBEngine.INT_NULL_VALUE; //FK
            public Int64 IDProductTextVariant = int.MinValue; //FK
            public string Name = String.Empty;
            public string EnhancedName = String.Empty;
            public string Keywords = String.Empty;
            public string Description = String.Empty;
            public string EnhancedDescription = String.Empty;
            public string FriendlyName = String.Empty;
            public string AutoFriendlyName = String.Empty;
            public string Title = String.Empty;
            public string PageDescription = String.Empty;
            public string Text1 = String.Empty;
            public string Text2 = String.Empty;
            public string Text3 = String.Empty;
            public string Text4 = String.Empty;
            public string Text5 = String.Empty;
            public string Text6 = String.Empty;
            public string Text7 = String.Empty;
            public string Text8 = String.Empty;
            public string Text9 = String.Empty;
            public string Text10 = String.Empty;
            public string OldUrl = string.Empty;
            public DateTime InsertedOn = DBEngine.DATETIME_NULL_VALUE;
            public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;
            #endregion Const.Vars

            #region IPrimary
            /// <summary>
            /// The key is 64-bit, so the base uses SetPrimaryKey and GetLongPrimaryKey on
            /// IDLangTextSearch.
            /// </summary>
            public override bool IsLongPrimaryKey { get { return true; } }

            public override void SetPrimaryKey(Int64 Value)
            {
                IDLangTextSearch = Value;
            }
            public override long GetLongPrimaryKey()
            {
                return IDLangTextSearch;
            }
            #endregion IPrimary

        }

        private ProductLangTextSearchAttributes _Attributes = new ProductLangTextSearchAttributes();
        private ProductBase _ProductBase = null;
        private Language _Language = null;
        private ProductTextVariant _ProductTextVariant = null;
        /// <summary>
        /// Friendly name held before the first assignment through FriendlyName. It is set again
        /// only while it is null or empty.
        /// </summary>
        private string _prevFriendlyName;
        
        #endregion LocalVars

        #region ILockProtected

        #endregion Public.ILockProtected

        #region Properties

        /// <summary> Primary Key. </summary>
        public Int64 IDLangTextSearch
        {
            // Returns the key directly, with no CheckAttributes call.
            get
            {
                return _Attributes.IDLangTextSearch;
            }
        }

        public string Name
        {
            set
            {
                _Attributes.Name = SetAttrribute<string>(ref _Attributes.Name, value, "Name");
            }
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
        }

        public string EnhancedName
        {
            set
            {
                _Attributes.EnhancedName = SetAttrribute<string>(ref _Attributes.EnhancedName, value, "EnhancedName");
            }
            get
            {
                CheckAttributes("EnhancedName");
                return _Attributes.EnhancedName;
            }
        }

        public string FriendlyName
        {
            set
            {
                // Called before the current value is copied into _prevFriendlyName, as the getters
                // do before each read.
                CheckAttributes("FriendlyName");
                // Records the old value only once. With "a" stored, setting "b" records "a", and a
                // later "c" leaves "a" in place. If the old value was empty, the next assignment
                // records again.
                if (String.IsNullOrEmpty(_prevFriendlyName))
                {
                    _prevFriendlyName = _Attributes.FriendlyName;                    
                }
                _Attributes.FriendlyName = SetAttrribute<string>(ref _Attributes.FriendlyName, value, "FriendlyName");                
            }
            get
            {
                CheckAttributes("FriendlyName");
                return _Attributes.FriendlyName;
            }
        }

        public string AutoFriendlyName
        {
            set
            {
                // Uses the SetAttrribute overload without a property-name argument, unlike the
                // other text setters.
                _Attributes.AutoFriendlyName = SetAttrribute<string>(ref _Attributes.AutoFriendlyName, value);
            }
            get
            {
                CheckAttributes("AutoFriendlyName");
                return _Attributes.AutoFriendlyName;
            }
        }

        public string OldUrl
        {
            set
            {
                _Attributes.OldUrl = SetAttrribute<string>(ref _Attributes.OldUrl, value, "OldUrl");
            }
            get
            {
                CheckAttributes("OldUrl");
                return _Attributes.OldUrl;
            }
        }

        public string Title
        {
            set
            {
                _Attributes.Title = SetAttrribute<string>(ref _Attributes.Title, value, "Title");
            }
            get
            {
                CheckAttributes("Title");
                return _Attributes.Title;
            }
        }

        public string PageDescription
        {
            set
            {
                _Attributes.PageDescription = SetAttrribute<string>(ref _Attributes.PageDescription, value, "PageDescription");
            }
            get
            {
                CheckAttributes("PageDescription");
                return _Attributes.PageDescription;
            }
        }

        public string Keywords
        {
            set
            {
                // The items of the comma-separated list are stored trimmed.
                string sTmp = value;
                // Null or empty input is passed on unchanged. Otherwise empty items between commas
                // are dropped and the rest are rejoined with single commas, so " red ,,blue ,
                // green" is stored as "red,blue,green".
                if (!String.IsNullOrEmpty(value))
                {
                    string[] splitTmp = sTmp.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    sTmp = String.Empty;
                    foreach (string sItem in splitTmp)
                    {
					    // The first kept item starts the string and later items are prefixed with
					    // a comma. A whitespace-only item trims to empty: in first position it
					    // adds nothing, while later it leaves an empty item between two commas.
					    sTmp = sTmp.Length == 0 ? sItem.Trim() : String.Concat(sTmp, ",", sItem.Trim());
                    }                    
                }
                _Attributes.Keywords = SetAttrribute<string>(ref _Attributes.Keywords, sTmp, "Keywords");
            }
            get
            {
                CheckAttributes("Keywords");
                return _Attributes.Keywords;
            }
        }

        public string Description
        {
            set
            {
                _Attributes.Description = SetAttrribute<string>(ref _Attributes.Description, value, "Description");
            }
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
        }

        public string EnhancedDescription
        {
            set
            {
                _Attributes.EnhancedDescription = SetAttrribute<string>(ref _Attributes.EnhancedDescription, value, "EnhancedDescription");
            }
            get
            {
                CheckAttributes("EnhancedDescription");
                return _Attributes.EnhancedDescription;
            }
        }

        /// <summary>
        /// The ID getters have no setters. The IDs are written only by the parent property setters,
        /// by CreateNew or by a load.
        /// </summary>
        public int IDLanguage
        {
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
        }

        public Int32 IDProductBase
        {
            get
            {
                CheckAttributes("IDProductBase");
                return _Attributes.IDProductBase;
            }
        }

        public Int64 IDProductTextVariant
        {
            get
            {
                CheckAttributes("IDProductTextVariant");
                return _Attributes.IDProductTextVariant;
            }
        }

        /// <summary>
        /// Read-only here; no code in this class assigns InsertedOn or ChangedOn.
        /// </summary>
        public DateTime InsertedOn
        {
            get
            {
                CheckAttributes("InsertedOn");
                return _Attributes.InsertedOn;
            }
        }

        public DateTime ChangedOn
        {
            get
            {
                CheckAttributes("ChangedOn");
                return _Attributes.ChangedOn;
            }
        }

        /// <summary>
        /// Text1 to Text10 all follow the same pattern: SetAttrribute on write, CheckAttributes
        /// with the field name on read. Each slot is one of the fields that IsEmpty checks.
        /// </summary>
        public String Text1
        {
            set
            {
                _Attributes.Text1 = SetAttrribute<string>(ref _Attributes.Text1, value, "Text1");
            }
            get
            {
                CheckAttributes("Text1");
                return _Attributes.Text1;
            }
        }

        public String Text2
        {
            set
            {
                _Attributes.Text2 = SetAttrribute<string>(ref _Attributes.Text2, value, "Text2");
            }
            get
            {
                CheckAttributes("Text2");
                return _Attributes.Text2;
            }
        }

        public String Text3
        {
            set
            {
                _Attributes.Text3 = SetAttrribute<string>(ref _Attributes.Text3, value, "Text3");
            }
            get
            {
                CheckAttributes("Text3");
                return _Attributes.Text3;
            }
        }

        public String Text4
        {
            set
            {
                _Attributes.Text4 = SetAttrribute<string>(ref _Attributes.Text4, value, "Text4");
            }
            get
            {
                CheckAttributes("Text4");
                return _Attributes.Text4;
            }
        }

        public String Text5
        {
            set
            {
                _Attributes.Text5 = SetAttrribute<string>(ref _Attributes.Text5, value, "Text5");
            }
            get
            {
                CheckAttributes("Text5");
                return _Attributes.Text5;
            }
        }

        public String Text6
        {
            set
            {
                _Attributes.Text6 = SetAttrribute<string>(ref _Attributes.Text6, value, "Text6");
            }
            get
            {
                CheckAttributes("Text6");
                return _Attributes.Text6;
            }
        }

        public String Text7
        {
            set
            {
                _Attributes.Text7 = SetAttrribute<string>(ref _Attributes.Text7, value, "Text7");
            }
            get
            {
                CheckAttributes("Text7");
                return _Attributes.Text7;
            }
        }

        public String Text8
        {
            set
            {
                _Attributes.Text8 = SetAttrribute<string>(ref _Attributes.Text8, value, "Text8");
            }
            get
            {
                CheckAttributes("Text8");
                return _Attributes.Text8;
            }
        }

        public String Text9
        {
            set
            {
                _Attributes.Text9 = SetAttrribute<string>(ref _Attributes.Text9, value, "Text9");
            }
            get
            {
                CheckAttributes("Text9");
                return _Attributes.Text9;
            }
        }
		
        public String Text10
        {
            set
            {
                _Attributes.Text10 = SetAttrribute<string>(ref _Attributes.Text10, value, "Text10");
            }
            get
            {
                CheckAttributes("Text10");
                return _Attributes.Text10;
            }
        }

        public ProductBase ProductBase
        {
            set
            {
                // Assigns only while IDProductBase is still DBEngine.INT_NULL_VALUE. After a load
                // or CreateNew, assigning another product is ignored.
                if (_Attributes.IDProductBase == DBEngine.INT_NULL_VALUE)
                {
                    _ProductBase = (ProductBase)SetProperty(_ProductBase, value, ref _Attributes.IDProductBase, value != null ? value.IDProductBase : DBEngine.INT_NULL_VALUE);
                }
            }
            get
            {
                // Stores the GetPropertyValue result back into _ProductBase, so later calls reuse
                // that object.
                return _ProductBase = (ProductBase)GetPropertyValue("ProductBase", _ProductBase, IDProductBase);
            }
        }

        public Language Language
        {
            set
            {
                if (_Attributes.IDLanguage == DBEngine.INT_NULL_VALUE)
                {
                    _Language = (Language)SetProperty(_Language, value, ref _Attributes.IDLanguage, value != null ? value.IDLanguage : DBEngine.INT_NULL_VALUE);
                }
            }
            get
            {
                return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage);
            }
        }

        public ProductTextVariant ProductTextVariant
        {
            set
            {
                // Same one-time rule as ProductBase, with int.MinValue as the unset sentinel of
                // this long key.
                if (_Attributes.IDProductTextVariant == int.MinValue)
                {
                    _ProductTextVariant = (ProductTextVariant)SetProperty(_ProductTextVariant, value, ref _Attributes.IDProductTextVariant, value != null ? value.IDProductTextVariant : int.MinValue);
                }
            }
            get
            {
                return _ProductTextVariant = (ProductTextVariant)GetPropertyValue("ProductTextVariant", _ProductTextVariant, IDProductTextVariant);
            }
        }
        #endregion Properties

        #region AbstractBusinessObject Members

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }
        private static string _primaryKeyLabelLower = null;
        /// <summary>
        /// The static cache is shared by all instances. Only a non-empty label is kept, so an empty
        /// base result is fetched again each call.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;

        }
        #endregion


        #region Initialization

        public ProductLangTextSearch(BusinessCore inBusinessCore, Int64 PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }
        public ProductLangTextSearch(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }
        public ProductLangTextSearch(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }
        public ProductLangTextSearch(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        public ProductLangTextSearch(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <param name="CreateNewIfNotExists">Příznak, který říká, zda při nenalezení objektu při zadaných parametrech má být vytvořen.</param>
        internal ProductLangTextSearch(BusinessCore inBusinessCore, ProductBase inProductBase, Language inLanguage, ProductTextVariant inVariant, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Only the product and the language are checked for null here.
            if (inProductBase == null || inLanguage == null)
                throw new ENullObject();

            // Searches only when the language, product and variant IDs are all set. Otherwise a
            // stored row cannot match, so the else branch decides.
            if (inProductBase.IDProductBase != DBEngine.INT_NULL_VALUE &&
                inLanguage.IDLanguage != DBEngine.INT_NULL_VALUE &&
                inVariant.IDProductTextVariant != int.MinValue)
            {

                // Column names pair with the values below by position, so their order must stay
                // the same.
                string[] fk_field_names = new string[]{
						"intIDLanguage",
						"intIDProductBase",
                        "intIDProductTextVariant"
						};
                object[] fk_fields = new object[]{
								inLanguage.IDLanguage,
								inProductBase.IDProductBase,
                                inVariant.IDProductTextVariant
								};
                try
                {
                    this.LoadByForeignKeys(fk_field_names, fk_fields);
                }
                catch (EdbItmNotExists eItmEx)
                {
                    // A missing row becomes a new unsaved object only if CreateNewIfNotExists is
                    // set. Otherwise the not-found exception propagates.
                    if (CreateNewIfNotExists)
                        CreateNew(inProductBase, inLanguage, inVariant);
                    else
                        throw eItmEx;
                }
            }
            else
            {
                // With a key part unset, the caller gets a new object, or EObjectNotInserted when
                // creation is not allowed.
                if (CreateNewIfNotExists)
                    CreateNew(inProductBase, inLanguage, inVariant);
                else
                    throw new EObjectNotInserted();
            }
        }

        /// <summary>
        /// Caches the three parents, copies their IDs as they are, including sentinels from unsaved
        /// parents, and marks the object INSERTED. The text fields keep their empty defaults.
        /// </summary>
        private void CreateNew(ProductBase inProductBase, Language inLanguage, ProductTextVariant inVariant)
        {
            _Language = inLanguage;
            _ProductBase = inProductBase;
            _ProductTextVariant = inVariant;
            _Attributes.IDLanguage = inLanguage.IDLanguage;
            _Attributes.IDProductBase = _ProductBase.IDProductBase;
            _Attributes.IDProductTextVariant = _ProductTextVariant.IDProductTextVariant;
            _SaveState = EnumSaveState.INSERTED;
        }

        #endregion Initialization

        #region DBO Members

        /// <summary>
        /// Both save overrides delegate unchanged to the base.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }

        protected async override System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
        }

        /// <summary>
        /// Calls CheckAttributes first so that IsEmpty tests the object's current attribute values.
        /// A newly created object has only empty defaults and reports true.
        /// </summary>
        public bool GetIsEmpty()
        {
            CheckAttributes();
            return _Attributes.IsEmpty();
        }


        #endregion DBO Members
    }
}
