/*
 * A shop payment method with a name, an enabled flag and an optional parent method. Setting the
 * parent also sets IDParentPayment and InheritedFromBuiltIn, so a built-in origin passes down the
 * chain of parents. GetRootMethod walks that chain to its top. Both save paths run the licence
 * validator first for methods not marked for deletion, then the base save.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A payment method of the shop; a method may be derived from a parent method.
    /// </summary>
    public class PaymentMethod : ISObjectBase
    {
        /// <summary>
        /// Stored fields; IDParentPayment and InheritedFromBuiltIn change only through the
        /// ParentPayment setter.
        /// </summary>
        class PaymentMethodAttributes : ISObjectBaseAttributes
        {
            public int IDPaymentMethod = INT_NULL_KEY;
            public string Name = String.Empty;
            /// <summary>
            /// New methods start enabled.
            /// </summary>
            public bool UsageEnabled = true;
            public bool InheritedFromBuiltIn = false;
            public int IDParentPayment = INT_NULL_KEY;

            public override int GetPrimaryKey()
            {
                return IDPaymentMethod;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDPaymentMethod = Value;
            }
        }

        PaymentMethodAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new PaymentMethodAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public PaymentMethod(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public PaymentMethod(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public PaymentMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.PAYMENTMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public PaymentMethod(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PAYMENTMETHOD, inBusinessCore)
        {
        }

        public int IDPaymentMethod
        {
            get { return _Attributes.IDPaymentMethod; }
        }

        public string Name
        {
            get
            {
                CheckAttributes();
                return _Attributes.Name;
            }
            // SetAttrribute gets the field by ref and its result is also assigned back to the
            // field.
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        public bool UsageEnabled
        {
            get
            {
                CheckAttributes();
                return _Attributes.UsageEnabled;
            }
            set { _Attributes.UsageEnabled = SetAttrribute(ref _Attributes.UsageEnabled, value); }
        }

        public bool InheritedFromBuiltIn
        {
            get
            {
                CheckAttributes();
                return _Attributes.InheritedFromBuiltIn;
            }
        }

        /// <summary>
        /// Cached parent; the getter stores GetPropertyValue's result here, so later reads pass it
        /// back in.
        /// </summary>
        private PaymentMethod _ParentPayment;

        public int IDParentPayment
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDParentPayment;
            }
        }

        public PaymentMethod ParentPayment
        {
            // Reads IDParentPayment, which calls CheckAttributes before the lookup.
            get { return _ParentPayment = (PaymentMethod)GetPropertyValue("ParentPayment", _ParentPayment, IDParentPayment); }
            set
            {
                _ParentPayment = value;
                // A null parent stores Int32.MinValue as the parent key.
                _Attributes.IDParentPayment = SetAttrribute(ref _Attributes.IDParentPayment, value == null ? Int32.MinValue : value.IDPaymentMethod, "IDParentPayment");
                // True when the parent is built in or itself inherits from one: if A is built in,
                // B's parent is A and C's parent is B, then B and C both get true.
                _Attributes.InheritedFromBuiltIn = SetAttrribute(ref _Attributes.InheritedFromBuiltIn, value != null && (value.ISObject.BuiltIn || value.InheritedFromBuiltIn), "InheritedFromBuiltIn");
            }
        }

        /// <summary>
        /// The method at the top of the parents of this one.
        /// </summary>
        public PaymentMethod GetRootMethod()
        {
            // With no parent, the method is its own root; for C with parent B and B with parent A,
            // the loop returns A.
            PaymentMethod res = this;
            while (res.ParentPayment != null)
                res = res.ParentPayment;
            return res;
        }

        /// <summary>
        /// The licence decides which payment methods may be used; a method it does not allow is not saved.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // Deletion skips the licence check; the check runs before the base save, on the values
            // about to be stored.
            if (!IsSignedAsDeleted)
                _BusinessCore.PaymentMethodValidator.Validate(this);
            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// Same steps as SaveAttrs, so the two paths check the licence alike.
        /// </summary>
        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            if (!IsSignedAsDeleted)
                _BusinessCore.PaymentMethodValidator.Validate(this);
            await base.SaveAttrsAsync(CheckVersion);
        }
    }
}
