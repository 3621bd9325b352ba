/*
 * Checks product texts for each language. It covers choosing the active, default or a given
 * language, friendly names and old URLs, import that keeps some languages, derived texts, search
 * texts, and text change rows. Products are saved through _Core and read again through further
 * cores from the fixture. Session settings such as active language, special import, or the
 * derived-texts flag therefore apply only to the core they were set on.
 */
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.ProductTexts;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;

namespace BusinessLayer.Tests
{
    [Collection("Restrictions")]
    public class ProductTextTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;
        private readonly BusinessCore _Core;

        public ProductTextTests(StandInFixture fixture)
        {
            _Fixture = fixture;
            _Core = fixture.NewCore();
        }

        private Product NewProduct(params Language[] languages)
        {
            Product p = new Product(_Core);
            foreach (Language l in languages)
                ((ProductBaseLangAttrs)p.AddNewProductAttrs(l)).Name = "Name " + l.Code;
            p.Save();
            return p;
        }

        [Fact]
        public void TextsAreReadInTheActiveDefaultOrGivenLanguageAndSavedWithTheirRules()
        {
            Language cs = ShopRows.Language(_Core, "cs"), en = ShopRows.Language(_Core, "en"), de = ShopRows.Language(_Core, "de");
            Profile profile = new Profile(_Core);
            profile.AddLanguage(cs);
            profile.ProfileLanguages[0].IsDefault = true;
            profile.Save();
            Product p = NewProduct(cs, en);

            BusinessCore session = _Fixture.NewCore();
            ProductBase pb = new ProductBase(session, p.IDProductBase);
            // With no active language on the new session there is no selected text. After en is
            // set, en is returned. de has no texts, so it falls back to the profile's default cs.
            Assert.Null(pb.SelectedProductLangAttrs);
            session.ActiveLanguage = en;
            Assert.Equal("Name en", pb.SelectedProductLangAttrs.Name);
            Assert.Equal("Name cs", pb.DefaultProductLangAttrs.Name);
            Assert.Equal("Name cs", pb.GetLangAttrs(de.IDLanguage).Name);
            Assert.Equal("Name en", pb.GetLangAttrs("en").Name);
            // The automatic friendly name is built from the name. "Name cs" gives "name-cs", and
            // "Big Chair" later gives "big-chair".
            Assert.Equal("name-cs", pb.GetLangAttrs(cs.IDLanguage).AutoFriendlyName);
            Assert.False(pb.FriendlyNamesChanged);
            ProductBaseLangAttrs csTexts = pb.GetLangAttrs(cs.IDLanguage);
            csTexts.FriendlyName = "cz";
            csTexts.FriendlyName = "";
            // Setting the friendly name away and back to its stored value leaves
            // FriendlyNameChanged false. A real change on the selected texts makes
            // FriendlyNamesChanged true.
            Assert.False(csTexts.FriendlyNameChanged);

            pb.SelectedProductLangAttrs.Name = "Big Chair";
            pb.SelectedProductLangAttrs.OldUrl = "http://shop.example/nahrad/volano/8?me=a";
            pb.SelectedProductLangAttrs.FriendlyName = "chair";
            Assert.True(pb.FriendlyNamesChanged);
            pb.Save();
            ProductBaseLangAttrs saved = new ProductBase(session, p.IDProductBase).GetLangAttrs("en");
            // Only the path and query of an old URL are kept. A relative path gets a leading
            // slash, and a bare site root becomes an empty string.
            Assert.Equal("/nahrad/volano/8?me=a", saved.OldUrl);
            Assert.Equal("big-chair", saved.AutoFriendlyName);
            saved.OldUrl = "a/b";
            Assert.Equal("/a/b", saved.OldUrl);
            saved.OldUrl = "https://shop.example/";
            Assert.Equal("", saved.OldUrl);

            // With cs marked as preserved for import, deleting every text and saving removes only
            // en. The cs row stays.
            session.SpecialProductImport = new SpecialProductImport { PreserveLanguages = new[] { "cs" } };
            ProductBase imported = new ProductBase(session, p.IDProductBase);
            foreach (ProductBaseLangAttrs item in imported.ProductBaseLangAttrs)
                item.SignedAsDeleted(true);
            imported.Save();
            ProductBase after = new ProductBase(session, p.IDProductBase);
            Assert.Equal(1, after.ProductBaseLangAttrs.Count);
            Assert.Equal(cs.IDLanguage, after.ProductBaseLangAttrs[0].IDLanguage);
        }

        [Fact]
        public async Task DerivedTextsAreSetAndReadInBothModesAndLoadedByTheirKeys()
        {
            Language cs = ShopRows.Language(_Core, "cs");
            Product p = NewProduct(cs);
            ProductBase pb = new ProductBase(_Core, p.IDProductBase);
            ProductBaseLangAttrs texts = pb.ProductBaseLangAttrs[0];
            // Returns true when the value changes, and is stored through
            // AllDerivedTexts.SaveCollection. The same value again returns false, and an empty
            // string removes the text so it reads null.
            Assert.True(await texts.SetDerivedFieldAsync(EnumProductTextField.NAME, EnumProductTextDerivate.CSPNONCE, "abc"));
            Assert.Equal("abc", texts.GetDerivedFieldText(EnumProductTextField.NAME, EnumProductTextDerivate.CSPNONCE));
            pb.AllDerivedTexts.SaveCollection();
            Assert.Equal("abc", new ProductBase(_Fixture.NewCore(), p.IDProductBase).ProductBaseLangAttrs[0].GetDerivedFieldText(EnumProductTextField.NAME, EnumProductTextDerivate.CSPNONCE));
            Assert.False(await texts.SetDerivedFieldAsync(EnumProductTextField.NAME, EnumProductTextDerivate.CSPNONCE, "abc"));
            Assert.True(await texts.SetDerivedFieldAsync(EnumProductTextField.NAME, EnumProductTextDerivate.CSPNONCE, ""));
            Assert.Null(texts.GetDerivedFieldText(EnumProductTextField.NAME, EnumProductTextDerivate.CSPNONCE));

            ProductLangTextDerived derived = new ProductLangTextDerived(_Core, texts.ProductBase, cs, _Core.MainProductTextVariant, EnumProductTextDerivate.CSPNONCE, EnumProductTextField.TITLE, true);
            // Passing true creates a new row in the INSERTED state. Passing false loads the row
            // with that key and throws EObjectNotInserted when there is none.
            Assert.Equal(EnumSaveState.INSERTED, derived.SaveState);
            derived.TextValue = "n1";
            derived.Save();
            ProductLangTextDerived loaded = new ProductLangTextDerived(_Core, texts.ProductBase, cs, _Core.MainProductTextVariant, EnumProductTextDerivate.CSPNONCE, EnumProductTextField.TITLE, false);
            Assert.Equal("n1", loaded.TextValue);
            Assert.Throws<EObjectNotInserted>(() => new ProductLangTextDerived(_Core, texts.ProductBase, cs, _Core.MainProductTextVariant, EnumProductTextDerivate.CSPNONCE, EnumProductTextField.ALLFIELDS, false));
            ProductBaseLangAttrs alone = new ProductBaseLangAttrs(_Core, texts.ProductBase, cs, false);
            // Texts built on their own still find the derived text saved directly above.
            Assert.Equal("n1", alone.GetDerivedFieldText(EnumProductTextField.TITLE, EnumProductTextDerivate.CSPNONCE));

            BusinessCore notInstalled = _Fixture.NewCore();
            // With derived texts off, stored derived texts are not read. A set still returns true,
            // and the value can be read back from memory.
            notInstalled.IsDerivedTextsInstalled = false;
            ProductBaseLangAttrs offline = new ProductBase(notInstalled, p.IDProductBase).ProductBaseLangAttrs[0];
            Assert.Null(offline.GetDerivedFieldText(EnumProductTextField.TITLE, EnumProductTextDerivate.CSPNONCE));
            Assert.True(await offline.SetDerivedFieldAsync(EnumProductTextField.TITLE, EnumProductTextDerivate.CSPNONCE, "n2"));
            Assert.Equal("n2", offline.GetDerivedFieldText(EnumProductTextField.TITLE, EnumProductTextDerivate.CSPNONCE));
        }

        [Fact]
        public async Task SearchTextsAndTextChangesAreSavedAndReadBack()
        {
            Language cs = ShopRows.Language(_Core, "cs");
            Product p = NewProduct(cs);
            ProductBase pb = new ProductBase(_Core, p.IDProductBase);
            ProductLangTextSearch search = pb.AddSearchLangText(cs, _Core.MainProductTextVariant);
            search.AutoFriendlyName = "x";
            // The automatic friendly name alone leaves a search text empty; a name makes it not
            // empty.
            Assert.True(search.GetIsEmpty());
            search.Name = "Chair";
            Assert.False(search.GetIsEmpty());
            pb.SearchLangTexts.SaveCollection();
            ProductLangTextChange change = new ProductLangTextChange(_Core, pb, cs, _Core.MainProductTextVariant, EnumProductTextChange.UPDATE, EnumProductTextField.FRIENDLYNAME, true);
            change.Save();

            ProductLangTextSearch found = await new ProductBase(_Core, p.IDProductBase).SearchLangTexts.FindByLanguageAsync(cs.IDLanguage, 1, p.IDProductBase);
            Assert.Equal("Chair", found.Name);
            ProductLangTextChange read = new ProductLangTextChange(_Core, pb, cs, _Core.MainProductTextVariant, EnumProductTextChange.UPDATE, EnumProductTextField.FRIENDLYNAME, false);
            // Loading by the same key with false finds the stored change row, and loading by IDRow
            // gives back its change type.
            Assert.Equal(change.IDRow, read.IDRow);
            Assert.Equal(EnumProductTextChange.UPDATE, new ProductLangTextChange(_Core, change.IDRow).ChangeType);
            Assert.Equal(EnumProductTextField.FRIENDLYNAME, read.IDTextField);
        }
    }
}
