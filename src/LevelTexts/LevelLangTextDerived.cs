/*
 * Represents one derived text for a catalogue level, identified by language, level, text variant,
 * derivation type and text field, and holding a string value. Reads call CheckAttributes before
 * returning fields from a private attribute record that reports a long primary key. The related
 * Level, Language and LevelTextVariant objects are fetched through GetPropertyValue and cached in
 * private fields, and their setters act only while the matching ID is unset. The internal
 * constructor either finds an existing row by the five values or prepares a new unsaved object.
 */
using System;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;
using System.Threading.Tasks;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.LevelTexts
{
	public class LevelLangTextDerived : BaseBusinessObject, ISaveAsyncBusinessObject
	{

        /// <summary>
        /// This getter skips CheckAttributes, so the key is readable before other attributes are
        /// read. int.MinValue means no key has been assigned.
        /// </summary>
        public long IDLangTextDerived
		{
			get
			{
				return _Attributes.IDLangTextDerived;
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

		public int IDLevel
		{
			get
			{
				CheckAttributes("IDLevel");
				return _Attributes.IDLevel;
			}
		}

		public long IDLevelTextVariant
		{
			get
			{
				CheckAttributes("IDLevelTextVariant");
				return _Attributes.IDLevelTextVariant;
			}
		}

        public short IntDerivateType
        {
            get
            {
                CheckAttributes("DerivateType");
                return _Attributes.DerivateType;
            }
        }

        /// <summary>
        /// Casts IntDerivateType to the enum. A number with no matching member passes through
        /// unchanged, and 0 is the unset default.
        /// </summary>
        public EnumLevelTextDerivate DerivateType
        {
            get => (EnumLevelTextDerivate)IntDerivateType;
        }

        public short IntIDTextField
        {
            get
            {
                CheckAttributes("IDTextField");
                return _Attributes.IDTextField;
            }
        }

        public EnumLevelTextField IDTextField
        {
            get => (EnumLevelTextField)IntIDTextField;
        }


        public DateTime ChangedOn
		{
			get
			{
				CheckAttributes("ChangedOn");
				return _Attributes.ChangedOn;
			}
		}

		public string TextValue
		{
			get
			{
				CheckAttributes("TextValue");
				return _Attributes.TextValue;
			}
			set
			{
				_Attributes.TextValue = SetAttrribute(ref _Attributes.TextValue, value, "TextValue");
			}
		}


		private Level _Level;
		/// <summary>
		/// The getter passes the cached object and IDLevel to GetPropertyValue and stores the
		/// result back in _Level. Reading IDLevel runs CheckAttributes first.
		/// </summary>
		public Level Level
		{
			get
			{
				return _Level = (Level)GetPropertyValue("Level", _Level, IDLevel);
			}
			// Assignment works only while the stored ID is still int.MinValue; once a level is
			// attached, later assignments are silently ignored. Assigning null stores int.MinValue
			// as the key.
			set
			{
				if (_Attributes.IDLevel == int.MinValue)
					_Level = (Level)SetProperty(_Level, value, ref _Attributes.IDLevel, (value == null ? int.MinValue : value.IDLevel));
			}
		}

		private Language _Language;
		public Language Language
		{
			get
			{
				return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage);
			}
			set
			{
				if (_Attributes.IDLanguage == int.MinValue)
					_Language = (Language)SetProperty(_Language, value, ref _Attributes.IDLanguage, (value == null ? int.MinValue : value.IDLanguage));
			}
		}

		private LevelTextVariant _LevelTextVariant;
		public LevelTextVariant LevelTextVariant
		{
			get
			{
				return _LevelTextVariant = (LevelTextVariant)GetPropertyValue("LevelTextVariant", _LevelTextVariant, IDLevelTextVariant);
			}
			set
			{
				// The long key is compared with int.MinValue because that is its default in the
				// attribute record, so the same unset test applies as for the int keys.
				if (_Attributes.IDLevelTextVariant == int.MinValue)
					_LevelTextVariant = (LevelTextVariant)SetProperty(_LevelTextVariant, value, ref _Attributes.IDLevelTextVariant, (value == null ? int.MinValue : value.IDLevelTextVariant));
			}
		}

		/// <summary>
		/// The field defaults are the unset markers the class tests: int.MinValue for the three IDs
		/// and the key, and 0 for the two enum codes.
		/// </summary>
		private class LevelLangTextDerivedAttributes : BaseAttributes
		{			
            /// <summary>
            /// Tells the base class that the key is a long, written and read through SetPrimaryKey
            /// and GetLongPrimaryKey below.
            /// </summary>
            public override bool IsLongPrimaryKey { get => true; }



            public long IDLangTextDerived = int.MinValue;
            public int IDLevel = int.MinValue;
            public int IDLanguage = int.MinValue;
            public long IDLevelTextVariant = int.MinValue;
            public Int16 DerivateType = 0;
            public Int16 IDTextField = 0;
            public string TextValue = string.Empty;
            public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;

            public override void SetPrimaryKey(long Value)
            { IDLangTextDerived = Value; }
            public override long GetLongPrimaryKey()
            { return IDLangTextDerived; }
        }


		private LevelLangTextDerivedAttributes _Attributes = new LevelLangTextDerivedAttributes();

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

        /// <summary>
        /// The field is static, so one cached value is shared by every instance. A null or empty
        /// value makes the next call ask the base class again.
        /// </summary>
        private static string _primaryKeyLabelLower;

        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            else
            {
                _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
                return _primaryKeyLabelLower;
            }
        }

        public LevelLangTextDerived(BusinessCore inBusinessCore, long PrimaryKey) : base(inBusinessCore, PrimaryKey)
        {
		}

		public LevelLangTextDerived(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}

		public LevelLangTextDerived(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs)
        {
		}

        public LevelLangTextDerived(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
        public LevelLangTextDerived(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// A database lookup needs all five values set. A null level or language throws
        /// ENullObject, and any ID at int.MinValue or an enum code of 0 skips the lookup. For
        /// example, a DerivateType of 0 throws EObjectNotInserted when CreateNewIfNotExists is
        /// false, and prepares a new object when it is true.
        /// </summary>
        internal LevelLangTextDerived(BusinessCore inBusinessCore, Level inLevel, Language inLanguage, LevelTextVariant inVariant, EnumLevelTextDerivate inDerivateType, EnumLevelTextField inTextField, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inLevel == null || inLanguage == null)
                throw new ENullObject();
            else if (inLevel.IDLevel != int.MinValue && inLanguage.IDLanguage != int.MinValue && inVariant.IDLevelTextVariant != int.MinValue && inDerivateType != 0 && inTextField != 0)
            {
                // Names and Values are matched by position, so their order must stay aligned. The
                // enums are cast to short to match the Int16 attribute fields.
                string[] Names = { "intIDLanguage", "intIDLevel", "intIDLevelTextVariant", "intDerivateType", "intIDTextField" };
                object[] Values = { inLanguage.IDLanguage, inLevel.IDLevel, inVariant.IDLevelTextVariant, (short)inDerivateType, (short)inTextField };
                try
                {
                    LoadByForeignKeys(Names, Values);
                }
                catch (EdbItmNotExists exDB)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inLevel, inLanguage, inVariant, inDerivateType, inTextField);
                    else
                        throw exDB;
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inLevel, inLanguage, inVariant, inDerivateType, inTextField);
            else
                throw new EObjectNotInserted();
        }

        /// <summary>
        /// Fills the cached objects and key fields from the arguments and marks the object
        /// INSERTED. It makes no database call, and TextValue keeps its empty default.
        /// </summary>
        private void CreateNew(Level inLevel, Language inLanguage, LevelTextVariant inVariant, EnumLevelTextDerivate inDerivateType, EnumLevelTextField inTextField)
        {
            _Language = inLanguage;
            _Level = inLevel;
            _LevelTextVariant = inVariant;
            _Attributes.IDLanguage = inLanguage.IDLanguage;
            _Attributes.IDLevel = _Level.IDLevel;
            _Attributes.IDLevelTextVariant = _LevelTextVariant.IDLevelTextVariant;
            _Attributes.DerivateType = (short)inDerivateType;
            _Attributes.IDTextField = (short)inTextField;
            _SaveState = EnumSaveState.INSERTED;
        }

		/// <summary>
		/// Both save overrides only forward to the base implementation.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			return;
		}

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
            return;
        }
    }
}
