/*
 * Records one change to a product text: which product base, language, text variant and text field
 * it concerns, the kind of change, and when it happened, under a long row key. The scalar values
 * are read-only from outside. The ProductBase, Language and ProductTextVariant references can be
 * assigned only while their key is still unset, and are otherwise read through GetPropertyValue
 * from the cached object and stored key. The internal constructor looks a record up by its five
 * identifying values; if none is stored or a value is missing, it can prepare a new record marked
 * INSERTED. The primary-key label is cached in a static field.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.ProductTexts
{
    public class ProductLangTextChange : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        private ProductBase _ProductBase = null;
        private Language _Language = null;
        private ProductTextVariant _ProductTextVariant = null;
        /// <summary>
        /// Static, so the label computed by the first instance is reused by all later instances.
        /// </summary>
        private static string _primaryKeyLabelLower = null;

        private class ProductLangTextChangeAttributes : BaseAttributes
        {
            public long IDRow = long.MinValue;
            public int IDProductBase = int.MinValue;
            public int IDLanguage = int.MinValue;
            /// <summary>
            /// The long field starts at int.MinValue widened to long, which is the value the setter
            /// and the constructor compare against, so the unset marker matches.
            /// </summary>
            public long IDProductTextVariant = int.MinValue;
            public Int16 ChangeType = 0;
            public Int16 IDTextField = 0;
            public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;

            /// <summary>
            /// Marks the key as long, which is why the long variants SetPrimaryKey and
            /// GetLongPrimaryKey are the ones overridden.
            /// </summary>
            public override bool IsLongPrimaryKey => true;

            public override void SetPrimaryKey(long Value) => IDRow = Value;

            public override long GetLongPrimaryKey() => IDRow;
        }
        /// <summary>
        /// Field initializers run before the base constructor, so this instance already exists
        /// during base construction; the class has no CreateAttributes override.
        /// </summary>
        ProductLangTextChangeAttributes _Attributes = new ProductLangTextChangeAttributes();

        /// <summary>
        /// Identyfikator radku
        /// </summary>
        public long IDRow
        {
            // Returns the row key without calling CheckAttributes, unlike the other getters.
            get => _Attributes.IDRow;
        }

        /// <summary>
        /// IDenetifikator jazyka
        /// </summary>
        public int IDLanguage
        {
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
        }

        /// <summary>
        /// IDentifikátor univerzalního  produktu
        /// </summary>
        public int IDProductBase
        {
            get
            {
                CheckAttributes("IDProductBase");
                return _Attributes.IDProductBase;
            }
        }

        /// <summary>
        /// IDentifikátor varainty textu produktu
        /// </summary>
        public long IDProductTextVariant
        {
            get
            {
                CheckAttributes("IDProductTextVariant");
                return _Attributes.IDProductTextVariant;
            }
        }

        public short IntChangeType
        {
            get
            {
                CheckAttributes("ChangeType");
                return _Attributes.ChangeType;
            }
        }

        /// <summary>
        /// Typzmeeny objektu
        /// </summary>
        public EnumProductTextChange ChangeType { get => (EnumProductTextChange)IntChangeType; }

        public short IntIDTextField
        {
            get
            {
                CheckAttributes("IDTextField");
                return _Attributes.IDTextField;
            }
        }
        /// <summary>
        /// Both enum views cast the stored short without a range check, so a value with no matching
        /// member comes back as the raw number.
        /// </summary>
        public EnumProductTextField IDTextField { get => (EnumProductTextField)IntIDTextField; }



        /// <summary>
        /// DAtum a čas poslední změny
        /// </summary>
        public DateTime ChangedOn
        {
            get
            {
                CheckAttributes("ChangedOn");
                return _Attributes.ChangedOn;
            }
        }

        /// <summary>
        /// Objekt univerzalního produktu
        /// </summary>
        public ProductBase ProductBase
        {
            get
            {
                // Reads the key through IDProductBase, so CheckAttributes runs first; the result
                // of GetPropertyValue replaces the cached object.
                return _ProductBase = (ProductBase)GetPropertyValue("ProductBase", this._ProductBase, this.IDProductBase);
            }
            set
            {
                // Only applies while no product base key is set: once the record is loaded or the
                // key is assigned, for example IDProductBase 42, further assignments are ignored
                // without an error.
                if (this._Attributes.IDProductBase == int.MinValue)
                    this._ProductBase = (ProductBase)SetProperty(this._ProductBase, value, ref this._Attributes.IDProductBase, value != null ? value.IDProductBase : int.MinValue);
            }
        }

        /// <summary>
        /// Objekt jazyka
        /// </summary>
        public Language Language
        {
            get
            {
                return _Language = (Language)GetPropertyValue("Language", this._Language, this.IDLanguage);
            }
            set
            {
                // Same rule as ProductBase: assignment only takes effect while IDLanguage is still
                // int.MinValue.
                if (this._Attributes.IDLanguage == int.MinValue) this._Language = (Language)SetProperty(this._Language, value, ref this._Attributes.IDLanguage, value != null ? value.IDLanguage : int.MinValue);
            }
        }

        /// <summary>
        /// Objekt varianty textu produktu
        /// </summary>
        public ProductTextVariant ProductTextVariant
        {
            get
            {
                return _ProductTextVariant = (ProductTextVariant)GetPropertyValue("ProductTextVariant", this._ProductTextVariant, this.IDProductTextVariant);
            }
            set
            {
                // The long key is compared with int.MinValue, matching the field's initial value.
                if (this._Attributes.IDProductTextVariant == int.MinValue) this._ProductTextVariant = (ProductTextVariant)SetProperty(this._ProductTextVariant, value, ref this._Attributes.IDProductTextVariant, value != null ? value.IDProductTextVariant : int.MinValue);
            }
        }

        /// <summary>
        /// Metoda vrati atributy, ktere jsou specificke pro tuto tridu
        /// </summary>
        /// <returns></returns>
        protected override BaseAttributes Attributes
        {
            get
            {
                return this._Attributes;
            }
        }

        /// <summary>
        /// Vrati modul na ktery tato trida sahai
        /// </summary>
        /// <returns></returns>
        protected override BaseModule Get_Module()
        {
            // The module is taken from MicroCore.Bases of this instance's business core.
            return this._BusinessCore.MicroCore.Bases.BaseModule;
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // A null or empty cached label makes the base compute it again, so the cache fills on
            // the first non-empty result.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;
            else
            {
                _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
                return _primaryKeyLabelLower;
            }
        }
        
        /// <summary>
        /// Konstruktor pro nacitani objektu z databaze specifickych podle primarniho klice
        /// </summary>
        /// <param name="BussinessCore"></param>
        /// <param name="PrimaryKey"></param>
        public ProductLangTextChange(BusinessCore inBusinessCore, long PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        /// <summary>
        /// Konstruktor pro normalni zavadeni objetku do systemu
        /// </summary>
        /// <param name="BussinessCore"></param>
        /// <param name="Data"></param>
        /// <param name="Property"></param>
        public ProductLangTextChange(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Konstruktor predavajici atributy objektu
        /// </summary>
        /// <param name="BussinessCore"></param>
        /// <param name="objAttrs"></param>
        public ProductLangTextChange(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs) { }
        
        /// <summary>
        /// Konstructor pro kolekci
        /// </summary>
        /// <param name="BussinessCore"></param>
        /// <param name="propertyInfos"></param>
        /// <param name="KeyObjects"></param>
        public ProductLangTextChange(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        /// <summary>
        /// Konstructor pro kolekci
        /// </summary>
        /// <param name="BussinessCore"></param>
        /// <param name="propertyInfos"></param>
        /// <param name="KeyObjects"></param>
        public ProductLangTextChange(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) { }

        /// <summary>
        /// Konstruktor pro nacitani nebo vytvoreni noveho zaznamu o zmene textu produktu
        /// </summary>
        /// <param name="BussinessCore"></param>
        /// <param name="ProductBase"></param>
        /// <param name="Language"></param>
        /// <param name="Variant"></param>
        /// <param name="ChangeType"></param>
        /// <param name="TextField"></param>
        /// <param name="CreateNewIfNotExists"></param>
        internal ProductLangTextChange(BusinessCore inBusinessCore, ProductBase inProductBase, Language inLanguage, ProductTextVariant inVariant, EnumProductTextChange inChangeType, EnumProductTextField inTextField, bool CreateNewIfNotExists) : base(inBusinessCore)
        {
            // A missing product base or language throws ENullObject.
            if ((inProductBase == null) || (inLanguage == null)) throw new Misc.Exceptions.ENullObject();
            // The lookup runs only when all five identifying values are present: three keys that
            // are not int.MinValue, and a change type and text field that are not zero. For
            // example, a change type of 0 skips the lookup and goes straight to creating a new
            // record or throwing EObjectNotInserted.
            if ((inProductBase.IDProductBase != int.MinValue) && (inLanguage.IDLanguage != int.MinValue) && (inVariant.IDProductTextVariant != int.MinValue) && ((short)inChangeType != 0) && ((short)inTextField != 0))
            {
                // Column names and values are paired by position, with language first and product
                // base second, unlike the constructor's parameter order; both arrays must change
                // together.
                string[] props = { "intIDLanguage", "intIDProductBase", "intIDProductTextVariant", "intChangeType", "intIDTextField" };
                object[] args = { inLanguage.IDLanguage, inProductBase.IDProductBase, inVariant.IDProductTextVariant, (short)inChangeType, (short)inTextField };
                try
                {
                    this.LoadByForeignKeys(props, args);
                }
                catch (Misc.Exceptions.EdbItmNotExists exc)
                {
                    // A missing record becomes a new INSERTED record only when
                    // CreateNewIfNotExists is true; otherwise the not-found exception propagates.
                    if (CreateNewIfNotExists) this.CreateNew(inProductBase, inLanguage, inVariant, inChangeType, inTextField);
                    else throw exc;
                }
            }
            else if (CreateNewIfNotExists) this.CreateNew(inProductBase, inLanguage, inVariant, inChangeType, inTextField);
            else throw new Misc.Exceptions.EObjectNotInserted();
        }

        /// <summary>
        /// The related objects are cached and their keys copied directly into the attributes, so
        /// references and keys agree; ChangedOn is not set here and keeps its initial value.
        /// </summary>
        private void CreateNew(ProductBase inProductBase, Language inLanguage, ProductTextVariant inVariant, EnumProductTextChange inChangeType, EnumProductTextField inTextField)
        {
            this._Language = inLanguage;
            this._ProductBase = inProductBase;
            this._ProductTextVariant = inVariant;
            this._Attributes.IDLanguage = inLanguage.IDLanguage;
            this._Attributes.IDProductBase = this._ProductBase.IDProductBase;
            this._Attributes.IDProductTextVariant = this._ProductTextVariant.IDProductTextVariant;
            this._Attributes.ChangeType = (short)inChangeType;
            this._Attributes.IDTextField = (short)inTextField;

            // INSERTED marks the record as new so that it is treated as an insert when saved.
            this._SaveState = EnumSaveState.INSERTED;
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // Saving adds nothing to the base behaviour; the synchronous and async paths both only
            // delegate.
            base.SaveAttrs(CheckVersion);
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
        }
    }
}
