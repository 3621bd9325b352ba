/*
 * Covers product cloning, storeroom entries, catalogue-number tracking on the product base,
 * discounts saved with the product, and lookups over discount links. Lookup rows come from the
 * ShopRows helpers and New<T>. Products are built through the business API, saved, and reloaded by
 * id, so the checks see stored state and not the objects in memory. The cloning tests point the
 * core's FilesPath at a new temp folder and lay out pictures, files and icons there. They then
 * check both the copied rows and the copied files on disk, and delete the folder at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;

namespace BusinessLayer.Tests
{
    /// <summary>
    /// xUnit does not run classes in the same named collection in parallel with each other.
    /// </summary>
    [Collection("Restrictions")]
    public class ProductTests : IClassFixture<StandInFixture>
    {
        private readonly BusinessCore _Core;

        public ProductTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
        }

        /// <summary>
        /// Inserts a row holding only strName into the given table, then builds T by reflection
        /// through its (BusinessCore, int) constructor. A T without that constructor fails at run
        /// time.
        /// </summary>
        private T New<T>(string table, string name) where T : BaseBusinessObject
        {
            int id = ShopRows.Insert(_Core, "INSERT INTO " + table + " (strName) VALUES (@p0)", name);
            return (T)Activator.CreateInstance(typeof(T), _Core, id);
        }

        /// <summary>
        /// Stores a product that has only a catalogue number, for tests that need an existing
        /// product id.
        /// </summary>
        private Product SavedProduct(string catalogueNumber)
        {
            Product p = new Product(_Core);
            p.ProductBase.CatalogueNumber = catalogueNumber;
            p.Save();
            return p;
        }

        [Fact]
        public void CloneItemToCopiesEverySectionAndDropsTheTargetsLeftovers()
        {
            // A new GUID in the folder name keeps each run's copied files apart from those of
            // other runs.
            string files = Path.Combine(Path.GetTempPath(), "clone-" + Guid.NewGuid());
            _Core.FilesPath = files;
            Language cs = ShopRows.Language(_Core, "cs"), en = ShopRows.Language(_Core, "en"), de = ShopRows.Language(_Core, "de");
            Currency czk = new Currency(_Core, ShopRows.Insert(_Core, "INSERT INTO Currency (strCode) VALUES ('CZK')"));
            Currency eur = new Currency(_Core, ShopRows.Insert(_Core, "INSERT INTO Currency (strCode) VALUES ('EUR')"));
            PriceList pl1 = new PriceList(_Core, ShopRows.Insert(_Core, "INSERT INTO PriceList (strExternalID) VALUES ('PL1')"));
            PriceList pl2 = new PriceList(_Core, ShopRows.Insert(_Core, "INSERT INTO PriceList (strExternalID) VALUES ('PL2')"));
            Property p7 = New<Property>("Property", "colour"), p8 = New<Property>("Property", "size"), p9 = New<Property>("Property", "weight");
            Storeroom s1 = New<Storeroom>("Storeroom", "S1"), s2 = New<Storeroom>("Storeroom", "S2");
            Level level = new Level(_Core, ShopRows.Insert(_Core, "INSERT INTO Level (strCode) VALUES ('chairs')"));
            Product other = SavedProduct("OTHER"), grouped = SavedProduct("GROUPED");

            // The source fills nearly every section that a clone can copy: texts, prices, amount
            // prices, parameters, selectable properties, levels, storerooms, coupled products,
            // components, external categories, discounts, extra pay, a picture and a file.
            Product src = new Product(_Core);
            src.ProductBase.CatalogueNumber = "ABC-1";
            ((ProductBaseLangAttrs)src.AddNewProductAttrs(cs)).Name = "Židle";
            ((ProductBaseLangAttrs)src.AddNewProductAttrs(en)).Name = "Chair";
            src.AddNewPrice(czk, pl1).Value = 100;
            src.AddNewAmountPrice(czk, pl1, 10).Value = 90;
            src.AddNewProductParameter(p7).Value = "blue";
            src.AddNewSelectableProperty(p8).Value = "S;M";
            src.AddNewLevel(level).Position = 3;
            src.AddNewStoreroom(s1).Amount = 5;
            src.AddNewCoupledProduct(other, CoupledProduct.EnumCoupledSignficance.ALTERNATE);
            src.AddComponentGroup(New<ComponentGroup>("ComponentGroup", "legs")).AddNewComponent(other).ComponentOfProduct.Amount = 4;
            src.AddExternalCategoryService(New<ExternalService>("ExternalService", "comparator")).CategoryName = "Chairs";
            src.AddMarginToBuyingPrice().Value = 15;
            src.AddActionDiscount().Value = 10;
            src.SettlingExtraPay = 3;
            src.IDPicture = "pic1";
            src.Save();
            // The file reference belongs to the saved product's ISObject. Its file is kept on disk
            // under files, then the first character of the Guid, then the Guid, as laid out below.
            URLReference file = new URLReference(_Core) { Guid = "a1b2", FileList = "manual.pdf", Usage = 1, ISObject = src.ISObject };
            file.Save();
            Directory.CreateDirectory(Path.Combine(files, "pictures"));
            File.WriteAllText(Path.Combine(files, "pictures", "pic1"), "picture");
            Directory.CreateDirectory(Path.Combine(files, "files", "a", "a1b2"));
            File.WriteAllText(Path.Combine(files, "files", "a", "a1b2", "manual.pdf"), "manual");

            // The target carries leftovers that the clone must replace or keep: German texts, a
            // EUR price in the second price list, parameters p7 and p9, and storeroom s2.
            Product tgt = new Product(_Core);
            tgt.ProductBase.CatalogueNumber = "XYZ-9";
            ((ProductBaseLangAttrs)tgt.AddNewProductAttrs(de)).Name = "Stuhl";
            tgt.AddNewPrice(eur, pl2).Value = 4;
            tgt.AddNewProductParameter(p7).Value = "red";
            tgt.AddNewProductParameter(p9).Value = "2 kg";
            tgt.AddNewStoreroom(s2);
            tgt.Save();

            // Both products are reloaded so the clone works from stored state.
            Product source = new Product(_Core, src.IDProduct), target = new Product(_Core, tgt.IDProduct);
            // Parameter p7 is ignored. The target therefore keeps its own "red" colour, while p9,
            // which the source lacks, is dropped.
            source.CloneItemTo(target, new CloneProductOptions(true) { IgnoredParameters = new[] { p7.IDProperty } }, null);
            target.Save();

            Product t = new Product(_Core, tgt.IDProduct);
            Assert.Equal("ABC-1", t.CatalogueNumber);
            // Only the source's languages remain, in this order; the target's German texts are
            // gone.
            Assert.Equal(new[] { "Židle", "Chair" }, t.ProductBase.ProductBaseLangAttrs.GetItems().Cast<ProductBaseLangAttrs>().Select(a => a.Name));
            Assert.Equal(100, t.Prices.GetItems().Cast<Price>().Single(p => p.IDCurrency == czk.IDCurrency).Value);
            // The target's EUR price was removed, leaving only the copied CZK price.
            Assert.Single(t.Prices.GetItems());
            Assert.Equal(10, t.AmountEndPrices[0].MinAmount);
            Assert.Equal(new[] { "red" }, t.ProductParameters.GetItems().Cast<ProductPropertyRefinement>().Select(p => p.Value));
            Assert.Equal(p8.IDProperty, t.SelectableProps[0].IDProperty);
            Assert.Equal(3, t.Inlevels[0].Position);
            // The target's storeroom s2 was replaced by the source's s1.
            Assert.Equal(new[] { s1.IDStoreroom }, t.ProductInStorerooms.GetItems().Cast<ProductInStoreroom>().Select(s => s.IDStoreroom));
            Assert.Equal(other.IDProduct, t.AlternateProducts[0].IDBandedProduct);
            Assert.Equal(4, t.ComponentGroupForProducts[0].Components[0].Amount);
            Assert.Equal("Chairs", t.ExternalCategories[0].CategoryName);
            Assert.Equal(15, t.MarginToBuyingPrice.Value);
            Assert.Equal(10, t.ActionDiscount.Value);
            Assert.Equal(3, t.SettlingExtraPay);
            // The picture gets a new id, and its file is copied under pictures with that id, so
            // the two products do not share one picture file.
            Assert.NotEqual("pic1", t.IDPicture);
            Assert.True(File.Exists(Path.Combine(files, "pictures", t.IDPicture)));
            URLReference copied = t.ProductFiles[0];
            Assert.NotEqual("a1b2", copied.Guid);
            // The copied file reference gets a new Guid, and its file is copied to the folder
            // built from the first character of that Guid.
            Assert.True(File.Exists(Path.Combine(files, "files", copied.Guid.Substring(0, 1), copied.Guid, "manual.pdf")));
            // This cleanup runs only when every assertion before it passes.
            Directory.Delete(files, true);
        }

        [Fact]
        public async Task CloneItemToANewProductStoresItsFilesAndCopiesThemOnDisk()
        {
            string files = Path.Combine(Path.GetTempPath(), "clone-" + Guid.NewGuid());
            _Core.FilesPath = files;
            Language cs = ShopRows.Language(_Core, "cs");
            Product src = SavedProduct("FILES");
            // The description file depends on language and has an icon. Its file list sits in a
            // URLReferenceLangAttrs row for cs, so its file lives under langattrs/cs.
            URLReference desc = new URLReference(_Core) { Guid = "d1", Usage = 3, IconGuid = "icon-d", LangInDependent = false, ISObject = src.ISObject };
            desc.Save();
            ShopRows.Insert(_Core, "INSERT INTO URLReferenceLangAttrs (intIDURLReference, intIDLanguage, strFileList) VALUES (@p0, @p1, 'desc.html')", desc.IDURLReference, cs.IDLanguage);
            new URLReference(_Core) { Guid = "f1", FileList = "manual.pdf", Usage = 1, ISObject = src.ISObject }.Save();
            Directory.CreateDirectory(Path.Combine(files, "files", "d", "d1", "langattrs", "cs"));
            File.WriteAllText(Path.Combine(files, "files", "d", "d1", "langattrs", "cs", "desc.html"), "desc");
            Directory.CreateDirectory(Path.Combine(files, "files", "f", "f1"));
            File.WriteAllText(Path.Combine(files, "files", "f", "f1", "manual.pdf"), "manual");
            Directory.CreateDirectory(Path.Combine(files, "icons", "77"));
            File.WriteAllText(Path.Combine(files, "icons", "77", "icon-d"), "icon");

            Product target = new Product(_Core);
            // With texts and other files chosen, the new product gets one product file and a
            // description file under a new Guid, with its language file copied too.
            src.CloneItemTo(target, new CloneProductOptions(false) { WithLangAttrs = true, WithOtherFiles = true }, null);
            target.Save();
            Product t = new Product(_Core, target.IDProduct);
            Assert.Equal(1, t.ProductFiles.Count);
            string g = t.DescriptionFiles[0].Guid;
            Assert.True(File.Exists(Path.Combine(files, "files", g.Substring(0, 1), g, "langattrs", "cs", "desc.html")));

            // With SameGuidForOtherFiles the clone keeps the source Guid. The check shows that the
            // source file's content is still intact afterwards.
            src.CloneItemTo(new Product(_Core), new CloneProductOptions(false) { WithOtherFiles = true, SameGuidForOtherFiles = true }, null);
            Assert.Equal("manual", File.ReadAllText(Path.Combine(files, "files", "f", "f1", "manual.pdf")));

            // Texts only (a source that has not cloned other files): the icon of a cloned description file is copied too.
            Product textsOnly = new Product(_Core), textsOnlyAsync = new Product(_Core);
            // Fresh source instances are loaded for each clone. Both the sync and async paths must
            // leave exactly one icon file matching the clone's IconGuid somewhere under icons.
            new Product(_Core, src.IDProduct).CloneItemTo(textsOnly, new CloneProductOptions(false) { WithLangAttrs = true }, null);
            await new Product(_Core, src.IDProduct).CloneItemToAsync(textsOnlyAsync, new CloneProductOptions(false) { WithLangAttrs = true }, null);
            foreach (Product clone in new[] { textsOnly, textsOnlyAsync })
                Assert.Single(Directory.GetFiles(Path.Combine(files, "icons"), clone.DescriptionFiles[0].IconGuid, SearchOption.AllDirectories));
            Directory.Delete(files, true);
        }

        [Fact]
        public async Task CloneItemToAsyncCopiesOnlyTheChosenSections()
        {
            Currency czk = new Currency(_Core, ShopRows.Insert(_Core, "INSERT INTO Currency (strCode) VALUES ('CZK')"));
            PriceList pl = new PriceList(_Core, ShopRows.Insert(_Core, "INSERT INTO PriceList (strExternalID) VALUES ('PLA')"));
            Product src = new Product(_Core) { Type = 4 };
            src.ProductBase.CatalogueNumber = "SRC";
            src.AddNewPrice(czk, pl).Value = 7;
            src.AddNewStoreroom(New<Storeroom>("Storeroom", "SA"));
            src.Save();
            new URLReference(_Core) { Guid = "p1", Usage = 2, ISObject = src.ISObject }.Save();
            Product tgt = new Product(_Core);
            tgt.ProductBase.CatalogueNumber = "TGT";
            tgt.Save();

            Product target = new Product(_Core, tgt.IDProduct);
            // Only prices and other files are chosen. The catalogue number stays TGT, no storeroom
            // is copied, and ProtectedFiles stays empty.
            await new Product(_Core, src.IDProduct).CloneItemToAsync(target, new CloneProductOptions(false) { WithPrices = true, WithOtherFiles = true }, null);
            await target.SaveAsync();

            Product t = new Product(_Core, tgt.IDProduct);
            Assert.Equal("TGT", t.CatalogueNumber);
            Assert.Equal(7, t.Prices[0].Value);
            Assert.Equal(0, t.ProductInStorerooms.Count);
            Assert.Equal(0, t.ProtectedFiles.Count);
        }

        [Fact]
        public void CloneRemovesTheTargetsAutoGroupedLinksTheSourceLacks()
        {
            Product src = SavedProduct("S"), tgt = new Product(_Core), linked = SavedProduct("L");
            // The target has an auto-grouped link that the source lacks. Cloning with coupled and
            // auto-grouped products chosen must remove it, leaving GroupedProducts empty after the
            // save.
            tgt.AddNewCoupledProduct(linked, CoupledProduct.EnumCoupledSignficance.AUTOGROUPED);
            tgt.Save();

            Product target = new Product(_Core, tgt.IDProduct);
            new Product(_Core, src.IDProduct).CloneItemTo(target, new CloneProductOptions(false) { WithCoupledProducts = true, WithAutoGroupedProducts = true }, null);
            target.Save();

            Assert.Equal(0, new Product(_Core, tgt.IDProduct).GroupedProducts.Count);
        }

        [Fact]
        public async Task AddNewStoreroomReturnsTheEntryOfTheStoreroomOrAddsOne()
        {
            Storeroom s1 = New<Storeroom>("Storeroom", "S1"), s2 = New<Storeroom>("Storeroom", "S2");
            Product p = new Product(_Core);
            p.AddNewStoreroom(s1).Amount = 2;
            p.Save();

            Product loaded = new Product(_Core, p.IDProduct);
            // For a storeroom already loaded, the existing entry is returned with its stored
            // amount of 2. The same instance comes back from both the sync and async calls.
            ProductInStoreroom first = loaded.AddNewStoreroom(s1);
            Assert.Equal(2, first.Amount);
            Assert.Same(first, await loaded.AddNewStoreroomAsync(s1));
            // A storeroom not yet present gives a new INSERTED entry. Asking again returns that
            // same entry, so the count is 2 and not 3.
            ProductInStoreroom second = await loaded.AddNewStoreroomAsync(s2);
            Assert.Equal(EnumSaveState.INSERTED, second.SaveState);
            Assert.Same(second, loaded.AddNewStoreroom(s2));
            Assert.Equal(2, loaded.ProductInStorerooms.Count);
        }

        [Fact]
        public void ProductBaseTracksCatalogueNumberChangesUntilSaveOrRefresh()
        {
            Product p = SavedProduct("A");
            ProductBase pb = new ProductBase(_Core, p.IDProductBase);
            pb.CatalogueNumber = "B";
            pb.CatalogueNumber = "C";
            // OrigCatalogueNumber keeps the loaded value and PrevCatalogueNumber the value before
            // the last set. Going A, then B, then C gives A and B.
            Assert.True(pb.CatalogueNumberChanged);
            Assert.Equal("A", pb.OrigCatalogueNumber);
            Assert.Equal("B", pb.PrevCatalogueNumber);
            pb.TypeEnum = EnumProductType.MAINGROUPINGPRODUCT;
            pb.KindEnum = EnumProductKind.SERVICE;
            pb.Date1 = new DateTime(2024, 3, 1);
            pb.Number2 = 2.5;
            // Saving clears the changed flag. Type, kind, Date1 and Number2 are saved here so the
            // refresh below can read them back.
            pb.Save();
            Assert.False(pb.CatalogueNumberChanged);

            pb.CatalogueNumber = "D";
            // Refresh drops the unsaved D, clears PrevCatalogueNumber to null and reloads C. C is
            // then the new original value, as the check after setting E shows.
            pb.Refresh();
            Assert.False(pb.CatalogueNumberChanged);
            Assert.Null(pb.PrevCatalogueNumber);
            Assert.Equal("C", pb.CatalogueNumber);
            Assert.Equal(EnumProductType.MAINGROUPINGPRODUCT, pb.TypeEnum);
            Assert.Equal(EnumProductKind.SERVICE, pb.KindEnum);
            Assert.Equal(new DateTime(2024, 3, 1), pb.Date1);
            Assert.Equal(2.5, pb.Number2);
            pb.CatalogueNumber = "E";
            Assert.Equal("C", pb.OrigCatalogueNumber);
            // TypeEnum is a plain cast of Type, so a raw 9 comes through as (EnumProductType)9.
            Assert.Equal((EnumProductType)9, new ProductBase(_Core, p.IDProductBase) { Type = 9 }.TypeEnum);
        }

        [Fact]
        public void ANewProductHasNoTextsInTheDefaultLanguage()
        {
            Language cs = ShopRows.Language(_Core, "cs");
            Profile profile = new Profile(_Core) { Name = "shop" };
            profile.AddLanguage(cs);
            profile.ProfileLanguages[0].IsDefault = true;
            profile.Save();

            // Even with a default profile language, a new product has no texts, so
            // DefaultProductLangAttrs is null.
            Assert.Null(new Product(_Core).ProductBase.DefaultProductLangAttrs);
        }

        [Fact]
        public async Task AChangedOrNewDiscountIsSavedWithTheProductAlsoAsync()
        {
            Product p = new Product(_Core);
            p.AddMarginToBuyingPrice().Value = 5;
            p.Save();
            Product loaded = new Product(_Core, p.IDProduct);
            loaded.MarginToBuyingPrice.Value = 6;
            loaded.Save();
            // A changed margin is saved by a plain Save.
            Assert.Equal(6, new Product(_Core, p.IDProduct).MarginToBuyingPrice.Value);

            loaded.AddActionDiscount().Value = 10;
            // A discount newly added after loading is saved by SaveAsync as well.
            await loaded.SaveAsync();
            Assert.Equal(10, new Product(_Core, p.IDProduct).ActionDiscount.Value);
        }

        [Fact]
        public void DiscountLinksAreSavedFoundAndDeletedWithTheirActionDiscount()
        {
            Product p = SavedProduct("D");
            Discount personal = new Discount(_Core, EnumDiscountType.PERSONAL) { Value = 5 };
            Discount action = new Discount(_Core, EnumDiscountType.ACTION) { Value = 20, Role = (short)EnumRole.CUSTOMER };
            ProductInDiscount personalLink = new ProductInDiscount(_Core, p, personal, true);
            personalLink.Save();
            new ProductInDiscount(_Core, p, action, true).Save();

            ProductInDiscountCollection links = new Product(_Core, p.IDProduct).ProductDiscounts;
            // Links keep insertion order, personal at 0 and action at 1. A type that has no link
            // gives -1.
            Assert.Equal(1, links.FindProductDiscountIndex(EnumDiscountType.ACTION));
            Assert.Equal(-1, links.FindProductDiscountIndex(EnumDiscountType.VOLUME));
            Assert.Equal(20, links.FindActionDiscount().Value);
            Assert.Equal(personal.IDDiscount, links.FindDiscount(EnumDiscountType.PERSONAL).IDDiscount);
            // Looking up by a Discount object returns its index, which is 0 for the first link's
            // discount.
            Assert.Equal(0, links.FindDiscount(links[0].Discount));
            Assert.Equal(action.IDDiscount, links.FindActionProductDiscount().IDDiscount);

            ProductInDiscount actionLink = links.FindProductDiscount(EnumDiscountType.ACTION);
            actionLink.SignedAsDeleted(false);
            actionLink.Save();
            links[0].SignedAsDeleted(false);
            links[0].Save();
            // Deleting both links removes every link row of the product. Only one of the two
            // discount rows remains, since deleting the action link also deletes its action
            // discount.
            Assert.Equal(1, ShopRows.Count(_Core, "SELECT COUNT(*) FROM Discount WHERE intIDDiscount IN (@p0, @p1)", personal.IDDiscount, action.IDDiscount));
            Assert.Equal(0, ShopRows.Count(_Core, "SELECT COUNT(*) FROM ProductInDiscount WHERE intIDProduct = @p0", p.IDProduct));
            // Passing false loads an existing link, and throws EdbItmNotExists once the link is
            // gone.
            Assert.Throws<EdbItmNotExists>(() => new ProductInDiscount(_Core, p, personal, false));
        }
    }
}
