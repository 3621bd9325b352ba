/*
 * A named component group keyed by IDComponentGroup. It can be loaded by key, built from loaded
 * data or made new, and Name is its only editable field. Products use a group through
 * ComponentGroupForProduct rows, which carry its IDComponentGroup.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A group of components that a product is composed of.
    /// </summary>
    public class ComponentGroup : BaseBusinessObject
    {
        class ComponentGroupAttributes : BaseAttributes
        {
            /// <summary>
            /// Both fields start unset: INT_NULL_KEY until SetPrimaryKey gives the key, and
            /// String.Empty for the name.
            /// </summary>
            public int IDComponentGroup = INT_NULL_KEY;
            public string Name = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDComponentGroup;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDComponentGroup = Value;
            }
        }

        ComponentGroupAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ComponentGroupAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ComponentGroup(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ComponentGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public ComponentGroup(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDComponentGroup
        {
            // Read without CheckAttributes, unlike Name.
            get { return _Attributes.IDComponentGroup; }
        }

        public string Name
        {
            get
            {
                CheckAttributes();
                return _Attributes.Name;
            }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
    }
}
