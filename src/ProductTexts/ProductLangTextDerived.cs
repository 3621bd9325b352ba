/*
 * Represents one stored text value for a product, language, text variant, derivate type and text
 * field. The internal constructor either loads the row matching all five keys through
 * LoadByForeignKeys, or calls CreateNew to fill the attributes and mark the object INSERTED.
 * Column values live in the nested attributes object, and each getter calls CheckAttributes before
 * reading it. The parent objects are cached beside their IDs. An ID can be set through its
 * property only while it still holds its unset sentinel value.
 */
using System;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.ProductTexts
{
    public class ProductLangTextDerived : BaseBusinessObject, ISaveAsyncBusinessObject
    {

        #region LocalVars

        /// <summary>
        /// Column values for one row. Key fields start at sentinels that the outer class tests for
        /// "not set": DBEngine.INT_NULL_VALUE for the int keys and int.MinValue for the long keys.
        /// </summary>
        private class ProductLangTextDerivedAttributes : BaseAttributes
        {

            #region Const.Vars
            /// <summary>
            /// int.MinValue, widened to long, marks a row that has no primary key yet.
            /// </summary>
            public long IDLangTextDerived = int.MinValue;
            public int IDProductBase = DBEngine.INT_NULL_VALUE; //FK
            public int IDLanguage = DBEngine.INT_NULL_VALUE; //FK
            public long IDProductTextVariant = int.MinValue; //FK
            /// <summary>
            /// Both hold enum values as Int16. Zero counts as unset, and the lookup constructor
            /// will not search on zero.
            /// </summary>
            public short DerivateType = 0;
            public short IDTextField = 0;
            public string TextValue = String.Empty;
            public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;
            #endregion Const.Vars

            #region IPrimary
            /// <summary>
            /// The key is 64-bit, so the base reads and writes it through SetPrimaryKey and
            /// GetLongPrimaryKey rather than an int key.
            /// </summary>
            public override bool IsLongPrimaryKey { get { return true; } }

            public override void SetPrimaryKey(Int64 Value)
            {
                IDLangTextDerived = Value;
            }
            public override long GetLongPrimaryKey()
            {
                return IDLangTextDerived;
            }
            #endregion IPrimary

        }

        private ProductLangTextDerivedAttributes _Attributes = new ProductLangTextDerivedAttributes();
        private ProductBase _ProductBase = null;
        private Language _Language = null;
        private ProductTextVariant _ProductTextVariant = null;
        #endregion LocalVars

        #region ILockProtected

        #endregion Public.ILockProtected

        #region Properties

        /// <summary> Primary Key. </summary>
        public Int64 IDLangTextDerived
        {
            // Returns the field directly, without the CheckAttributes call that every other getter
            // makes first.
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

        public int IDProductBase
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

        public Int16 IntDerivateType
        {
            get
            {
                CheckAttributes("DerivateType");
                return _Attributes.DerivateType;
            }
        }

        /// <summary>
        /// A plain cast of the stored Int16 with no range check, so a stored number that is not
        /// defined in EnumProductTextDerivate still comes back as that number.
        /// </summary>
        public EnumProductTextDerivate DerivateType { get { return (EnumProductTextDerivate)IntDerivateType; } }

        public Int16 IntIDTextField
        {
            get
            {
                CheckAttributes("IDTextField");
                return _Attributes.IDTextField;
            }
        }

        public EnumProductTextField IDTextField { get { return (EnumProductTextField)IntIDTextField; } }

        public DateTime ChangedOn
        {
            get
            {
                CheckAttributes("ChangedOn");
                return _Attributes.ChangedOn;
            }
        }

        public String TextValue
        {
            set
            {
                _Attributes.TextValue = SetAttrribute<string>(ref _Attributes.TextValue, value, "TextValue");
            }
            get
            {
                CheckAttributes("TextValue");
                return _Attributes.TextValue;
            }
        }

        public ProductBase ProductBase
        {
            set
            {
                // Takes effect only while the ID is still unset. Once the ID holds a real value,
                // for example 42 from a load or from CreateNew, assigning another product is
                // silently ignored and IDProductBase stays 42.
                if (_Attributes.IDProductBase == DBEngine.INT_NULL_VALUE)
                {
                    _ProductBase = (ProductBase)SetProperty(_ProductBase, value, ref _Attributes.IDProductBase, value != null ? value.IDProductBase : DBEngine.INT_NULL_VALUE);
                }
            }
            get
            {
                // Passes the cached object and the current ID to GetPropertyValue and stores the
                // result back in _ProductBase, so the next call hands the same object back.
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
                // Same one-time rule as ProductBase, except that the unset sentinel for this long
                // key is int.MinValue.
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
        /// Caches the label in a static field shared by every instance of this class. Only a
        /// non-empty result is kept, so a null or empty base result is requested again on every
        /// call.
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

        public ProductLangTextDerived(BusinessCore inBusinessCore, Int64 PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }
        public ProductLangTextDerived(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }
        public ProductLangTextDerived(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }
        public ProductLangTextDerived(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        public ProductLangTextDerived(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <param name="CreateNewIfNotExists">Příznak, který říká, zda při nenalezení objektu při zadaných parametrech má být vytvořen.</param>
        internal ProductLangTextDerived(BusinessCore inBusinessCore, ProductBase inProductBase, Language inLanguage, ProductTextVariant inVariant, EnumProductTextDerivate inDerivateType, EnumProductTextField inTextField, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Finds or creates the row for this combination of keys. All three objects are
            // required, and a null one raises ENullObject before anything is read.
            if (inProductBase == null || inLanguage == null || inVariant == null)
                throw new ENullObject();

            // Searches only when all five key parts are set. A parent whose ID is still a
            // sentinel, or an enum value of 0, cannot match a stored row, so that case skips to
            // the else branch.
            if (inProductBase.IDProductBase != DBEngine.INT_NULL_VALUE &&
                inLanguage.IDLanguage != DBEngine.INT_NULL_VALUE &&
                inVariant.IDProductTextVariant != int.MinValue &&
                (int)inDerivateType != 0 &&
                (int)inTextField != 0)
            {

                // Names and values are paired by position, so both arrays must keep the same
                // order. The enums are cast to Int16 to match the attribute types.
                string[] fk_field_names = new string[]{
						"intIDLanguage",
						"intIDProductBase",
                        "intIDProductTextVariant",
                        "intDerivateType",
                        "intIDTextField"
						};
                object[] fk_fields = new object[]{
								inLanguage.IDLanguage,
								inProductBase.IDProductBase,
                                inVariant.IDProductTextVariant,
                                (Int16)inDerivateType,
                                (Int16)inTextField
								};
                try
                {
                    this.LoadByForeignKeys(fk_field_names, fk_fields);
                }
                catch (EdbItmNotExists eItmEx)
                {
                    // A missing row becomes a new unsaved object only when CreateNewIfNotExists is
                    // set. Otherwise the not-found exception propagates.
                    if (CreateNewIfNotExists)
                        CreateNew(inProductBase, inLanguage, inVariant, inDerivateType, inTextField);
                    else
                        throw eItmEx;
                }
            }
            else
            {
                // With any key part unset there is no lookup. The caller gets a new object, or
                // EObjectNotInserted when creation is not allowed.
                if (CreateNewIfNotExists)
                    CreateNew(inProductBase, inLanguage, inVariant, inDerivateType, inTextField);
                else
                    throw new EObjectNotInserted();
            }
        }

        /// <summary>
        /// Caches the parents so their getters need not reload them, and copies their IDs as they
        /// are. An unsaved parent therefore leaves its sentinel ID in place. The method then marks
        /// the object INSERTED.
        /// </summary>
        private void CreateNew(ProductBase inProductBase, Language inLanguage, ProductTextVariant inVariant, EnumProductTextDerivate inDerivateType, EnumProductTextField inTextField)
        {
            _Language = inLanguage;
            _ProductBase = inProductBase;
            _ProductTextVariant = inVariant;
            _Attributes.IDLanguage = inLanguage.IDLanguage;
            _Attributes.IDProductBase = _ProductBase.IDProductBase;
            _Attributes.IDProductTextVariant = _ProductTextVariant.IDProductTextVariant;
            _Attributes.DerivateType = (Int16)inDerivateType;
            _Attributes.IDTextField = (Int16)inTextField;
            _SaveState = EnumSaveState.INSERTED;
        }

        #endregion Initialization

        #region DBO Members

        /// <summary>
        /// Delegates unchanged to the base in both the sync and async forms.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }

        protected async override System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
        }

        #endregion DBO Members

    }

}
