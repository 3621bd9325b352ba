/*
 * Holds a group record whose only field is a 64-bit key, IDGenericGroup. Its attribute class
 * reports a long primary key and overrides the long key accessors, so the key is read and set as a
 * long. The constructors make a new group, load one by a long key, or build it from ObjectData.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A group that objects of any kind can belong to.
    /// </summary>
    public class GenericGroup : BaseBusinessObject
    {
        class GenericGroupAttributes : BaseAttributes
        {
            public long IDGenericGroup = INT_NULL_KEY;

            /// <summary>
            /// Returns true; only the long key accessors are overridden here, and the int pair is
            /// left to the base class.
            /// </summary>
            public override bool IsLongPrimaryKey
            {
                get { return true; }
            }

            public override long GetLongPrimaryKey()
            {
                return IDGenericGroup;
            }

            public override void SetPrimaryKey(long Value)
            {
                IDGenericGroup = Value;
            }
        }

        GenericGroupAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new GenericGroupAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public GenericGroup(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public GenericGroup(BusinessCore inBusinessCore, long PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public GenericGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public long IDGenericGroup
        {
            get { return _Attributes.IDGenericGroup; }
        }
    }
}
