/*
 * Holds a storeroom's key IDStoreroom and its Name in a nested attributes record, which
 * CreateAttributes creates only when none exists yet. Reading Name calls CheckAttributes first,
 * and writing it goes through SetAttrribute with the field passed by reference. IDStoreroom is
 * read straight from the record and has no setter here.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A storeroom of the shop.
    /// </summary>
    public class Storeroom : BaseBusinessObject
    {
        class StoreroomAttributes : BaseAttributes
        {
            /// <summary>
            /// The key starts at INT_NULL_KEY and Name at an empty string until they are set.
            /// </summary>
            public int IDStoreroom = INT_NULL_KEY;
            public string Name = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDStoreroom;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDStoreroom = Value;
            }
        }

        StoreroomAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new StoreroomAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Storeroom(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Storeroom(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public Storeroom(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDStoreroom
        {
            get { return _Attributes.IDStoreroom; }
        }

        public string Name
        {
            get
            {
                CheckAttributes();
                return _Attributes.Name;
            }
            // The value SetAttrribute returns is stored back into the same field it received by
            // reference.
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
    }
}
