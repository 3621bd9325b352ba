/*
 * Covers the per-language texts of a product level. LevelLangAttrs holds a level's name, friendly
 * names, banner and title in one language, and LevelLangAttrsCollection gathers these texts for a
 * level. LevelLangTextDerived stores an extra text derived from one field. The tests save texts,
 * reload them by level and language or from a hand-built data row, look them up by language code,
 * and set, read and clear derived texts. Derived texts read as null when the core marks them as
 * not installed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.LevelTexts;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;

namespace BusinessLayer.Tests
{
    public class LevelTextTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;
        private readonly BusinessCore _Core;

        public LevelTextTests(StandInFixture fixture)
        {
            _Fixture = fixture;
            _Core = fixture.NewCore();
        }

        /// <summary>
        /// Texts refuse a level that has no database key, so the helper saves the level first.
        /// </summary>
        private Level NewLevel(string code)
        {
            Level level = new Level(_Core) { Code = code };
            level.Save();
            return level;
        }

        [Fact]
        public void LevelTextsAreStartedEditedSavedAndLoaded()
        {
            Language cs = ShopRows.Language(_Core, "cs"), en = ShopRows.Language(_Core, "en");
            Level shoes = NewLevel("shoes"), other = NewLevel("other");
            LevelLangAttrs texts = new LevelLangAttrs(_Core, shoes, cs, true);
            // With true a new record is started, so its state is INSERTED until it is saved.
            Assert.Equal(EnumSaveState.INSERTED, texts.SaveState);
            texts.Name = "Boty a sandály";
            texts.Banner = "b.png";
            texts.IDBanner = "B1";
            // Clearing Banner also clears IDBanner.
            texts.Banner = "";
            Assert.Equal("", texts.IDBanner);
            texts.FriendlyName = "old";
            // Level and Language are changed before Save, yet the reload below still finds the row
            // under shoes and Czech, and none under English.
            texts.Level = other;
            texts.Language = en;
            texts.Save();

            LevelLangAttrs loaded = new LevelLangAttrs(_Core, shoes, cs, false);
            Assert.Equal("Boty a sandály", loaded.Name);
            // AutoFriendlyName comes from Name: lower case, spaces as hyphens, diacritics dropped,
            // so Boty a sandály becomes boty-a-sandaly.
            Assert.Equal("boty-a-sandaly", loaded.AutoFriendlyName);
            Assert.Equal("cs", loaded.GetLangCode());
            Assert.Equal(shoes.IDLevel, loaded.IDLevel);
            Assert.Equal("", loaded.Title);
            // FriendlyNameChanged compares with the loaded value, so setting it back to old clears
            // the flag.
            Assert.False(loaded.FriendlyNameChanged);
            loaded.FriendlyName = "boty";
            Assert.True(loaded.FriendlyNameChanged);
            loaded.FriendlyName = "old";
            Assert.False(loaded.FriendlyNameChanged);
            // A pair that doesn't exist throws EdbItmNotExists, an unsaved level
            // EObjectNotInserted, and a null level ENullObject.
            Assert.Throws<EdbItmNotExists>(() => new LevelLangAttrs(_Core, shoes, en, false));
            Assert.Throws<EObjectNotInserted>(() => new LevelLangAttrs(_Core, new Level(_Core), en, false));
            Assert.Throws<ENullObject>(() => new LevelLangAttrs(_Core, null, en, false));

            // Builds one short data row by hand: lower-case column names mapped to their index,
            // values added in the same order, and a table entry named this, which is also passed
            // to the constructor.
            ObjectData row = new ObjectData { OnlyShortData = true, Tables = new List<ObjectData.TableInfo> { new ObjectData.TableInfo { Property = "this" } } };
            string[] columns = { "intidrow", "intidlevel", "intidlanguage", "strname", "strfriendlyname", "strautofriendlyname" };
            object[] values = { 9, shoes.IDLevel, cs.IDLanguage, System.DBNull.Value, "f", "a" };
            for (int i = 0; i < columns.Length; i++)
            {
                row.ColumnMapping.Add(columns[i], i);
                row.Add(values[i]);
            }
            LevelLangAttrs fromRow = new LevelLangAttrs(_Core, row, "this");
            // A DBNull name reads back as an empty string.
            Assert.Equal("", fromRow.Name);
            Assert.Equal("f", fromRow.FriendlyName);
            Assert.Equal(9, fromRow.IDRow);
        }

        [Fact]
        public async Task DerivedLevelTextsAreSetFoundAndLoadedByTheirKeys()
        {
            Language cs = ShopRows.Language(_Core, "cs"), en = ShopRows.Language(_Core, "en");
            Level level = NewLevel("derived");
            await new LevelLangAttrs(_Core, level, cs, true) { Name = "A" }.SaveAsync();
            new LevelLangAttrs(_Core, level, en, true) { Name = "B" }.Save();
            LevelLangAttrsCollection texts = new LevelLangAttrsCollection(_Core, "LevelLangAttrs", level);
            // Language codes match ignoring case, and an unknown code gives null.
            Assert.Equal("B", texts.FindByLangCode("EN").Name);
            Assert.Equal("A", texts.FindValueByLanguage(cs.IDLanguage).Name);
            Assert.Equal("a", texts.FindValueByLanguage(cs.IDLanguage).AutoFriendlyName);
            Assert.Null(texts.FindByLangCode("de"));

            LevelLangAttrs csTexts = texts.FindValueByLanguage(cs.IDLanguage);
            // The result is true only when the stored text changes: a new value does, the same
            // value again doesn't, and null removes the text.
            Assert.True(await csTexts.SetDerivedFieldAsync(EnumLevelTextField.NAME, EnumLevelTextDerivate.CSPNONCE, "abc"));
            Assert.Equal("abc", csTexts.GetDerivedFieldText(EnumLevelTextField.NAME, EnumLevelTextDerivate.CSPNONCE));
            Assert.False(await csTexts.SetDerivedFieldAsync(EnumLevelTextField.NAME, EnumLevelTextDerivate.CSPNONCE, "abc"));
            Assert.True(await csTexts.SetDerivedFieldAsync(EnumLevelTextField.NAME, EnumLevelTextDerivate.CSPNONCE, null));
            Assert.Null(csTexts.GetDerivedFieldText(EnumLevelTextField.NAME, EnumLevelTextDerivate.CSPNONCE));

            // Built with true, a derived text is inserted for the level, the language, the core's
            // main text variant, the derivation kind and the field.
            LevelLangTextDerived derived = new LevelLangTextDerived(_Core, level, en, _Core.MainLevelTextVariant, EnumLevelTextDerivate.CSPNONCE, EnumLevelTextField.TITLE, true);
            derived.TextValue = "n1";
            derived.Save();
            Assert.Equal("n1", new LevelLangTextDerived(_Core, level, en, _Core.MainLevelTextVariant, EnumLevelTextDerivate.CSPNONCE, EnumLevelTextField.TITLE, false).TextValue);
            // Loading a combination that was never saved, here ALLFIELDS, throws
            // EObjectNotInserted.
            Assert.Throws<EObjectNotInserted>(() => new LevelLangTextDerived(_Core, level, en, _Core.MainLevelTextVariant, EnumLevelTextDerivate.CSPNONCE, EnumLevelTextField.ALLFIELDS, false));
            Assert.Equal("n1", new LevelLangAttrs(_Core, level, en, false).GetDerivedFieldText(EnumLevelTextField.TITLE, EnumLevelTextDerivate.CSPNONCE));
            LevelLangTextDerivedCollection all = new Level(_Core, level.IDLevel).AllDerivedTexts;
            // The level's collection finds the English title row saved above, while the same key
            // for Czech gives null.
            Assert.Equal(derived.IDLangTextDerived, all.FindFieldText(en.IDLanguage, 1, level.IDLevel, EnumLevelTextDerivate.CSPNONCE, EnumLevelTextField.TITLE).IDLangTextDerived);
            Assert.Null(await all.FindFieldTextAsync(cs.IDLanguage, 1, level.IDLevel, EnumLevelTextDerivate.CSPNONCE, EnumLevelTextField.TITLE));

            BusinessCore notInstalled = _Fixture.NewCore();
            // On a second core that marks derived texts as not installed, the lookup yields null
            // although the row exists.
            notInstalled.IsDerivedTextsInstalled = false;
            Assert.Null(new LevelLangAttrs(notInstalled, level, en, false).GetDerivedFieldText(EnumLevelTextField.TITLE, EnumLevelTextDerivate.CSPNONCE));
        }
    }
}
