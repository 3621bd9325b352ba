/*
 * Represents one language of a profile as a business object whose stored values sit in a nested
 * attributes record: its own row key, the profile key, the language key and a default flag. The
 * getters other than IDRow call CheckAttributes before they read a field, and the IsDefault setter
 * stores its value through SetAttrribute. The Language object either comes from the internal
 * constructor or is fetched by GetPropertyValue from IDLanguage, and is then cached in _Language.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A language used by a profile (a shop front), one of them the default.
    /// </summary>
    public class ProfileLanguage : BaseBusinessObject
    {
        /// <summary>
        /// Both keys and IDRow start at INT_NULL_KEY and IsDefault starts at false until they are
        /// set.
        /// </summary>
        class ProfileLanguageAttributes : BaseAttributes
        {
            public int IDRow = INT_NULL_KEY;
            public int IDProfile = INT_NULL_KEY;
            public int IDLanguage = INT_NULL_KEY;
            public bool IsDefault = false;

            /// <summary>
            /// The primary key is the row id, so each profile–language pair has its own key apart
            /// from IDProfile and IDLanguage.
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

        ProfileLanguageAttributes _Attributes;

        protected override void CreateAttributes()
        {
            // The record is created only once, so a second call keeps the values already there.
            if (_Attributes == null) _Attributes = new ProfileLanguageAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ProfileLanguage(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ProfileLanguage(BusinessCore inBusinessCore, ObjectData Data, string Property)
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

        public int IDProfile
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDProfile;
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

        public bool IsDefault
        {
            get
            {
                CheckAttributes();
                return _Attributes.IsDefault;
            }
            set { _Attributes.IsDefault = SetAttrribute(ref _Attributes.IsDefault, value); }
        }

        private Language _Language;

        /// <summary>
        /// The language newly used by the profile.
        /// </summary>
        internal ProfileLanguage(BusinessCore inBusinessCore, Profile inProfile, Language inLanguage)
            : base(inBusinessCore)
        {
            _Language = inLanguage;
            // _Attributes is used without calling CreateAttributes here, and CreateAttributes is
            // the only place it is assigned, so the base constructor must already have created it.
            _Attributes.IDProfile = inProfile.IDProfile;
            _Attributes.IDLanguage = inLanguage.IDLanguage;
        }

        public Language Language
        {
            // Passes the cached object and IDLanguage to GetPropertyValue and keeps the result, so
            // the next read passes that object back in.
            get { return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage); }
        }
    }
}
