/*
 * Each test here sets limits in the Restriction table through ShopRows.Restrict, which reloads the
 * process-wide Global.Restrictions, and then saves business objects until EDisabledByRestriction
 * is thrown with an exact message. Limits are set relative to the rows already present, because
 * tests in the same class share one database and leave rows behind. The messages count the object
 * being saved. For example, with a limit of existing + 1 and existing + 1 enabled products already
 * stored, the next product reports existing + 2.
 */
using System;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;

namespace BusinessLayer.Tests
{
    /// <summary>
    /// Each test stores its limits, reads them and takes them away again at the end.
    /// </summary>
    [Collection("Restrictions")]
    public class RestrictionTests : IClassFixture<StandInFixture>, IDisposable
    {
        /// <summary>
        /// xUnit builds the class again for each test, so each test gets its own core over the
        /// class fixture's database.
        /// </summary>
        private readonly BusinessCore _Core;

        public RestrictionTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
        }

        public void Dispose()
        {
            // The loaded restrictions are static, so they are emptied and reloaded here; otherwise
            // they would still apply to whatever runs next.
            _Core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM Restriction");
            Quaretix.InShop.Global.Restrictions.LoadData(_Core.DBEngineMod);
        }

        /// <summary>
        /// Forbidden products are left out of the count that product_count limits, as the first
        /// test shows.
        /// </summary>
        private Product NewProduct(bool forbidden)
        {
            Product p = new Product(_Core) { Forbidden = forbidden };
            p.Save();
            return p;
        }

        [Fact]
        public async Task ProductCountsAreLimitedAndASavePastTheLimitIsRefused()
        {
            // Counts products that are not deleted and not forbidden (flag 0 or NULL). The limit
            // is then set one above that count.
            int existing = ShopRows.Count(_Core, "SELECT COUNT(*) FROM Product p JOIN ISObject i ON i.intIDISObject = p.intIDISObject WHERE i.bitIsDeleted = 0 AND (p.bitForbidden = 0 OR p.bitForbidden IS NULL)");
            ShopRows.Restrict(_Core, "product_count", (existing + 1).ToString());
            NewProduct(true);
            Product enabled = NewProduct(false);
            Product refused = new Product(_Core);
            // The forbidden product is not counted and the enabled one fills the last place, so
            // this save would make existing + 2 and is refused.
            EDisabledByRestriction e = Assert.Throws<EDisabledByRestriction>(() => refused.Save());
            Assert.Equal($"Překročen max. povolený počet produktů. Nyní: {existing + 2}, povoleno: {existing + 1}", e.Message);
            // The refused save writes nothing, so the product keeps its unsaved ID of
            // Int32.MinValue.
            Assert.Equal(Int32.MinValue, refused.IDProduct);

            // Forbidding the enabled product frees its place, so the refused product now saves.
            // Re-enabling the old one would then go over again.
            enabled.Forbidden = true;
            enabled.Save();
            refused.Save();
            Product loaded = new Product(_Core, enabled.IDProduct) { Forbidden = false };
            Assert.Throws<EDisabledByRestriction>(() => loaded.Save());

            // The validator from CreateAsync also counts forbidden products. The three products
            // saved here give existing + 3, which is over the limit of existing + 1.
            MaxProductCountRestrictionValidator all = await MaxProductCountRestrictionValidator.CreateAsync(_Core);
            Assert.Equal(existing + 3, all.OriginalCount);
            Assert.False(all.IsValid());
            // Two deletions bring the count to existing + 3 − 2 = existing + 1, which equals the
            // limit and is valid.
            all.IncDeletedCount(loaded);
            all.IncDeletedCount(loaded);
            Assert.True(all.IsValid());
            // The enabled-only count is existing + 1, the formerly refused product. Deleting the
            // stored, forbidden product leaves CurrentCount unchanged, because that product was
            // never counted.
            MaxEnabledProductCountRestrictionValidator onlyEnabled = new MaxEnabledProductCountRestrictionValidator(_Core);
            Assert.Equal(existing + 1, onlyEnabled.CurrentCount);
            onlyEnabled.IncDeletedCount(new Product(_Core, enabled.IDProduct));
            Assert.Equal(existing + 1, onlyEnabled.CurrentCount);
        }

        [Fact]
        public void PriceListsAndAccountGroupsAreCountedAgainstTheirLimits()
        {
            // The price-list limit leaves room for exactly one new list, and only one account
            // group is allowed.
            int lists = ShopRows.Count(_Core, "SELECT COUNT(*) FROM PriceList");
            ShopRows.Restrict(_Core, "pricelist_count", (lists + 1).ToString());
            ShopRows.Restrict(_Core, "accountgroup_count", "1");
            // The built-in ISObject and its type-0 group are written by SQL, bypassing the Save
            // check.
            int builtIn = ShopRows.ISObject(_Core, ISObjectTypeEnum.ACCOUNTGROUP, "BUILTIN", true);
            int all = ShopRows.Insert(_Core, "INSERT INTO AccountGroup (intIDISObject, strName, intType) VALUES (@p0, 'all', 0)", builtIn);

            PriceList first = new PriceList(_Core);
            first.Save();
            Assert.Throws<EDisabledByRestriction>(() => new PriceList(_Core).Save());
            // Once this list is marked deleted and saved, it no longer counts, so the next new
            // list fits.
            first.SignedAsDeleted(false);
            first.Save();
            new PriceList(_Core).Save();

            // The first group fits the limit of one. An access group is not counted, but turning
            // it into a customer group would make two and is refused.
            new AccountGroup(_Core) { Name = "dealers" }.Save();
            AccountGroup admins = new AccountGroup(_Core) { Name = "admins", Type = AccountGroup.EnumAccountGroupType.ACCESSGROUP };
            admins.Save();
            admins.Type = AccountGroup.EnumAccountGroupType.CUSTOMERGROUP;
            Assert.Throws<EDisabledByRestriction>(() => admins.Save());
            foreach (int id in new[] { admins.IDAccountGroup, all })
            {
                AccountGroup stored = new AccountGroup(_Core, id);
                stored.SignedAsDeleted(false);
                stored.Save();
            }
            // After admins and the inserted group are deleted, the message counts 2 against the
            // limit of 1, which includes the group being saved.
            EDisabledByRestriction e = Assert.Throws<EDisabledByRestriction>(() => new AccountGroup(_Core) { Name = "vip" }.Save());
            Assert.Equal("Překročen max. povolený počet zákaznických skupin. Nyní: 2, povoleno: 1", e.Message);
        }

        [Fact]
        public void ARefusedProductOrReEnableDoesNotStayCounted()
        {
            // The starting number is read from the enabled-product validator itself.
            int existing = new MaxEnabledProductCountRestrictionValidator(_Core).OriginalCount;
            ShopRows.Restrict(_Core, "product_count", (existing + 1).ToString());
            // With usedpricelist_count at 1, a product's prices may use only one price list.
            ShopRows.Restrict(_Core, "usedpricelist_count", "1");
            Currency czk = new Currency(_Core, ShopRows.Insert(_Core, "INSERT INTO Currency (strCode) VALUES ('CZK')"));
            Product a = new Product(_Core);
            a.AddNewPrice(czk, new PriceList(_Core, ShopRows.Insert(_Core, "INSERT INTO PriceList (strExternalID) VALUES ('RPL1')")));
            Price second = a.AddNewPrice(czk, new PriceList(_Core, ShopRows.Insert(_Core, "INSERT INTO PriceList (strExternalID) VALUES ('RPL2')")));
            // Two prices on two lists break the list limit. If that refused save had counted
            // product a, the save after removing the second price would exceed product_count.
            Assert.Throws<EDisabledByRestriction>(() => a.Save());
            a.Prices.Remove(second);
            a.Save();

            Product b = NewProduct(true);
            // Re-enabling b would make existing + 2 and is refused. After a is forbidden, b fits,
            // which holds only if the refused attempt left no count behind.
            Assert.Throws<EDisabledByRestriction>(() => new Product(_Core, b.IDProduct) { Forbidden = false }.Save());
            new Product(_Core, a.IDProduct) { Forbidden = true }.Save();
            new Product(_Core, b.IDProduct) { Forbidden = false }.Save();
        }

        [Fact]
        public void APriceListBeyondTheUsedPriceListLimitIsRefused()
        {
            // Each product's prices may use at most two price lists.
            ShopRows.Restrict(_Core, "usedpricelist_count", "2");
            // The loaded restriction table is read-only, so removing a key throws.
            Assert.Throws<NotSupportedException>(() => Quaretix.InShop.Global.Restrictions.Table.Remove("usedpricelist_count"));
            Currency czk = new Currency(_Core, ShopRows.Insert(_Core, "INSERT INTO Currency (strCode) VALUES ('CZK')"));
            PriceList[] lists = new PriceList[3];
            for (int i = 0; i < 3; i++)
                lists[i] = new PriceList(_Core, ShopRows.Insert(_Core, "INSERT INTO PriceList (strExternalID) VALUES (@p0)", "UPL" + i));
            Product p = new Product(_Core);
            p.ProductBase.CatalogueNumber = "PRC";
            // A plain price and an amount price on lists[0] count as one list, so together with
            // lists[1] the product uses two lists and saves.
            p.AddNewPrice(czk, lists[0]);
            p.AddNewAmountPrice(czk, lists[0], 5);
            p.AddNewPrice(czk, lists[1]);
            p.Save();
            PricesCollectionValidator validator = new PricesCollectionValidator(_Core);
            Assert.True(validator.IsValid(p.AllPrices));
            // A collection of another kind, here accounts, is expected to be invalid.
            Assert.False(validator.IsValid(new AccountCollection(_Core, "AccountsWithEmail")));

            // An amount price on lists[2] makes three lists. The message names the product's
            // UniqueID and catalogue number, and only the three earlier prices stay stored.
            p.AddNewAmountPrice(czk, lists[2], 5);
            EDisabledByRestriction e = Assert.Throws<EDisabledByRestriction>(() => p.Save());
            Assert.StartsWith("Překročen počet povolených cenových hladin. Aktuální: 3, max povoleno: 2. Produkt UID: '" + p.UniqueID + "', katalogové číslo: 'PRC'", e.Message);
            Assert.Equal(3, ShopRows.Count(_Core, "SELECT COUNT(*) FROM Price WHERE intIDProduct = @p0", p.IDProduct));
        }

        [Fact]
        public void OnlyTheAllowedBuiltInPaymentMethodsMayBeSaved()
        {
            // Only CASH and CARD are allowed among built-in methods. The stored "card" in lower
            // case still passes, so the match ignores case, while methods that are not built-in
            // always pass.
            ShopRows.Restrict(_Core, "paymentmethod_select", "CASH;CARD");
            // Writes the ISObject and PaymentMethod rows by SQL, so no restriction check runs on
            // insert.
            PaymentMethod Stored(string uniqueID, bool builtIn)
            {
                int iso = ShopRows.ISObject(_Core, ISObjectTypeEnum.PAYMENTMETHOD, uniqueID, builtIn);
                return new PaymentMethod(_Core, ShopRows.Insert(_Core, "INSERT INTO PaymentMethod (intIDISObject, strName) VALUES (@p0, @p1)", iso, uniqueID));
            }
            PaymentMethod cod = Stored("COD", true), card = Stored("card", true), own = Stored("OWN", false);
            PaymentMethodValidator validator = new PaymentMethodValidator(_Core);
            Assert.False(validator.IsValid(cod));
            Assert.True(validator.IsValid(card));
            Assert.True(validator.IsValid(own));

            // A child of the allowed card method saves and is read back as inherited from a
            // built-in method.
            PaymentMethod child = new PaymentMethod(_Core) { Name = "card online", ParentPayment = card };
            child.Save();
            Assert.True(new PaymentMethod(_Core, child.IDPaymentMethod).InheritedFromBuiltIn);
            cod.Name = "cash on delivery";
            // Saving the disallowed COD method is refused while its usage is enabled; with usage
            // disabled, the save goes through.
            EDisabledByRestriction e = Assert.Throws<EDisabledByRestriction>(() => cod.Save());
            Assert.Equal("Použití objektu PaymentMethod je zakázáno restrikcemi. UID: 'COD', název: 'cash on delivery'", e.Message);
            cod.UsageEnabled = false;
            cod.Save();

            // With the demo restriction set, a built-in method outside the list, BANK, is
            // accepted.
            ShopRows.Restrict(_Core, "demo", "1");
            Assert.True(new PaymentMethodValidator(_Core).IsValid(Stored("BANK", true)));
        }

        [Fact]
        public void ProfileLanguagesAreLimited()
        {
            // A profile may use at most two languages.
            ShopRows.Restrict(_Core, "language_count", "2");
            Profile profile = new Profile(_Core);
            profile.AddLanguage(ShopRows.Language(_Core, "cs"));
            profile.AddLanguage(ShopRows.Language(_Core, "en"));
            ProfileLanguagesValidator validator = new ProfileLanguagesValidator(_Core);
            Assert.True(validator.IsValid(profile.ProfileLanguages));
            profile.Save();

            profile.AddLanguage(ShopRows.Language(_Core, "de"));
            Assert.False(validator.IsValid(profile.ProfileLanguages));
            // The third language is refused and nothing new is written, so the profile still has
            // two stored rows.
            EDisabledByRestriction e = Assert.Throws<EDisabledByRestriction>(() => profile.Save());
            Assert.Equal("Na prodejně je povoleno používat jen 2 jazyků.", e.Message);
            Assert.Equal(2, ShopRows.Count(_Core, "SELECT COUNT(*) FROM ProfileLanguage WHERE intIDProfile = @p0", profile.IDProfile));

            int id = profile.IDProfile;
            // Removing the third language lets the same profile save again without getting a new
            // ID.
            profile.ProfileLanguages.Remove(profile.ProfileLanguages[2]);
            profile.Save();
            Assert.Equal(id, profile.IDProfile);
        }
    }
}
