using System;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The active profile (shop front) and the languages: the active one and the profile's default one.
    /// </summary>
    public partial class BusinessCore
    {
        /// <summary>
        /// The language the session works in; null when none is chosen.
        /// </summary>
        public Language ActiveLanguage { get; set; }

        /// <summary>
        /// The profile the core works with: the one set, else the first stored profile.
        /// </summary>
        private BaseBusinessObject LoadActiveProfile()
        {
            ProfileCollection profiles = new ProfileCollection(this, "Profiles");
            return profiles.Count > 0 ? profiles[0] : null;
        }

        /// <summary>
        /// The default language of the active profile; null when it has none.
        /// </summary>
        public Language GetDefaultLanguage()
        {
            BasicCollection profileLanguages = ActiveProfile == null ? null : ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
            if (profileLanguages != null)
                for (int i = 0; i < profileLanguages.Count; i++)
                {
                    BaseBusinessObject pl = profileLanguages[i] as BaseBusinessObject;
                    if (!pl.IsSignedAsDeleted && (bool)pl.GetValue("IsDefault"))
                        return pl.GetValue("Language") as Language;
                }
            return null;
        }

        public int GetDefaultLanguageID()
        {
            Language language = GetDefaultLanguage();
            return language != null ? language.IDLanguage : Int32.MinValue;
        }

        /// <summary>
        /// The language with the code; null when there is none.
        /// </summary>
        public Language GetLanguage(string langCode)
        {
            try
            {
                return new Language(this, langCode);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }
    }
}
