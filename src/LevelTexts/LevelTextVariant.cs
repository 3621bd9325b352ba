/*
 * Represents a text variant that derived level texts refer to, holding a short variant type and a
 * creation time behind a long primary key. Property reads call CheckAttributes before returning
 * fields of a private attribute record. VariantType converts between the stored short and the
 * nested enum. The save overrides only forward to the base class.
 */
using System;
using System.Threading.Tasks;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.LevelTexts
{
    public class LevelTextVariant : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        public long IDLevelTextVariant
        {
            get
            {
                return _Attributes.IDLevelTextVariant;
            }
        }

        public short IntVariantType
        {
            get
            {
                CheckAttributes("VariantType");
                return _Attributes.VariantType;
            }
            // Calls CheckAttributes with no name before SetAttrribute, then stores whatever
            // SetAttrribute returns.
            set
            {
                CheckAttributes();
                _Attributes.VariantType = SetAttrribute(ref _Attributes.VariantType, value, "VariantType"); 

            }
        }

        public System.DateTime CreatedOn
        {
            get
            {
                CheckAttributes("CreatedOn");
                return _Attributes.CreatedOn;
            }

        }

        /// <summary>
        /// Neither direction validates: a number with no member reads back as that number, and 0,
        /// the attribute default, names no variant type.
        /// </summary>
        public EnumLevelTextVariantType VariantType
        {
            get => (EnumLevelTextVariantType)IntVariantType; 
            set => IntVariantType = (short)value;
        }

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

        private class LevelTextVariantAttributes : BaseAttributes
        {
            public override bool IsLongPrimaryKey { get => true; }

            /// <summary>
            /// int.MinValue marks an unset key. LevelLangTextDerived's constructor treats it as
            /// unset and skips its database lookup.
            /// </summary>
            public long IDLevelTextVariant = int.MinValue;
            public Int16 VariantType = 0;
            public System.DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;

            public override void SetPrimaryKey(long Value)
            { IDLevelTextVariant = Value; }
            public override long GetLongPrimaryKey()
            { return IDLevelTextVariant; }
        }


        private LevelTextVariantAttributes _Attributes = new LevelTextVariantAttributes();

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Products.ProductBase;
        }

        /// <summary>
        /// One value is cached for all instances, as in LevelLangTextDerived.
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

        public LevelTextVariant(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
        {
		}

		public LevelTextVariant(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}

        public LevelTextVariant(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs)
        {
		}

        /// <summary>
        /// Takes no key, unlike the other constructors.
        /// </summary>
        internal LevelTextVariant(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        /// <summary>
        /// MAIN at 1 is the only declared variant type.
        /// </summary>
        public enum EnumLevelTextVariantType
        {
            MAIN = 1
        }
    }
}
