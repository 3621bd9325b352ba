/*
 * Represents one row placing a product in a catalogue level, with a row key, a product key, a
 * level key and a position. The attributes live in a nested class that CreateAttributes makes
 * once. IDRow reads its field directly, while the other getters call CheckAttributes first, and
 * only Position is settable. The internal constructor builds a new row from a product and a level,
 * copying both keys and keeping the level object for the Level property.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The placing of a product in a catalogue level.
    /// </summary>
    public class Inlevels : BaseBusinessObject
    {
        class InlevelsAttributes : BaseAttributes
        {
            public int IDRow = INT_NULL_KEY;
            public int IDProduct = INT_NULL_KEY;
            public int IDLevel = INT_NULL_KEY;
            public int Position = 0;

            public override int GetPrimaryKey()
            {
                return IDRow;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        InlevelsAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new InlevelsAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Inlevels(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Inlevels(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public int IDProduct
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDProduct;
            }
        }

        public int IDLevel
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDLevel;
            }
        }

        public int Position
        {
            get
            {
                CheckAttributes();
                return _Attributes.Position;
            }
            set { _Attributes.Position = SetAttrribute(ref _Attributes.Position, value); }
        }

        private Level _Level;

        /// <summary>
        /// A new placing of the product in the level.
        /// </summary>
        internal Inlevels(BusinessCore inBusinessCore, Product inProduct, Level inLevel)
            : base(inBusinessCore)
        {
            // The level object is kept in _Level, which the Level getter hands to GetPropertyValue
            // along with IDLevel.
            _Level = inLevel;
            // The keys are written to the fields directly, not through SetAttrribute, since the
            // row has no public setters for them.
            _Attributes.IDProduct = inProduct.IDProduct;
            _Attributes.IDLevel = inLevel.IDLevel;
        }

        public Level Level
        {
            // The result of GetPropertyValue is stored back into _Level, so each later call passes
            // in the value that was last returned.
            get { return _Level = (Level)GetPropertyValue("Level", _Level, IDLevel); }
        }
    }
}
