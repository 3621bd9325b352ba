using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// An order of the shop.
    /// </summary>
    public class Order : ISObjectBase
    {
        class OrderAttributes : ISObjectBaseAttributes
        {
            public int IDOrder = INT_NULL_KEY;

            public override int GetPrimaryKey()
            {
                return IDOrder;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDOrder = Value;
            }
        }

        OrderAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new OrderAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Order(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.ORDER, inBusinessCore)
        {
        }

        public Order(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.ORDER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public Order(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Order(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDOrder
        {
            get { return _Attributes.IDOrder; }
        }
    }
}
