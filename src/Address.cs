/*
 * Holds an address key and an e-mail. The e-mail is read from the row on first access, and each
 * change is tracked for the next save.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A contact address.
    /// </summary>
    public class Address : BaseBusinessObject
    {
        class AddressAttributes : BaseAttributes
        {
            public int IDAddress = INT_NULL_KEY;
            /// <summary>
            /// Starts as an empty string, not null.
            /// </summary>
            public string Email = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDAddress;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDAddress = Value;
            }
        }

        AddressAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new AddressAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Address(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        /// <summary>
        /// The base constructor reads the row by key and throws EdbItmNotExists when there is none.
        /// </summary>
        public Address(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Fills the attributes from a row that has already been read; Property names the path of
        /// the object within that row.
        /// </summary>
        public Address(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDAddress
        {
            get { return _Attributes.IDAddress; }
        }

        public string Email
        {
            get
            {
                // Loads the row when the object is unread and has a key.
                CheckAttributes();
                return _Attributes.Email;
            }
            set { _Attributes.Email = SetAttrribute(ref _Attributes.Email, value); }
        }
    }
}
