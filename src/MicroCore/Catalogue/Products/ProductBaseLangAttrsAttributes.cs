/*
 * Holds the stored texts of one base product in one language, keyed by IDRow through the
 * primary-key overrides. IsEmpty reports whether any of its text fields is filled.
 */
using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
    /// <summary>
    /// Stored texts of a base product in one language.
    /// </summary>
    public class ProductBaseLangAttrsAttributes : BaseAttributes
    {
        /// <summary>
        /// IDRow is the key of this text row itself. IDProductBase and IDLanguage only say which
        /// product and language the row belongs to, and the key overrides do not read them.
        /// </summary>
        public int IDRow = INT_NULL_KEY;
        public int IDLanguage = INT_NULL_KEY;
        public int IDProductBase = INT_NULL_KEY;
        public string Name = String.Empty;
        public string EnhancedName = String.Empty;
        public string FriendlyName = String.Empty;
        public string AutoFriendlyName = String.Empty;
        public string OldUrl = String.Empty;
        public string Title = String.Empty;
        public string PageDescription = String.Empty;
        public string Keywords = String.Empty;
        public string Description = String.Empty;
        public string EnhancedDescription = String.Empty;
        public bool Disabled = false;
        public string Text1 = String.Empty;
        public string Text2 = String.Empty;
        public string Text3 = String.Empty;
        public string Text4 = String.Empty;
        public string Text5 = String.Empty;
        public string Text6 = String.Empty;
        public string Text7 = String.Empty;
        public string Text8 = String.Empty;
        public string Text9 = String.Empty;
        public string Text10 = String.Empty;

        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

        /// <summary>
        /// True when no text is filled; AutoFriendlyName is made by the shop and does not count.
        /// </summary>
        public bool IsEmpty()
        {
            // Each field is checked with IsNullOrEmpty, so a field holding only spaces counts as
            // filled. Disabled, the key fields and AutoFriendlyName are not checked. For example,
            // a row with IDLanguage set, Disabled true and AutoFriendlyName "x" but every other
            // text empty returns true. A new text field counts only if it is added to this chain.
            return String.IsNullOrEmpty(Name)
                && String.IsNullOrEmpty(EnhancedName)
                && String.IsNullOrEmpty(FriendlyName)
                && String.IsNullOrEmpty(OldUrl)
                && String.IsNullOrEmpty(Title)
                && String.IsNullOrEmpty(PageDescription)
                && String.IsNullOrEmpty(Keywords)
                && String.IsNullOrEmpty(Description)
                && String.IsNullOrEmpty(EnhancedDescription)
                && String.IsNullOrEmpty(Text1)
                && String.IsNullOrEmpty(Text2)
                && String.IsNullOrEmpty(Text3)
                && String.IsNullOrEmpty(Text4)
                && String.IsNullOrEmpty(Text5)
                && String.IsNullOrEmpty(Text6)
                && String.IsNullOrEmpty(Text7)
                && String.IsNullOrEmpty(Text8)
                && String.IsNullOrEmpty(Text9)
                && String.IsNullOrEmpty(Text10);
        }
    }
}
