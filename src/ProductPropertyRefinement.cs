/*
 * Holds one property value for one product: the row key, the product and property ids, the value
 * text and whether the customer selects it. It is loaded by key or from object data, or built new
 * through the internal constructor from a product and a property. That constructor also caches the
 * property for the Property getter.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The value of a property for a product: a parameter, or a property the customer selects.
    /// </summary>
    public class ProductPropertyRefinement : BaseBusinessObject
    {
        /// <summary>
        /// IDRow is the primary key; Value starts as an empty string and Selectable as false.
        /// </summary>
        class ProductPropertyRefinementAttributes : BaseAttributes
        {
            public int IDRow = INT_NULL_KEY;
            public int IDProduct = INT_NULL_KEY;
            public int IDProperty = INT_NULL_KEY;
            public string Value = String.Empty;
            public bool Selectable = false;

            public override int GetPrimaryKey()
            {
                return IDRow;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        ProductPropertyRefinementAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ProductPropertyRefinementAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ProductPropertyRefinement(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ProductPropertyRefinement(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Read without CheckAttributes, unlike the other getters.
        /// </summary>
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

        public int IDProperty
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDProperty;
            }
        }

        public string Value
        {
            get
            {
                CheckAttributes();
                return _Attributes.Value;
            }
            set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
        }

        /// <summary>
        /// There is no setter; within this class only the internal constructor writes this flag.
        /// </summary>
        public bool Selectable
        {
            get
            {
                CheckAttributes();
                return _Attributes.Selectable;
            }
        }

        private Property _Property;

        /// <summary>
        /// A new value of the property for the product.
        /// </summary>
        internal ProductPropertyRefinement(BusinessCore inBusinessCore, Product inProduct, Property inProperty, bool selectable)
            : base(inBusinessCore)
        {
            // Both arguments are dereferenced without a check, so a null product or property ends
            // in a NullReferenceException.
            _Property = inProperty;
            _Attributes.IDProduct = inProduct.IDProduct;
            _Attributes.IDProperty = inProperty.IDProperty;
            _Attributes.Selectable = selectable;
        }

        public Property Property
        {
            // Stores what GetPropertyValue returns, so later reads pass that object back in
            // together with IDProperty.
            get { return _Property = (Property)GetPropertyValue("Property", _Property, IDProperty); }
        }
    }
}
