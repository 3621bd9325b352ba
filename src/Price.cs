/*
 * A product's price in one currency and price list, from a minimal amount. Keys are fixed by the
 * internal constructor; Value is the only settable field. Currency and PriceList resolve their
 * keys to objects, reusing the objects given at construction.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A price of a product in a currency and price list, from a minimal amount.
    /// </summary>
    public class Price : BaseBusinessObject
    {
        class PriceAttributes : BaseAttributes
        {
            public int IDPrice = INT_NULL_KEY;
            public int IDProduct = INT_NULL_KEY;
            public int IDCurrency = INT_NULL_KEY;
            public int IDPriceList = INT_NULL_KEY;
            /// <summary>
            /// New prices start at 0; Product.AddNewPrice uses 0 and AddNewAmountPrice the given
            /// amount.
            /// </summary>
            public int MinAmount = 0;
            public double Value = 0;

            public override int GetPrimaryKey()
            {
                return IDPrice;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDPrice = Value;
            }
        }

        PriceAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new PriceAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Price(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Price(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDPrice
        {
            get { return _Attributes.IDPrice; }
        }

        public int IDProduct
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDProduct;
            }
        }

        public int IDCurrency
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDCurrency;
            }
        }

        public int IDPriceList
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDPriceList;
            }
        }

        public int MinAmount
        {
            get
            {
                CheckAttributes();
                return _Attributes.MinAmount;
            }
        }

        public double Value
        {
            get
            {
                CheckAttributes();
                return _Attributes.Value;
            }
            // The only public setter; changes go through SetAttrribute like the other business
            // objects.
            set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
        }

        /// <summary>
        /// Caches for the related objects; filled by the internal constructor or by the first read
        /// of Currency or PriceList.
        /// </summary>
        private Currency _Currency;
        private PriceList _PriceList;

        /// <summary>
        /// A new price of the product in the currency and price list, from the amount.
        /// </summary>
        internal Price(BusinessCore inBusinessCore, Product inProduct, Currency inCurrency, PriceList inPriceList, int minAmount)
            : base(inBusinessCore)
        {
            // Keeping the passed objects lets Currency and PriceList return them without a lookup
            // by key.
            _Currency = inCurrency;
            _PriceList = inPriceList;
            // The keys are copied at construction; a later change of a key on the product,
            // currency or price list is not seen here.
            _Attributes.IDProduct = inProduct.IDProduct;
            _Attributes.IDCurrency = inCurrency.IDCurrency;
            _Attributes.IDPriceList = inPriceList.IDPriceList;
            _Attributes.MinAmount = minAmount;
        }

        public Currency Currency
        {
            // Reads IDCurrency, which calls CheckAttributes, and caches the result in _Currency.
            get { return _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency); }
        }

        public PriceList PriceList
        {
            get { return _PriceList = (PriceList)GetPropertyValue("PriceList", _PriceList, IDPriceList); }
        }
    }
}
