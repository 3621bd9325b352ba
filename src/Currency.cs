using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A currency of the shop.
    /// </summary>
    public class Currency : BaseBusinessObject
    {
        class CurrencyAttributes : BaseAttributes
        {
            public int IDCurrency = INT_NULL_KEY;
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

        public int IDCurrency
        {
            get { return _Attributes.IDCurrency; }
        }

        public string Code
        {
            get
            {
                CheckAttributes();
                return _Attributes.Code;
            }
        }
    }
}
