/*
 * Holds a discount as a type code, a numeric value and a role code, kept in a holder that
 * CreateAttributes makes once and keyed by IDDiscount. Getters other than the key call
 * CheckAttributes first; Value and Role can be set through SetAttrribute, while DiscountType has
 * no setter and is given only by the constructor that takes EnumDiscountType. IsForCustomerRole
 * tests the role against EnumRole.CUSTOMER.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A discount, margin or extra pay of products.
    /// </summary>
    public class Discount : BaseBusinessObject
    {
        class DiscountAttributes : BaseAttributes
        {
            public int IDDiscount = INT_NULL_KEY;
            /// <summary>
            /// DiscountType and Role are kept as short and compared with enum members cast to
            /// short; both start at 0.
            /// </summary>
            public short DiscountType = 0;
            public double Value = 0;
            public short Role = 0;

            public override int GetPrimaryKey()
            {
                return IDDiscount;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDDiscount = Value;
            }
        }

        DiscountAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new DiscountAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Discount(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Discount(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDDiscount
        {
            get { return _Attributes.IDDiscount; }
        }

        public short DiscountType
        {
            get
            {
                CheckAttributes();
                return _Attributes.DiscountType;
            }
        }

        public double Value
        {
            get
            {
                CheckAttributes();
                return _Attributes.Value;
            }
            // The field is assigned whatever SetAttrribute returns, so that result is the value
            // kept.
            set { _Attributes.Value = SetAttrribute(ref _Attributes.Value, value); }
        }

        public short Role
        {
            get
            {
                CheckAttributes();
                return _Attributes.Role;
            }
            set { _Attributes.Role = SetAttrribute(ref _Attributes.Role, value); }
        }

        /// <summary>
        /// A new discount of the type.
        /// </summary>
        public Discount(BusinessCore inBusinessCore, EnumDiscountType discountType)
            : base(inBusinessCore)
        {
            // The enum member is kept as its short code, and DiscountType returns that code, not
            // the enum.
            _Attributes.DiscountType = (short)discountType;
        }

        /// <summary>
        /// True when the discount is given to customers (the role is CUSTOMER).
        /// </summary>
        public bool IsForCustomerRole()
        {
            // Role is read through its getter, so CheckAttributes runs before the comparison.
            return Role == (short)EnumRole.CUSTOMER;
        }
    }
}
