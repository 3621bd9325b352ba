/*
 * Holds the per-language texts of a catalogue level (name, descriptions, title, page description,
 * friendly names, banner, five free texts) as a business object over a LevelLangAttributes record.
 * Properties read and write that record through CheckAttributes and SetAttrribute, while Level and
 * Language are bound once by id and then resolved lazily. A record is found by its level/language
 * pair, either by foreign-key loading in the constructor or by LoadByBindObjects, which keeps the
 * resolved primary key in the core cache. A missing pair can become a new INSERTED record. Saving
 * first regenerates automatic friendly names, and DerivedTexts links the record to the derived
 * texts of the main text variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Levels;
using System.Reflection;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore.Dynamic;
using Quaretix.InShop.BusinessLayer.LevelTexts;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelLangAttrs : BaseBusinessObject
    {
        #region Fields

        /// <summary>
        /// Static initializers run in textual order, so this lock exists before the two field-info
        /// arrays below are built; initAttrFieldInfos still recreates it if it is null.
        /// </summary>
        private static object _initLock = new object();
        /// <summary>
        /// Field list for full loads: every public field of LevelLangAttributes.
        /// </summary>
        private static EnhFieldInfo[] _attrFieldInfos = initAttrFieldInfos(false);
        /// <summary>
        /// Field list used when the object data is flagged OnlyShortData: only Name, the three ids
        /// and the two friendly names.
        /// </summary>
        private static EnhFieldInfo[] _shortAttrFieldInfos = initAttrFieldInfos(true);

        #endregion

        /// <summary>
        /// Backing record for every property below; it is created by CreateAttributes and handed to
        /// the base class through Attributes.
        /// </summary>
        LevelLangAttributes _Attributes;
        /// <summary>
        /// Cached related objects, filled by the Level and Language getters, by CreateNew and by
        /// LoadByBindObjects.
        /// </summary>
        Level _Level;
        Language _Language;

        [ExchangeAttrs(true)]
        public string Name
        {
            get
            {
                CheckAttributes("Name");
                return _Attributes.Name;
            }
            set
            {
                // The setter stores whatever SetAttrribute returns, and every writable property
                // here follows this pattern.
                _Attributes.Name = (string)SetAttrribute(ref _Attributes.Name, value);
            }
        }

        /// <summary>
        /// First FriendlyName captured by the setter; null means no set has captured a value yet.
        /// FriendlyNameChanged compares against it.
        /// </summary>
        protected string _prevFriendlyName;

        public string GetLangCode()
        {
            // Goes through the Language property, so a null Language makes this call throw.
            return Language.Code;
        }

        [ExchangeAttrs(true)]
        public string Keywords
        {
            get
            {
                CheckAttributes("Keywords");
                return _Attributes.Keywords;
            }
            set
            {
                _Attributes.Keywords = ((string)SetAttrribute(ref _Attributes.Keywords, value));
            }
        } 

        [ExchangeAttrs(true)]
        public string Banner
        {
            get
            {
                CheckAttributes("Banner");
                return _Attributes.Banner;
            }
            set
            {
                _Attributes.Banner = ((string)SetAttrribute(ref _Attributes.Banner, value));

                // Clearing the banner (null or empty) also clears IDBanner through its own setter,
                // so no banner id outlives its banner; a non-empty banner leaves IDBanner
                // untouched.
                if (string.IsNullOrEmpty(_Attributes.Banner))
                    IDBanner = String.Empty;
            }
        }

        [ExchangeAttrs(true)]
        public string IDBanner
        {
            get
            {
                CheckAttributes("IDBanner");
                return _Attributes.IDBanner;
            }
            set
            {
                _Attributes.IDBanner = ((string)SetAttrribute(ref _Attributes.IDBanner, value));
            }
        }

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
                _Attributes.Disabled = ((bool)SetAttrribute(ref _Attributes.Disabled, value));
            }
        }
    

        [ExchangeAttrs(true)]
        public string Description
        {
            get
            {
                CheckAttributes("Description");
                return _Attributes.Description;
            }
            set
            {
                _Attributes.Description = ((string)SetAttrribute(ref _Attributes.Description, value));
            }
        }

        [ExchangeAttrs(true)]
        public string EnhancedDescription
        {
            get
            {
                CheckAttributes("EnhancedDescription");
                return _Attributes.EnhancedDescription;
            }
            set
            {
                _Attributes.EnhancedDescription = ((string)SetAttrribute(ref _Attributes.EnhancedDescription, value));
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
                _Attributes.AutoFriendlyName = ((string)SetAttrribute(ref _Attributes.AutoFriendlyName, value));
            }
        }

        public string OldUrl
        {
            get
            {
                CheckAttributes("OldUrl");
                return _Attributes.OldUrl;
            }
            set
            {
                _Attributes.OldUrl = ((string)SetAttrribute(ref _Attributes.OldUrl, value));
            }
        }



        public string FriendlyName
        {
            get
            {
                CheckAttributes("FriendlyName");
                return _Attributes.FriendlyName;
            }
            // Only the first value before any change is kept in _prevFriendlyName; later sets do
            // not overwrite it.
            set
            {
                CheckAttributes("FriendlyName");
                // If the stored name is still null at this point, nothing is captured, and the
                // next set tries again.
                if (_prevFriendlyName == null)
                    _prevFriendlyName = _Attributes.FriendlyName;
                _Attributes.FriendlyName = (string)SetAttrribute(ref _Attributes.FriendlyName, value);
            }
        }



        public bool FriendlyNameChanged
        {
            get
            {
                // True only after a set has captured a previous value and the current name differs
                // from it; e.g. loaded "shoes", set to "boots" gives true, and set back to "shoes"
                // gives false.
                return _prevFriendlyName != null && FriendlyName != _prevFriendlyName;
            }
        }



        public bool AutoFriendlyNameChanged { get; set; }

        public string Title
        {
            get
            {
                CheckAttributes("Title");
                return _Attributes.Title;
            }
            set
            {
                _Attributes.Title = ((string)SetAttrribute(ref _Attributes.Title, value));
            }
        }

        public string PageDescription
        {
            get
            {
                CheckAttributes("PageDescription");
                return _Attributes.PageDescription;
            }
            set
            {
                _Attributes.PageDescription = ((string)SetAttrribute(ref _Attributes.PageDescription, value));
            }
        }
        
        public string Text1
        {
            get
            {
                CheckAttributes("Text1");
                return _Attributes.Text1;
            }
            set
            {
                _Attributes.Text1 = ((string)SetAttrribute(ref _Attributes.Text1, value));
            }
        }
        
        public string Text2
        {
            get
            {
                CheckAttributes("Text2");
                return _Attributes.Text2;
            }
            set
            {
                _Attributes.Text2 = ((string)SetAttrribute(ref _Attributes.Text2, value));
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
                _Attributes.Text3 = ((string)SetAttrribute(ref _Attributes.Text3, value));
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
                _Attributes.Text4 = ((string)SetAttrribute(ref _Attributes.Text4, value));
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
                _Attributes.Text5 = ((string)SetAttrribute(ref _Attributes.Text5, value));
            }
        }

        /// <summary>
        /// Read-only here; the id is assigned through the Level setter or CreateNew.
        /// </summary>
        public int IDLevel
        {
            get
            {
                CheckAttributes("IDLevel");
                return _Attributes.IDLevel;
            }
        }

        public int IDLanguage
        {
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
        }

        public int IDRow
        {
            get
            {
                // Unlike the other getters, this one reads the record without calling
                // CheckAttributes.
                return _Attributes.IDRow;
            }
        }

        public Level Level
        {
            get
            {
                // The result is stored back in _Level, so later reads hand GetPropertyValue the
                // cached object along with the bound IDLevel.
                return _Level =
                    (Level)GetPropertyValue("Level", _Level,
                    this.IDLevel);
            }
            set
            {
                // The level can only be bound while IDLevel is still int.MinValue (unset); after
                // that, further sets are ignored without error. A null value writes int.MinValue
                // as the id.
                if (_Attributes.IDLevel == int.MinValue)
                    _Level = (Level)SetProperty(_Level, value,
                         ref _Attributes.IDLevel,
                        value != null ? value.IDLevel : int.MinValue);
            }
        }


        [ExchangeAttrs(true)]
        public Language Language
        {
            get
            {
                return _Language =
                    (Language)GetPropertyValue("Language", _Language,
                    this.IDLanguage);
            }
            set
            {
                // Same one-time binding rule as Level, keyed on IDLanguage.
                if (_Attributes.IDLanguage == int.MinValue)
                    _Language = (Language)SetProperty(_Language, value,
                         ref _Attributes.IDLanguage,
                        value != null ? value.IDLanguage : int.MinValue);
            }
        }

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        protected override void CreateAttributes()
        {
            // Keeps an existing record, so repeated calls never drop values that were already
            // loaded.
            if (_Attributes == null)
                _Attributes = new LevelLangAttributes();
        }

        protected override BaseModule Get_Module()
        {
            // LoadByBindObjects casts this result to LevelModule, so it has to stay the levels
            // module.
            return _BusinessCore.MicroCore.Catalogue.Levels.Level;
        }

        /// <summary>
        /// Static, so the label is computed once and shared by all instances; an empty result from
        /// the base is not cached and is recomputed on each call.
        /// </summary>
        static string _primaryKeyLabelLower;
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        public LevelLangAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public LevelLangAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        internal LevelLangAttrs(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {

        }
        /// <summary>
        /// Finds the record for a level/language pair; both must be non-null, or ENullObject is
        /// thrown. When both ids are saved, it loads by the intIDLanguage/intIDLevel columns, and
        /// if no row exists it either starts a new record or rethrows EdbItmNotExists. When either
        /// id is still int.MinValue, no lookup is possible, so it creates a new record or throws
        /// EObjectNotInserted.
        /// </summary>
        internal LevelLangAttrs(BusinessCore inBusinessCore, Level inLevel, Language inLanguage, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inLevel == null || inLanguage == null)
                throw new ENullObject();

            if ((inLevel.IDLevel != int.MinValue) && (inLanguage.IDLanguage != int.MinValue))
            {
                // Column names and values are matched by position, so both arrays must keep the
                // same order.
                string[] Cols ={ "intIDLanguage", "intIDLevel" };
                object[] Values ={ inLanguage.IDLanguage, inLevel.IDLevel };

                try
                {
                    LoadByForeignKeys(Cols, Values);
                }
                catch (EdbItmNotExists Exc)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inLevel, inLanguage);
                    else
                        throw Exc;
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inLevel, inLanguage);
            else
                throw new EObjectNotInserted();
        }

        public LevelLangAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public LevelLangAttrs(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        /// <summary>
        /// Alternative lookup of the same pair that checks the core cache first. A cached primary
        /// key goes straight to LoadByPrimaryKey, and _Level and _Language are not assigned on that
        /// path. On a miss it runs the ByBindObjects procedure through the level module. Success
        /// maps the tables, sets prefix and key, binds both objects and caches key and data; not
        /// found with CreateNewIfNotExists creates a new record; any other result is turned into an
        /// exception by the core.
        /// </summary>
        void LoadByBindObjects(Level inLevel, Language inLanguage, bool CreateNewIfNotExists)
        {
            RESULT_STATE result = (RESULT_STATE)0;
            int PK = LoadPrimaryKeyForBindsFromCache(inLevel.IDLevel, inLanguage.IDLanguage);
            // int.MinValue is the miss marker returned by LoadPrimaryKeyForBindsFromCache.
            if (PK == int.MinValue)
            {
                BaseData data = AssignDataToMicroCore();

                LevelModule mod = (LevelModule)Get_Module();
                SimpleProcedure config = GetProcedure("ByBindObjects");

                result = mod.ReadLevelLangAttrsByLevelAndLanguage(inLevel.IDLevel, inLanguage.IDLanguage, config.SqlName, data);

                if (result == RESULT_STATE.RESULT_OK)
                {
                    data.Data.Tables = config.MappedTables;
                    _Prefix = GetDataPrefix(data);
                    SetPrimaryKey(data.Data);
                    _Language = inLanguage;
                    _Level = inLevel;
                    // Stores Attributes.GetPrimaryKey(), so this call comes after SetPrimaryKey.
                    SavePrimaryKeyForBindsFromCache(inLevel.IDLevel, inLanguage.IDLanguage);
                    SaveDataToCache(data.Data);
                }
                else if (result == RESULT_STATE.RESULT_NOT_FOUND && CreateNewIfNotExists)
                {
                    CreateNew(inLevel, inLanguage);
                }
                else
                    throw _BusinessCore.GetExceptionByResult(result);
            }
            else
                LoadByPrimaryKey(PK);
        }

        /// <summary>
        /// Binds both objects by writing the ids straight into the record, which skips the one-time
        /// guard of the Level and Language setters, and marks the record as INSERTED.
        /// </summary>
        void CreateNew(Level inLevel, Language inLanguage)
        {
            _Language = inLanguage;
            _Level = inLevel;

            _Attributes.IDLanguage = inLanguage.IDLanguage;
            _Attributes.IDLevel = inLevel.IDLevel;

            _SaveState = EnumSaveState.INSERTED;
        }

        /// <summary>
        /// Uses the same key layout as SavePrimaryKeyForBindsFromCache: region "$$__" + upper-cased
        /// full type name + "_ByBinds_&amp;_", and key "&lt;IDLevel&gt;__&lt;IDLanguage&gt;", e.g.
        /// level 12 and language 3 give "12__3". Anything other than an int found there counts as a
        /// miss (int.MinValue).
        /// </summary>
        int LoadPrimaryKeyForBindsFromCache(int IDLevel, int IDLanguage)
        {
            string prefix = GetType().ToString().ToUpper();
            prefix = string.Format("$$__{0}_ByBinds_&_", prefix);

            object PK = _BusinessCore.Cache.Get(prefix, IDLevel.ToString() + "__" + IDLanguage.ToString(), 0, 0, 0, 0, 0);

            if (PK != null && PK is int)
                return (int)PK;
            else
                return int.MinValue;
        }

        /// <summary>
        /// Must build the same prefix and key as LoadPrimaryKeyForBindsFromCache; the entry gets an
        /// expiry 20 minutes after the current local time.
        /// </summary>
        void SavePrimaryKeyForBindsFromCache(int IDLevel, int IDLanguage)
        {
            string prefix = GetType().ToString().ToUpper();
            prefix = string.Format("$$__{0}_ByBinds_&_", prefix);

            _BusinessCore.Cache.Add(prefix,
                IDLevel.ToString() + "__" + IDLanguage.ToString(),
                this.Attributes.GetPrimaryKey(), 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
        }

        /// <summary>
        /// Auto friendly names are regenerated before the base save, only for changed records, and
        /// only when a FriendlyUrlManager exists and generation is not disabled on the core.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (SaveState != EnumSaveState.UNCHANGED)
                if (_BusinessCore.FriendlyUrlManager != null && !_BusinessCore.GenerateAutoFriendlyNameDisabled)
                    _BusinessCore.FriendlyUrlManager.GenerateAutoFriendlyNames(this);

            base.SaveAttrs(CheckVersion);
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            // The same generation as in SaveAttrs, so both saves store the same data.
            if (SaveState != EnumSaveState.UNCHANGED)
                if (_BusinessCore.FriendlyUrlManager != null && !_BusinessCore.GenerateAutoFriendlyNameDisabled)
                    _BusinessCore.FriendlyUrlManager.GenerateAutoFriendlyNames(this);
            await base.SaveAttrsAsync(CheckVersion);
        }

        static BusinessConfig.BusinessObjectConfig _config;


        /// <summary>
        /// Builds the field list under _initLock. With onlyShortData false it keeps every public
        /// field of LevelLangAttributes; with true it keeps only the six fields listed by name.
        /// </summary>
        private static EnhFieldInfo[] initAttrFieldInfos(bool onlyShortData)
        {
            if (_initLock == null)
                _initLock = new object();
            lock (_initLock)
            {
                List<EnhFieldInfo> ret = new List<EnhFieldInfo>();

                Type dataType = typeof(LevelLangAttributes);
                FieldInfo[] fields = dataType.GetFields();
                foreach (FieldInfo field in fields)
                {
                    if (onlyShortData == false ||
                        field.Name == "Name" ||
                        field.Name == "IDLevel" ||
                        field.Name == "IDLanguage" ||
                        field.Name == "IDRow" ||
                        field.Name == "FriendlyName" ||
                        field.Name == "AutoFriendlyName")
                    {
                        EnhFieldInfo info = new EnhFieldInfo(field);
                        ret.Add(info);
                    }
                }
                return ret.ToArray();
            }

        }

        protected override IEnumerable<FieldInfo> GetAttributeFields()
        {
            // Only objects whose data is flagged OnlyShortData get the reduced list; a null
            // _ObjectData gets the full one.
            if (_ObjectData != null && _ObjectData.OnlyShortData)
                return _shortAttrFieldInfos;
            return _attrFieldInfos;
        }

        public override BusinessConfig.BusinessObjectConfig GetConfig()
        {
            // Cached in a static field, so the first call fills it for every instance of this
            // type.
            if (_config == null)
            {
                lock (_initLock)
                {
                    _config = base.GetConfig();
                }
            }
            return _config;
        }

        /// <summary>
        /// Non-string fields go to the base; string columns are written straight into the record by
        /// field name.
        /// </summary>
        protected override void SetAttributeValue(FieldInfo fInfo, object colData)
        {
            if (fInfo.FieldType != typeof(string))
            {
                base.SetAttributeValue(fInfo, colData);
            }
            else
            {
                // Any non-string column value, such as null or DBNull, becomes an empty string, so
                // a load never leaves these fields null.
                string value = string.Empty;
                if (colData is string)
                    value = (string)colData;
                // Direct field writes skip the property setters, so loading never clears IDBanner
                // or captures _prevFriendlyName; a string field whose name is not listed here is
                // left unchanged.
                switch (fInfo.Name)
                {

                    case "Name":
                        _Attributes.Name = value;
                        break;
                    case "Description":
                        _Attributes.Description = value;
                        break;
                    case "Keywords":
                        _Attributes.Keywords = value;
                        break;
                    case "EnhancedDescription":
                        _Attributes.EnhancedDescription = value;
                        break;
                    case "Title":
                        _Attributes.Title = value;
                        break;
                    case "PageDescription":
                        _Attributes.PageDescription = value;
                        break;
                    case "FriendlyName":
                        _Attributes.FriendlyName = value;
                        break;
                    case "AutoFriendlyName":
                        _Attributes.AutoFriendlyName = value;
                        break;
                    case "Text1":
                        _Attributes.Text1 = value;
                        break;
                    case "Text2":
                        _Attributes.Text2 = value;
                        break;
                    case "Text3":
                        _Attributes.Text3 = value;
                        break;
                    case "Text4":
                        _Attributes.Text4 = value;
                        break;
                    case "Text5":
                        _Attributes.Text5 = value;
                        break;
                    case "Banner":
                        _Attributes.Banner = value;
                        break;
                    case "IDBanner":
                        _Attributes.IDBanner = value;
                        break;
                    case "OldUrl":
                        _Attributes.OldUrl = value;
                        break;
                }
            }
        }

        #region properties for derived texts
        /// <summary>
        /// Built once by DerivedTexts and then reused.
        /// </summary>
        LevelLangTextDerivedCollection _DerivedTexts;

        /// <summary>
        /// returns collection containing only main VariantText and derivations of specific type according to current IDLanguage, IDLevel and MainTextVariant
        /// </summary>
        public LevelLangTextDerivedCollection DerivedTexts
        {
            get
            {
                if (_DerivedTexts == null)
                {
                    // There are three sources. Without derived-text support, a manually filled
                    // collection is used for this level. Inside a Level's collection, the parent
                    // Level supplies the texts of the main variant. Otherwise a new collection is
                    // filtered on the main variant's id.
                    if (!_BusinessCore.IsDerivedTextsInstalled)
                    {
                        _DerivedTexts = new LevelLangTextDerivedCollectionForLevel(_BusinessCore, "LevelLangTextsDerived1", this.Level); 
                        _DerivedTexts.ManuallyFilled = true;
                    }
                    else if (this.ParentCollection != null && this.ParentCollection.ParentObject is Level)
                    {
                        Level level = this.ParentCollection.ParentObject as Level;
                        _DerivedTexts = level.GetDerivedTexts(_BusinessCore.MainLevelTextVariant.IDLevelTextVariant);
                    }
                    else
                    {
                        _DerivedTexts = new LevelLangTextDerivedCollectionForLevel(_BusinessCore, "LevelLangTextsDerived1", this.Level);
                        _DerivedTexts.setFilterCondition("IDLevelTextVariant", _BusinessCore.MainLevelTextVariant.IDLevelTextVariant);
                    }
                }
                return _DerivedTexts;
            }
        }

        /// <summary>
        /// gets text for derived field from the DerivedTexts collection of Main Variant
        /// </summary>
        /// <param name="derivateType">normal, recommended, basic, gift</param>
        public string GetDerivedFieldText(EnumLevelTextField idField, EnumLevelTextDerivate derivateType)
        {
            // Looks up the text by this record's language and level and the core's main variant; a
            // missing entry returns null.
            LevelLangTextDerived derivedText = DerivedTexts.FindFieldText(IDLanguage, _BusinessCore.MainLevelTextVariant.IDLevelTextVariant, IDLevel, derivateType, idField);

            return derivedText?.TextValue;

        }

        /// <summary>
        /// Returns true only when it changes something. It adds a derived text for a non-empty
        /// value when none exists, removes the existing one for a null or empty value, or
        /// overwrites a differing value. E.g. existing "A" with "A" returns false; with "" it
        /// removes the entry and returns true; no entry with "" returns false.
        /// </summary>
        public async Task<bool> SetDerivedFieldAsync(EnumLevelTextField idField, EnumLevelTextDerivate derivateType, string textValue)
        {
            LevelLangTextDerived derivedText = await DerivedTexts.FindFieldTextAsync(IDLanguage, _BusinessCore.MainLevelTextVariant.IDLevelTextVariant, IDLevel, derivateType, idField);
            if (derivedText == null)
            {
                if (!string.IsNullOrEmpty(textValue))
                {
                    derivedText = new LevelLangTextDerived(_BusinessCore, this.Level, this.Language, _BusinessCore.MainLevelTextVariant, derivateType, idField, true);
                    DerivedTexts.Add(derivedText);
                    derivedText.TextValue = textValue;
                    return true;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(textValue))
                {
                    DerivedTexts.Remove(derivedText);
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

        #endregion
    }
}
