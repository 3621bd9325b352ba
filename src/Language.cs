/*
 * Represents a shop language with its key and code, stored as an ISObjectBase of the LANGUAGE
 * object type. CreateAttributes makes the attributes once. IDLanguage reads the key field
 * directly, while Code calls CheckAttributes first and has no setter. A language can be loaded by
 * key, from row data, by external ID through the base, or, from within the library, by its code.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A language of the shop.
    /// </summary>
    public class Language : ISObjectBase
    {
        class LanguageAttributes : ISObjectBaseAttributes
        {
            public int IDLanguage = INT_NULL_KEY;
            public string Code = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDLanguage;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDLanguage = Value;
            }
        }

        LanguageAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new LanguageAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Language(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Language(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// The LANGUAGE type is fixed here, so callers give only the external ID, the nest ID and
        /// whether a missing item raises an error.
        /// </summary>
        public Language(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.LANGUAGE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        /// <summary>
        /// The language with the code; EdbItmNotExists when there is none.
        /// </summary>
        internal Language(BusinessCore inBusinessCore, string code)
            : base(inBusinessCore)
        {
            // Column names and values are paired by position, so these one-element arrays match
            // the Code column against the given code.
            LoadByForeignKeys(new[] { "Code" }, new object[] { code });
        }

        public int IDLanguage
        {
            get { return _Attributes.IDLanguage; }
        }

        public string Code
        {
            get
            {
                CheckAttributes();
                return _Attributes.Code;
            }
        }
    }
}
