/*
 * Holds one stored link from a product to another product, with a significance code that says what
 * the link means. Its fields sit in a holder that CreateAttributes makes once, keyed by IDRow; the
 * getters other than IDRow call CheckAttributes first. The internal constructor fills the owner's
 * key, the linked product's key and the significance from EnumCoupledSignficance. BandedProduct
 * gets the linked product through GetPropertyValue and caches it in _BandedProduct.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A link of a product to another product (alternative, accessory, recommended …).
    /// </summary>
    public class CoupledProduct : BaseBusinessObject
    {
        class CoupledProductAttributes : BaseAttributes
        {
            public int IDRow = INT_NULL_KEY;
            public int IDProduct = INT_NULL_KEY;
            public int IDBandedProduct = INT_NULL_KEY;
            /// <summary>
            /// Significance keeps an EnumCoupledSignficance member as its int; the default 0
            /// matches no member.
            /// </summary>
            public int Significance = 0;

            public override int GetPrimaryKey()
            {
                return IDRow;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        CoupledProductAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new CoupledProductAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public CoupledProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public CoupledProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public int IDProduct
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDProduct;
            }
        }

        public int IDBandedProduct
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDBandedProduct;
            }
        }

        public int Significance
        {
            get
            {
                CheckAttributes();
                return _Attributes.Significance;
            }
        }

        /// <summary>
        /// What the link means; the values are stored.
        /// </summary>
        public enum EnumCoupledSignficance
        {
            /// <summary>
            /// Significance holds these as int, and CoupledProductCollection.Find casts the enum to
            /// int to compare, so a member's number and the stored number must agree.
            /// </summary>
            ALTERNATE = 1,
            BANDED = 2,
            RECOMMENDED = 3,
            SPECIALLYRECOMMENDED = 4,
            /// <summary>
            /// Made by the shop for the products of one group; listed among the grouped products.
            /// </summary>
            AUTOGROUPED = 5
        }

        private Product _BandedProduct;

        /// <summary>
        /// A new link of the product to the banded product.
        /// </summary>
        internal CoupledProduct(BusinessCore inBusinessCore, Product inProduct, Product inBandedProduct, EnumCoupledSignficance significance)
            : base(inBusinessCore)
        {
            _BandedProduct = inBandedProduct;
            // The owner's key goes to IDProduct and the linked product's key to IDBandedProduct;
            // for a link from A to B given as RECOMMENDED, Significance becomes 3.
            _Attributes.IDProduct = inProduct.IDProduct;
            _Attributes.IDBandedProduct = inBandedProduct.IDProduct;
            _Attributes.Significance = (int)significance;
        }

        public Product BandedProduct
        {
            // Each read passes the cached object and IDBandedProduct to GetPropertyValue and
            // writes the result back into _BandedProduct.
            get { return _BandedProduct = (Product)GetPropertyValue("BandedProduct", _BandedProduct, IDBandedProduct); }
        }
    }
}
