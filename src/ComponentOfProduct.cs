/*
 * Holds one stored link to a product by its key, with an amount of that product that starts at 1.
 * Its fields live in a holder that CreateAttributes makes once and that gives the base class its
 * primary key. The getters other than the key call CheckAttributes before they read. The linked
 * Product object comes from GetPropertyValue, which is given the key and the cached object, and
 * the result is kept in _Product.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A product used as a component, with its amount.
    /// </summary>
    public class ComponentOfProduct : BaseBusinessObject
    {
        class ComponentOfProductAttributes : BaseAttributes
        {
            /// <summary>
            /// IDComponentOfProduct is the primary key read and written by GetPrimaryKey and
            /// SetPrimaryKey, and IDProduct is the key of the linked product; both start as
            /// INT_NULL_KEY until a key is set.
            /// </summary>
            public int IDComponentOfProduct = INT_NULL_KEY;
            public int IDProduct = INT_NULL_KEY;
            public double Amount = 1;

            public override int GetPrimaryKey()
            {
                return IDComponentOfProduct;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDComponentOfProduct = Value;
            }
        }

        ComponentOfProductAttributes _Attributes;

        protected override void CreateAttributes()
        {
            // The null check means a second call keeps the holder that already exists and its
            // values.
            if (_Attributes == null) _Attributes = new ComponentOfProductAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ComponentOfProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ComponentOfProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDComponentOfProduct
        {
            get { return _Attributes.IDComponentOfProduct; }
        }

        public int IDProduct
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDProduct;
            }
        }

        public double Amount
        {
            get
            {
                CheckAttributes();
                return _Attributes.Amount;
            }
            // The field is assigned whatever SetAttrribute returns, so that result is the value
            // kept, not necessarily the raw argument.
            set { _Attributes.Amount = SetAttrribute(ref _Attributes.Amount, value); }
        }

        private Product _Product;

        /// <summary>
        /// A new component made of the product.
        /// </summary>
        internal ComponentOfProduct(BusinessCore inBusinessCore, Product inProduct)
            : base(inBusinessCore)
        {
            _Product = inProduct;
            // Copying the product's key keeps IDProduct matching the product held in _Product,
            // which Product later hands to GetPropertyValue.
            _Attributes.IDProduct = inProduct.IDProduct;
        }

        public Product Product
        {
            // Each read passes the cached object and IDProduct to GetPropertyValue and writes the
            // result back into _Product.
            get { return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct); }
        }
    }
}
