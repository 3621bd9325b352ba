using System;
using System.Data;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base of the shop objects with a name and a description in each language, info texts and pictures.
    /// </summary>
    public abstract class LangISObjectBase : ISObjectBase
    {
        private bool _IsLanguageAttrsOptional;
        private LanguageDependantTextCollection _LanguageTexts;
        private ISObjectInfoCollection _GPSRInfos;

        protected LangISObjectBase()
            : base((BusinessCore)null)
        {
        }

        protected LangISObjectBase(int isObjectType, BusinessCore inBusinessCore)
            : base(isObjectType, inBusinessCore)
        {
        }

        protected LangISObjectBase(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        protected LangISObjectBase(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        protected LangISObjectBase(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        protected LangISObjectBase(int isObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(isObjectType, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        private LangISObjectBaseAttributes LangAttributes
        {
            get { return (LangISObjectBaseAttributes)Attributes; }
        }

        /// <summary>
        /// Whether the object may lack its texts in a language.
        /// </summary>
        protected virtual bool IsLanguageAttrsOptional
        {
            get { return _IsLanguageAttrsOptional; }
            set { _IsLanguageAttrsOptional = value; }
        }

        /// <summary>
        /// The texts of the object in all its languages.
        /// </summary>
        public LanguageDependantTextCollection LanguageTexts
        {
            get
            {
                if (_LanguageTexts == null)
                {
                    _LanguageTexts = new LanguageDependantTextCollection(_BusinessCore, "LanguageDependantTexts");
                    CheckAttributes();
                    _LanguageTexts.setFilterCondition("IDLanguageDependant", LangAttributes.IDLanguageDependant);
                }
                return _LanguageTexts;
            }
        }

        /// <summary>
        /// The texts in the active language, else in the default one; null when there are none.
        /// </summary>
        private LanguageDependantText GetLanguageText(bool create)
        {
            Language language = _BusinessCore.ActiveLanguage ?? _BusinessCore.GetDefaultLanguage();
            if (language == null)
            {
                if (create) throw new EActiveLanguageNotSet();
                return null;
            }
            LanguageDependantText res = LanguageTexts.FindByLanguage(language.IDLanguage);
            if (res == null && create)
            {
                res = new LanguageDependantText(_BusinessCore, language);
                LanguageTexts.Add(res);
            }
            return res;
        }

        /// <summary>
        /// The name in the active language.
        /// </summary>
        public string Name
        {
            get
            {
                LanguageDependantText text = GetLanguageText(false);
                return text != null ? text.Name : String.Empty;
            }
            set { GetLanguageText(true).Name = value; }
        }

        /// <summary>
        /// The description in the active language.
        /// </summary>
        public string Description
        {
            get
            {
                LanguageDependantText text = GetLanguageText(false);
                return text != null ? text.Description : String.Empty;
            }
            set { GetLanguageText(true).Description = value; }
        }

        /// <summary>
        /// The product safety (GPSR) texts of the object.
        /// </summary>
        public ISObjectInfoCollection GPSRInfos
        {
            get
            {
                if (_GPSRInfos == null)
                {
                    _GPSRInfos = new ISObjectInfoCollection(_BusinessCore, "ISObjectInfos");
                    _GPSRInfos.setFilterCondition("InfoISObject", IDISObject);
                    _GPSRInfos.setFilterCondition("InfoType", (int)ISObjectInfoTypeEnum.GPSR);
                }
                return _GPSRInfos;
            }
        }

        /// <summary>
        /// True when the property holds file references of the object.
        /// </summary>
        protected bool IsFilesProp(string property)
        {
            PropertyInfo p = GetPropertyInfo(property);
            return p != null && typeof(URLReferenceCollection).IsAssignableFrom(p.PropertyType);
        }

        /// <summary>
        /// The id of the picture in the property; the base has no pictures of its own.
        /// </summary>
        public virtual string GetPictureGuid(string Property)
        {
            return String.Empty;
        }

        public virtual Task<string> GetPictureGuidAsync(string Property)
        {
            return Task.FromResult(GetPictureGuid(Property));
        }

        public virtual void SetPictureGuid(string Property, string guid)
        {
        }

        public virtual Task SetPictureGuidAsync(string Property, string guid)
        {
            SetPictureGuid(Property, guid);
            return Task.FromResult(0);
        }

        public virtual int GetPictureType(string Property)
        {
            return (int)EnumPictures.UNDEFINED;
        }

        /// <summary>
        /// The pictures of the object; the base has none of its own.
        /// </summary>
        public virtual PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
        {
            return new PictureInfo[0];
        }

        /// <summary>
        /// Makes the stored file paths relative to the folder; the base stores no paths.
        /// </summary>
        public virtual void ReUpdateFilePaths(string AbsolutePath)
        {
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            RegisterInnerCollection(_LanguageTexts);
        }

        /// <summary>
        /// New texts get the object's texts key, made with the first texts.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            AssignLanguageDependant();
            base.SaveAttrs(CheckVersion);
            if (_LanguageTexts != null) _LanguageTexts.SaveCollection(CheckVersion);
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            AssignLanguageDependant();
            await base.SaveAttrsAsync(CheckVersion);
            if (_LanguageTexts != null) await _LanguageTexts.SaveCollectionAsync(CheckVersion);
        }

        private void AssignLanguageDependant()
        {
            if (_LanguageTexts == null || _LanguageTexts.GetTotalSaveState() == EnumSaveState.UNCHANGED)
                return;
            if (LangAttributes.IDLanguageDependant == Int32.MinValue)
            {
                LangAttributes.IDLanguageDependant = Convert.ToInt32(_BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, "INSERT INTO LanguageDependant DEFAULT VALUES; SELECT SCOPE_IDENTITY()"));
                if (_SaveState == EnumSaveState.UNCHANGED) _SaveState = EnumSaveState.UPDATED;
            }
            for (int i = 0; i < _LanguageTexts.Count; i++)
                _LanguageTexts[i].AssignLanguageDependant(LangAttributes.IDLanguageDependant);
        }
    }
}
