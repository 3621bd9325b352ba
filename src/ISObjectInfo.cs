/*
 * Holds one info text row of a shop object: its own key, the object's key, a numeric kind and the
 * text. The nested attributes class keeps these fields. CreateAttributes makes it only once, and
 * the Attributes property hands it to the base class. The key getter reads its field directly,
 * while the other getters call CheckAttributes first. Only Text can be changed, and its setter
 * stores whatever SetAttrribute returns.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// An info text attached to a shop object, of a kind (user kinds, GPSR).
    /// </summary>
    public class ISObjectInfo : BaseBusinessObject
    {
        class ISObjectInfoAttributes : BaseAttributes
        {
            public int IDISObjectInfo = INT_NULL_KEY;
            public int IDISObject = INT_NULL_KEY;
            public int InfoType = 0;
            public string Text = String.Empty;

            /// <summary>
            /// The primary key the base class works with is IDISObjectInfo, and SetPrimaryKey
            /// writes back into that same field.
            /// </summary>
            public override int GetPrimaryKey()
            {
                return IDISObjectInfo;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDISObjectInfo = Value;
            }
        }

        ISObjectInfoAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ISObjectInfoAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ISObjectInfo(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ISObjectInfo(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDISObjectInfo
        {
            get { return _Attributes.IDISObjectInfo; }
        }

        public int IDISObject
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDISObject;
            }
        }

        public int InfoType
        {
            get
            {
                CheckAttributes();
                return _Attributes.InfoType;
            }
        }

        public string Text
        {
            get
            {
                CheckAttributes();
                return _Attributes.Text;
            }
            set { _Attributes.Text = SetAttrribute(ref _Attributes.Text, value); }
        }
    }
}
