/*
 * Represents a catalogue level with its key and code, and caches its derived texts.
 * AllDerivedTexts builds one collection for the level on first use. GetDerivedTexts selects from
 * that collection the texts of one text variant through a JSKeys filter, and caches each selection
 * by variant id so later calls return the same collection. CreateAttributes makes the attributes
 * once; IDLevel reads its field directly, while Code calls CheckAttributes first.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.LevelTexts;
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

        private LevelLangTextDerivedCollection _AllDerivedTexts;
        /// <summary>
        /// Keyed by text variant id and filled only by GetDerivedTexts. It is never cleared, so
        /// each selection reflects AllDerivedTexts as it was when first requested.
        /// </summary>
        private Dictionary<long, LevelLangTextDerivedCollection> _DerivedTextsForVariant;

        /// <summary>
        /// The derived texts of the level in every language and text variant.
        /// </summary>
        public LevelLangTextDerivedCollection AllDerivedTexts
        {
            get
            {
                // The collection is made only once, with this level passed in, so every caller
                // shares the same instance.
                if (_AllDerivedTexts == null) _AllDerivedTexts = new LevelLangTextDerivedCollectionForLevel(_BusinessCore, "AllLevelDerivedTexts", this);
                return _AllDerivedTexts;
            }
        }

        /// <summary>
        /// The derived texts of one text variant, selected once from AllDerivedTexts.
        /// </summary>
        internal LevelLangTextDerivedCollection GetDerivedTexts(long idLevelTextVariant)
        {
            if (_DerivedTextsForVariant == null) _DerivedTextsForVariant = new Dictionary<long, LevelLangTextDerivedCollection>();
            LevelLangTextDerivedCollection res;
            if (!_DerivedTextsForVariant.TryGetValue(idLevelTextVariant, out res))
            {
                // The filter is the single pair "IDLevelTextVariant:<id>", for example
                // "IDLevelTextVariant:7". The as cast gives null if the selection is of another
                // collection type, and that null is cached too.
                res = AllDerivedTexts.SelectForKeys(new JSKeys("IDLevelTextVariant:" + idLevelTextVariant)) as LevelLangTextDerivedCollection;
                _DerivedTextsForVariant.Add(idLevelTextVariant, res);
            }
            return res;
        }
    }
}
