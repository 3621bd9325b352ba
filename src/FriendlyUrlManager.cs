using System;
using System.Globalization;
using System.Text;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Makes the automatic friendly names (URL parts) of product and level texts from their names.
    /// </summary>
    public class FriendlyUrlManager
    {
        public void GenerateAutoFriendlyNames(ProductBaseLangAttrs langAttrs)
        {
            string name = MakeFriendlyName(langAttrs.Name);
            if (langAttrs.AutoFriendlyName != name)
            {
                langAttrs.AutoFriendlyName = name;
                langAttrs.AutoFriendlyNameChanged = true;
            }
        }

        public void GenerateAutoFriendlyNames(LevelLangAttrs langAttrs)
        {
            string name = MakeFriendlyName(langAttrs.Name);
            if (langAttrs.AutoFriendlyName != name)
            {
                langAttrs.AutoFriendlyName = name;
                langAttrs.AutoFriendlyNameChanged = true;
            }
        }

        /// <summary>
        /// Lower case letters and digits without diacritics, other characters as single hyphens:
        /// "Židle Ergo 2000" gives "zidle-ergo-2000".
        /// </summary>
        public static string MakeFriendlyName(string name)
        {
            StringBuilder res = new StringBuilder();
            foreach (char c in (name ?? string.Empty).Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark) continue;
                if (char.IsLetterOrDigit(c) && c < 128)
                    res.Append(char.ToLowerInvariant(c));
                else if (res.Length > 0 && res[res.Length - 1] != '-')
                    res.Append('-');
            }
            return res.ToString().TrimEnd('-');
        }
    }
}
