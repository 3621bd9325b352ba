/*
 * Holds a product property definition, made of its key IDProperty and a Name, in a nested
 * attributes record that CreateAttributes creates only when none exists yet. Name reads call
 * CheckAttributes first, and Name writes go through SetAttrribute with the field passed by
 * reference. IDProperty is read straight from the record.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A product property (parameter) definition.
    /// </summary>
    public class Property : BaseBusinessObject
    {
        class PropertyAttributes : BaseAttributes
        {
            /// <summary>
            /// The key starts at INT_NULL_KEY and Name at an empty string until they are set.
            /// </summary>
            public int IDProperty = INT_NULL_KEY;
            public string Name = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDProperty;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDProperty = Value;
            }
        }

        PropertyAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new PropertyAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Property(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Property(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public Property(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDProperty
        {
            get { return _Attributes.IDProperty; }
        }

        public string Name
        {
            get
            {
                CheckAttributes();
                return _Attributes.Name;
            }
            // The value SetAttrribute returns is written back into the same field it was given by
            // reference.
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
    }
}
