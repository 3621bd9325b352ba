/*
 * Holds how much of one product lies in one storeroom, as a row keyed by IDRow with the product
 * and storeroom ids and a double Amount. It can be loaded by primary key, from object data, or by
 * the product and storeroom pair. When that pair has no row, the object can instead be started
 * with both ids filled in. The storeroom passed to that constructor is cached and served by the
 * Storeroom property.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The stock of a product in a storeroom.
    /// </summary>
    public class ProductInStoreroom : BaseBusinessObject
    {
        /// <summary>
        /// IDRow is the primary key; fields left at INT_NULL_KEY have no value yet.
        /// </summary>
        class ProductInStoreroomAttributes : BaseAttributes
        {
            public int IDRow = INT_NULL_KEY;
            public int IDProduct = INT_NULL_KEY;
            public int IDStoreroom = INT_NULL_KEY;
            public double Amount = 0;

            public override int GetPrimaryKey()
            {
                return IDRow;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        ProductInStoreroomAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ProductInStoreroomAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ProductInStoreroom(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ProductInStoreroom(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDRow
        {
            // Unlike the other getters this skips CheckAttributes and returns the key as currently
            // held.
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

        public int IDStoreroom
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDStoreroom;
            }
        }

        public double Amount
        {
            get
            {
                CheckAttributes();
                return _Attributes.Amount;
            }
            set { _Attributes.Amount = SetAttrribute(ref _Attributes.Amount, value); }
        }

        private Storeroom _Storeroom;

        /// <summary>
        /// The stock of the product in the storeroom; a missing one is started when asked, else EdbItmNotExists.
        /// </summary>
        public ProductInStoreroom(BusinessCore inBusinessCore, Product inProduct, Storeroom inStoreroom, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inProduct == null || inStoreroom == null)
                throw new ENullObject();
            try
            {
                // An id of Int32.MinValue marks an unsaved object; the exception is thrown inside
                // the try so the catch handles it like a missing row.
                if (inProduct.IDProduct == Int32.MinValue || inStoreroom.IDStoreroom == Int32.MinValue)
                    throw new EdbItmNotExists("ProductInStoreroom of an unsaved product or storeroom");
                LoadByForeignKeys(new[] { "intIDProduct", "intIDStoreroom" }, new object[] { inProduct.IDProduct, inStoreroom.IDStoreroom });
            }
            catch (EdbItmNotExists)
            {
                // With creation requested, for example product 12 and storeroom 3 with no stored
                // row, the object keeps ids 12 and 3 to be saved later; without it the original
                // exception is rethrown.
                if (!CreateNewIfNotExists) throw;
                _Attributes.IDProduct = inProduct.IDProduct;
                _Attributes.IDStoreroom = inStoreroom.IDStoreroom;
            }
            _Storeroom = inStoreroom;
        }

        public Storeroom Storeroom
        {
            // The value GetPropertyValue returns is stored back, so the next read passes it in as
            // the current storeroom.
            get { return _Storeroom = (Storeroom)GetPropertyValue("Storeroom", _Storeroom, IDStoreroom); }
        }
    }
}
