/*
 * Holds a delivery method of the shop, built on ISObjectBase, with only its own key in its
 * attribute holder; any other fields come from ISObjectBaseAttributes. It can be made from a key,
 * from ObjectData with a property name, or from an external ID and nest ID, where it passes the
 * DELIVERYMETHOD type code to the base.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A delivery method of the shop.
    /// </summary>
    public class DeliveryMethod : ISObjectBase
    {
        class DeliveryMethodAttributes : ISObjectBaseAttributes
        {
            /// <summary>
            /// The primary key starts as INT_NULL_KEY until SetPrimaryKey gives it a value.
            /// </summary>
            public int IDDeliveryMethod = INT_NULL_KEY;

            public override int GetPrimaryKey()
            {
                return IDDeliveryMethod;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDDeliveryMethod = Value;
            }
        }

        DeliveryMethodAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new DeliveryMethodAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public DeliveryMethod(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public DeliveryMethod(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public DeliveryMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.DELIVERYMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public int IDDeliveryMethod
        {
            // Unlike the other getters in these classes, the key is read without calling
            // CheckAttributes.
            get { return _Attributes.IDDeliveryMethod; }
        }
    }
}
