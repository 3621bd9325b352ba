/*
 * Represents one text variant row that the product text records refer to by its 64-bit key. The
 * row holds a variant type and a creation time. The type is stored as Int16, and VariantType
 * exposes it as EnumProductTextVariantType through IntVariantType.
 */
using System;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.ProductTexts
{
    public class ProductTextVariant : BaseBusinessObject, ISaveAsyncBusinessObject
    {

        #region LocalVars

        /// <summary>
        /// IDProductTextVariant stays int.MinValue until a key is written through SetPrimaryKey.
        /// The other product text classes test for that value to mean "no variant".
        /// </summary>
        private class ProductTextVariantAttributes : BaseAttributes
        {

            #region Const.Vars
            public Int64 IDProductTextVariant = int.MinValue; //FK
            public Int16 VariantType = 0; //FK
            public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
            #endregion Const.Vars

            #region IPrimary
            public override bool IsLongPrimaryKey { get { return true; } }

            public override void SetPrimaryKey(Int64 Value)
            {
                IDProductTextVariant = Value;
            }
            public override long GetLongPrimaryKey()
            {
                return IDProductTextVariant;
            }
            #endregion IPrimary

        }

        private ProductTextVariantAttributes _Attributes = new ProductTextVariantAttributes();

        #endregion LocalVars

        #region ILockProtected

        #endregion Public.ILockProtected

        #region Properties

        /// <summary> Primary Key. </summary>
        public Int64 IDProductTextVariant
        {
            get
            {
                return _Attributes.IDProductTextVariant;
            }
        }

        public Int16 IntVariantType
        {
            set
            {
                CheckAttributes();
                // Calls CheckAttributes without a field name before writing, unlike the getters,
                // which pass one.
                _Attributes.VariantType = SetAttrribute<Int16>(ref _Attributes.VariantType, value, "VariantType");
            }
            get
            {
                CheckAttributes("VariantType");
                return _Attributes.VariantType;
            }
        }

        public DateTime CreatedOn
        {
            get
            {
                CheckAttributes("CreatedOn");
                return _Attributes.CreatedOn;
            }
        }

        /// <summary>
        /// Converts through IntVariantType in both directions, so reads and writes share its
        /// checks. A stored number with no enum member still casts through unchanged.
        /// </summary>
        public EnumProductTextVariantType VariantType
        {
            set
            {
                this.IntVariantType = (Int16)value;
            }
            get
            {
                return (EnumProductTextVariantType)this.IntVariantType;
            }
        }

        public enum EnumProductTextVariantType : int
        {
            /// <summary>
            /// The only defined member, so any other stored number reads back as an unnamed enum
            /// value.
            /// </summary>
            MAIN = 1,
        }

        #endregion Properties

        #region DBO Members

        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
        }

        protected async override System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
        }

        #endregion DBO Members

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
            // Returns the product-base module, while the two product text classes return the base
            // module from Bases.
            return _BusinessCore.MicroCore.Catalogue.Products.ProductBase;
        }
        private static string _primaryKeyLabelLower = null;
        /// <summary>
        /// Caches the label in a static field for all instances. Only a non-empty value is reused.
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

        /// <summary>
        /// The key parameter is Int32 even though the stored key is Int64.
        /// </summary>
        public ProductTextVariant(BusinessCore inBusinessCore, Int32 PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }
        public ProductTextVariant(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }
        public ProductTextVariant(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }
        /// <summary>
        /// Creates an object with default attributes and no key, for use within this assembly.
        /// </summary>
        internal ProductTextVariant(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        #endregion Initialization

    }

}
