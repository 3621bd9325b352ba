/*
 * Holds the stored texts of one catalogue level in one language. IDRow is the key that the
 * primary-key overrides read and write, while IDLevel and IDLanguage are plain fields naming the
 * level and the language.
 */
using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
    /// <summary>
    /// Stored texts of a catalogue level in one language.
    /// </summary>
    public class LevelLangAttributes : BaseAttributes
    {
        /// <summary>
        /// Key fields start at INT_NULL_KEY, which is Int32.MinValue, until a value is assigned.
        /// </summary>
        public int IDRow = INT_NULL_KEY;
        public int IDLevel = INT_NULL_KEY;
        public int IDLanguage = INT_NULL_KEY;
        public string Name = String.Empty;
        public string Keywords = String.Empty;
        public string Banner = String.Empty;
        public string IDBanner = String.Empty;
        public bool Disabled = false;
        public string Description = String.Empty;
        public string EnhancedDescription = String.Empty;
        public string AutoFriendlyName = String.Empty;
        public string OldUrl = String.Empty;
        public string FriendlyName = String.Empty;
        public string Title = String.Empty;
        public string PageDescription = String.Empty;
        public string Text1 = String.Empty;
        public string Text2 = String.Empty;
        public string Text3 = String.Empty;
        public string Text4 = String.Empty;
        public string Text5 = String.Empty;

        /// <summary>
        /// IsLongPrimaryKey stays false, so the inherited GetLongPrimaryKey widens IDRow, and
        /// SetPrimaryKey(long) casts down to the int setter below.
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
}
