/*
 * Represents a shop profile with a name and a lazily created collection of its languages.
 * Languages are added through that collection. Saving first validates them with the core's
 * ProfileLanguagesValidator, then writes the profile's own attributes and afterwards the language
 * collection, in both a sync and an async form. The collection is only validated and saved once it
 * has been read.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A profile of the shop (a shop front) with the languages it offers.
    /// </summary>
    public class Profile : ISObjectBase
    {
        class ProfileAttributes : ISObjectBaseAttributes
        {
            public int IDProfile = INT_NULL_KEY;
            public string Name = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDProfile;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDProfile = Value;
            }
        }

        ProfileAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ProfileAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Profile(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Profile(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Looks a profile up by external id within a nest; InvokeErrorOnMissing is passed on
        /// together with the PROFILE type code.
        /// </summary>
        public Profile(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.PROFILE, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public Profile(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PROFILE, inBusinessCore)
        {
        }

        public int IDProfile
        {
            // Read without CheckAttributes, unlike Name.
            get { return _Attributes.IDProfile; }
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

        private ProfileLanguageCollection _ProfileLanguages;

        public ProfileLanguageCollection ProfileLanguages
        {
            get
            {
                // Created on first read with this profile as owner; later reads return the same
                // instance.
                if (_ProfileLanguages == null) _ProfileLanguages = new ProfileLanguageCollection(_BusinessCore, "ProfileLanguages", this);
                return _ProfileLanguages;
            }
        }

        public void AddLanguage(Language language)
        {
            // Nothing here rejects a language already in the list; the limit check shown here runs
            // only on save.
            ProfileLanguages.Add(new ProfileLanguage(_BusinessCore, this, language));
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            // Passes the field itself, which is still null if ProfileLanguages was never read.
            RegisterInnerCollection(_ProfileLanguages);
        }

        /// <summary>
        /// The licence limits the number of languages of a profile; more languages are not saved.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // Skipped for a profile marked as deleted and when the languages were never read; it
            // runs before anything is saved.
            if (_ProfileLanguages != null && !IsSignedAsDeleted)
                _BusinessCore.ProfileLanguagesValidator.Validate(_ProfileLanguages);
            base.SaveAttrs(CheckVersion);
            if (_ProfileLanguages != null) _ProfileLanguages.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// Same order as SaveAttrs: validation, then the profile, then the languages, each awaited.
        /// </summary>
        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            if (_ProfileLanguages != null && !IsSignedAsDeleted)
                _BusinessCore.ProfileLanguagesValidator.Validate(_ProfileLanguages);
            await base.SaveAttrsAsync(CheckVersion);
            if (_ProfileLanguages != null) await _ProfileLanguages.SaveCollectionAsync(CheckVersion);
        }
    }
}
