/*
 * Records who owns a set of personal data: an owner kind stored as a short and the owner's key,
 * under its own key IDPersonalDataHolder. The constructor taking a holder type and an owner key
 * makes a new record; the others load one by key or build it from ObjectData. The key and the
 * owner kind are read through properties, and the holder type is converted between the enum and
 * its stored short.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// The holder of the personal data of one object: the kind of object it belongs to and that object's key
    /// (0 while the owner is not stored).
    /// </summary>
    public class PersonalDataHolder : BaseBusinessObject
    {
        class PersonalDataHolderAttributes : BaseAttributes
        {
            public int IDPersonalDataHolder = INT_NULL_KEY;
            /// <summary>
            /// Stored as a short: the constructor narrows the enum with a cast, and the HolderType
            /// getter casts it back.
            /// </summary>
            public short HolderType = 0;
            public int IDOwner = 0;

            public override int GetPrimaryKey()
            {
                return IDPersonalDataHolder;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDPersonalDataHolder = Value;
            }
        }

        PersonalDataHolderAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new PersonalDataHolderAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public PersonalDataHolder(BusinessCore inBusinessCore, EnumPersonalDataHolderType holderType, int idOwner)
            : base(inBusinessCore)
        {
            _Attributes.HolderType = (short)holderType;
            // Writes straight into _Attributes, which the base constructor must already have
            // created.
            _Attributes.IDOwner = idOwner;
        }

        public PersonalDataHolder(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public PersonalDataHolder(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDPersonalDataHolder
        {
            get { return _Attributes.IDPersonalDataHolder; }
        }

        public EnumPersonalDataHolderType HolderType
        {
            get
            {
                CheckAttributes();
                // A stored number that matches no enum member is still returned, cast as it is.
                return (EnumPersonalDataHolderType)_Attributes.HolderType;
            }
        }
    }
}
