/*
 * Holds one language's file list for a file reference: a row key, the reference key, the language
 * key and FileList, kept in a nested attributes record. Of these values, only FileList has a
 * public setter. The key getters other than IDRow call CheckAttributes first. New rows are made by
 * the internal constructor from a Language object, which is cached there and otherwise fetched
 * through GetPropertyValue by IDLanguage.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The files of a file reference in one language.
    /// </summary>
    public class URLReferenceLangAttrs : BaseBusinessObject
    {
        class URLReferenceLangAttrsAttributes : BaseAttributes
        {
            public int IDRow = INT_NULL_KEY;
            public int IDURLReference = INT_NULL_KEY;
            public int IDLanguage = INT_NULL_KEY;
            public string FileList = String.Empty;

            /// <summary>
            /// The primary key is the row id, not the pair of reference and language.
            /// </summary>
            public override int GetPrimaryKey()
            {
                return IDRow;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        URLReferenceLangAttrsAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new URLReferenceLangAttrsAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public URLReferenceLangAttrs(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public URLReferenceLangAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Reads the field directly, without calling CheckAttributes as the other getters do.
        /// </summary>
        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public int IDURLReference
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDURLReference;
            }
        }

        public int IDLanguage
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDLanguage;
            }
        }

        public string FileList
        {
            get
            {
                CheckAttributes();
                return _Attributes.FileList;
            }
            // The value SetAttrribute returns is stored back into the field it got by reference.
            set { _Attributes.FileList = SetAttrribute(ref _Attributes.FileList, value); }
        }

        private Language _Language;

        /// <summary>
        /// New files of the reference in the language.
        /// </summary>
        internal URLReferenceLangAttrs(BusinessCore inBusinessCore, Language inLanguage)
            : base(inBusinessCore)
        {
            _Language = inLanguage;
            // _Attributes must already exist after the base constructor, since CreateAttributes is
            // the only place it is assigned. Only IDLanguage is set here, so the reference key and
            // the row key keep INT_NULL_KEY in this constructor.
            _Attributes.IDLanguage = inLanguage.IDLanguage;
        }

        public Language Language
        {
            // Passes the cached object and IDLanguage to GetPropertyValue and keeps the result for
            // the next read.
            get { return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage); }
        }
    }
}
