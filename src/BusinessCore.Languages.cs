using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The languages of the shop.
    /// </summary>
    public partial class BusinessCore
    {
        /// <summary>
        /// The language the core works in; null until it is set.
        /// </summary>
        public Language ActiveLanguage { get; set; }

        /// <summary>
        /// The language with the code, or null.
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
