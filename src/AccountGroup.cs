using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A group of accounts, such as a department of the shop's staff.
    /// </summary>
    public class AccountGroup : BaseBusinessObject
    {
        class AccountGroupAttributes : BaseAttributes
        {
            public int IDAccountGroup = INT_NULL_KEY;

            public override int GetPrimaryKey()
            {
                return IDAccountGroup;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDAccountGroup = Value;
            }
        }

        AccountGroupAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new AccountGroupAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public AccountGroup(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public AccountGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDAccountGroup
        {
            get { return _Attributes.IDAccountGroup; }
        }
    }
}
