using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A currency of the shop, with the number of decimal places its prices are rounded to.
    /// </summary>
    public class Currency : ISObjectBase
    {
        class CurrencyAttributes : ISObjectBaseAttributes
        {
            public int IDCurrency = INT_NULL_KEY;
            public int Decimals = 2;
            public string Code = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDCurrency;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDCurrency = Value;
            }
        }

        CurrencyAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new CurrencyAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Currency(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Currency(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public Currency(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.CURRENCY, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public int IDCurrency
        {
            get { return _Attributes.IDCurrency; }
        }

        /// <summary>
        /// Decimal places of the prices in this currency.
        /// </summary>
        public int Decimals
        {
            get
            {
                CheckAttributes();
                return _Attributes.Decimals;
            }
        }

        public string Code
        {
            get
            {
                CheckAttributes();
                return _Attributes.Code;
            }
        }

        /// <summary>
        /// The amount with the currency's decimals, as the current culture writes numbers, and the currency code.
        /// </summary>
        public string FormatPrice(double value)
        {
            return value.ToString("N" + Decimals) + " " + Code;
        }
    }
}
