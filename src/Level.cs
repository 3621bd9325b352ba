using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A catalogue level (section).
    /// </summary>
    public class Level : BaseBusinessObject
    {
        class LevelAttributes : BaseAttributes
        {
            public int IDLevel = INT_NULL_KEY;
            public string Code = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDLevel;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDLevel = Value;
            }
        }

        LevelAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new LevelAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Level(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Level(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public Level(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDLevel
        {
            get { return _Attributes.IDLevel; }
        }

        public string Code
        {
            get
            {
                CheckAttributes();
                return _Attributes.Code;
            }
            set { _Attributes.Code = SetAttrribute(ref _Attributes.Code, value); }
        }
    }
}
