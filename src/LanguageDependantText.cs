/*
 * Holds the name and description of a shop object in one language. Each row links to its object
 * through a shared texts key, IDLanguageDependant, and to its language through IDLanguage.
 * CreateAttributes makes the attributes once. The row key getter reads its field directly, the
 * others call CheckAttributes first, and only Name and Description can be set publicly. The
 * internal constructor starts new texts in a language, and AssignLanguageDependant sets the texts
 * key later, so a new row is complete only after both.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The name and description of a shop object in one language.
    /// </summary>
    public class LanguageDependantText : BaseBusinessObject
    {
        class LanguageDependantTextAttributes : BaseAttributes
        {
            public int IDRow = INT_NULL_KEY;
            /// <summary>
            /// This value is shared by all the language rows of one object. It links the object to
            /// its texts and is not a row key.
            /// </summary>
            public int IDLanguageDependant = INT_NULL_KEY;
            public int IDLanguage = INT_NULL_KEY;
            public string Name = String.Empty;
            public string Description = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDRow;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        LanguageDependantTextAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new LanguageDependantTextAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public LanguageDependantText(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public LanguageDependantText(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public int IDLanguageDependant
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDLanguageDependant;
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

        public string Name
        {
            get
            {
                CheckAttributes();
                return _Attributes.Name;
            }
            // The stored name is whatever SetAttrribute returns for the new value.
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        public string Description
        {
            get
            {
                CheckAttributes();
                return _Attributes.Description;
            }
            set { _Attributes.Description = SetAttrribute(ref _Attributes.Description, value); }
        }

        /// <summary>
        /// New texts in the language.
        /// </summary>
        internal LanguageDependantText(BusinessCore inBusinessCore, Language inLanguage)
            : base(inBusinessCore)
        {
            // Only the language key is set here; the texts key keeps its initial value until
            // AssignLanguageDependant is called.
            _Attributes.IDLanguage = inLanguage.IDLanguage;
        }

        /// <summary>
        /// Binds new texts to the texts key of their object.
        /// </summary>
        internal void AssignLanguageDependant(int idLanguageDependant)
        {
            // The key is written straight into the field, not through SetAttrribute as Name and
            // Description are.
            _Attributes.IDLanguageDependant = idLanguageDependant;
        }
    }
}
