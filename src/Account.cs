/*
 * Maps an account onto a single attribute field, its key. The base class calls CreateAttributes,
 * fills the fields by reflection from a row, and reaches them through Attributes.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A customer or manager account of the shop.
    /// </summary>
    public class Account : BaseBusinessObject
    {
        class AccountAttributes : BaseAttributes
        {
            /// <summary>
            /// Int32.MinValue marks a key that is not set yet.
            /// </summary>
            public int IDAccount = INT_NULL_KEY;

            public override int GetPrimaryKey()
            {
                return IDAccount;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDAccount = Value;
            }
        }

        AccountAttributes _Attributes;

        protected override void CreateAttributes()
        {
            // The base constructors call this before loading; the null check keeps attributes that
            // already exist.
            if (_Attributes == null) _Attributes = new AccountAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Account(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Account(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDAccount
        {
            // There is no CheckAttributes here because the key is known without reading the row.
            get { return _Attributes.IDAccount; }
        }
    }
}
