/*
 * Covers ExternalResourceUsage, which records where a resource is used: in a template file by
 * path, by a shop object such as a CommService, or at a configuration path of such an object.
 * Usages are added through ExternalResourceUsageCollection, which reuses a matching entry and puts
 * new resources and their parent chains into the shared resource collection. Saved usages are
 * reloaded by their identifying values and searched with the collection's find methods. The
 * helpers save a CommService and a SCRIPT resource of URL type FULL so that usages refer to stored
 * rows.
 */
using System;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.Communication;
using Quaretix.InShop.Misc.Exceptions;
using Xunit;
using R = Quaretix.InShop.BusinessLayer.ExternalResource;

namespace BusinessLayer.Tests
{
    public class ExternalResourceUsageTests : IClassFixture<StandInFixture>
    {
        /// <summary>
        /// Every lookup in these tests passes these resource and URL types.
        /// </summary>
        private const R.EnumResourceType Script = R.EnumResourceType.SCRIPT;
        private const R.EnumUrlType Full = R.EnumUrlType.FULL;
        private readonly BusinessCore _Core;

        public ExternalResourceUsageTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
        }

        private CommService NewService(string code)
        {
            CommService service = new CommService(_Core) { Code = code };
            service.Save();
            return service;
        }

        private R SavedResource(string url)
        {
            R res = R.CreateNew(_Core, url, Script, Full);
            res.Save();
            return res;
        }

        [Fact]
        public async Task TemplateUsagesAreRecordedOnceWithANewResourceAndItsParents()
        {
            ExternalResourceCollection all = new ExternalResourceCollection(_Core, "AllExternalResources");
            ExternalResourceUsageCollection usages = new ExternalResourceUsageCollection(_Core, "Usages") { ManuallyFilled = true };
            // A usage is keyed by template path, URL, types and usage type; the identical second
            // call returns the same usage instead of adding one.
            ExternalResourceUsage usage = usages.AddTemplateUsage("tpl/a.html", "https://t.com/s/a.js", Script, Full, R.EnumUsageType.STANDARDTEMPLATE, all);
            Assert.Same(usage, usages.AddTemplateUsage("tpl/a.html", "https://t.com/s/a.js", Script, Full, R.EnumUsageType.STANDARDTEMPLATE, all));
            // The new resource lands in all, with a PATH parent one folder up from the script.
            Assert.Same(usage.ExternalResource, all.FindItem("https://t.com/s/a.js", Script, Full));
            Assert.Equal("https://t.com/s/", usage.ExternalResource.ParentResourceUrl);
            Assert.Same(usage, await usages.AddTemplateUsageAsync("tpl/a.html", "https://t.com/s/a.js", Script, Full, R.EnumUsageType.STANDARDTEMPLATE, all));
            // Saving the usage also saves the new resource and its parent chain, as the reload
            // shows.
            await usage.SaveAsync();

            R saved = new R(_Core, "https://t.com/s/a.js", Script, Full, false);
            Assert.Equal("tpl/a.html", saved.Usages[0].Path);
            Assert.Equal("https://*.t.com", saved.ParentResource.ParentResource.ParentResource.Url);
        }

        [Fact]
        public void UsagesAndResourcesSharingANewResourceGetItsKey()
        {
            ExternalResourceCollection all = new ExternalResourceCollection(_Core, "AllExternalResources");
            ExternalResourceUsageCollection usages = new ExternalResourceUsageCollection(_Core, "Usages") { ManuallyFilled = true };
            // Three usages share new objects: the second uses the first's resource from another
            // template, and the third uses a different script under the same path parent.
            ExternalResourceUsage first = usages.AddTemplateUsage("tpl/a.html", "https://w.com/s/a.js", Script, Full, R.EnumUsageType.STANDARDTEMPLATE, all);
            ExternalResourceUsage sameResource = usages.AddTemplateUsage("tpl/b.html", "https://w.com/s/a.js", Script, Full, R.EnumUsageType.STANDARDTEMPLATE, all);
            ExternalResourceUsage sameParent = usages.AddTemplateUsage("tpl/a.html", "https://w.com/s/b.js", Script, Full, R.EnumUsageType.STANDARDTEMPLATE, all);
            // The first save stores the shared resource and path; the later saves reuse their
            // keys, so the reloads show two usages on one resource and one shared parent.
            first.Save();
            sameResource.Save();
            sameParent.Save();

            Assert.Equal(2, new R(_Core, "https://w.com/s/a.js", Script, Full, false).Usages.Count);
            Assert.Equal("https://w.com/s/", new R(_Core, "https://w.com/s/b.js", Script, Full, false).ParentResource.Url);
        }

        [Fact]
        public void ASavedTemplateUsageIsFoundAgain()
        {
            R res = SavedResource("https://x.com/a.js");
            // With true a new usage is inserted; with false the usage matching resource, type,
            // object and path is loaded.
            ExternalResourceUsage usage = new ExternalResourceUsage(_Core, res, R.EnumUsageType.CUSTOMTEMPLATE, null, "tpl/x.html", true);
            usage.Save();

            ExternalResourceUsage loaded = new ExternalResourceUsage(_Core, res, R.EnumUsageType.CUSTOMTEMPLATE, null, "tpl/x.html", false);
            Assert.Equal(usage.IDUsage, loaded.IDUsage);
            // The saved row carries an insert time.
            Assert.Equal(1, ShopRows.Count(_Core, "SELECT COUNT(*) FROM ExternalResourceUsage WHERE intIDUsage = @p0 AND datInsertedOn IS NOT NULL", usage.IDUsage));
            // Saving after a type change updates the same row, so it is found under the new type
            // with the same ID.
            loaded.UsageType = R.EnumUsageType.STANDARDTEMPLATE;
            loaded.Save();
            Assert.Equal(usage.IDUsage, new ExternalResourceUsage(_Core, res, R.EnumUsageType.STANDARDTEMPLATE, null, "tpl/x.html", false).IDUsage);
        }

        [Fact]
        public async Task UsagesOfAShopObjectAreRecordedAndFound()
        {
            CommService service = NewService("USAGES");
            R res = SavedResource("https://u.com/a.js");
            // A usage by a shop object passes the object and no path; the template usage below
            // passes a path and no object.
            ExternalResourceUsage byObject = new ExternalResourceUsage(_Core, res, R.EnumUsageType.CUSTOMPAGE, service, null, true);
            byObject.Save();
            ExternalResourceUsage template = ExternalResourceUsage.CreateNew(_Core, res, R.EnumUsageType.CUSTOMTEMPLATE, null, "tpl/c.html");
            template.Save();

            ExternalResourceUsage again = new ExternalResourceUsage(_Core, res, R.EnumUsageType.CUSTOMPAGE, service, null, false);
            Assert.Equal(byObject.IDUsage, again.IDUsage);
            // The object's type is stored as its numeric ISObjectTypeEnum value.
            Assert.Equal((int)ISObjectTypeEnum.COMMSERVICE, again.IDISObjectType);

            ExternalResourceUsageCollection usages = new R(_Core, res.IDExternalResource).Usages;
            Assert.Equal(byObject.IDUsage, usages.FindItem(service, "https://u.com/a.js", Script, R.EnumUsageType.CUSTOMPAGE, Full).IDUsage);
            // FindItem with an object compares the URL exactly, so a host in another case finds
            // nothing; FindFirstUrlForISObjectTypeAsync below matches ignoring case.
            Assert.Null(usages.FindItem(service, "https://U.com/a.js", Script, R.EnumUsageType.CUSTOMPAGE, Full));
            Assert.Equal(byObject.IDUsage, (await usages.FindItemAsync(service, "https://u.com/a.js", Script, R.EnumUsageType.CUSTOMPAGE, Full)).IDUsage);
            Assert.Equal(byObject.IDUsage, (await usages.FindFirstUrlForISObjectTypeAsync(ISObjectTypeEnum.COMMSERVICE, "https://U.com/A.js", Script, R.EnumUsageType.CUSTOMPAGE, Full)).IDUsage);
            Assert.Equal(template.IDUsage, usages.FindTemplateUsage("tpl/c.html", "https://u.com/a.js", Script, R.EnumUsageType.CUSTOMTEMPLATE, Full).IDUsage);
            Assert.Equal(template.IDUsage, (await usages.FindTemplateUsageAsync("tpl/c.html", "https://u.com/a.js", Script, R.EnumUsageType.CUSTOMTEMPLATE, Full)).IDUsage);

            // Neither an object nor a non-empty path gives ENullObject; loading against an unsaved
            // resource gives EObjectNotInserted.
            Assert.Throws<ENullObject>(() => new ExternalResourceUsage(_Core, res, R.EnumUsageType.CUSTOMPAGE, null, "", true));
            Assert.Throws<EObjectNotInserted>(() => new ExternalResourceUsage(_Core, R.CreateNew(_Core, "https://u.com/b.js", Script, Full), R.EnumUsageType.CUSTOMPAGE, service, null, false));
        }

        [Fact]
        public async Task ConfigPathUsagesOfAShopObjectKeepTheirPath()
        {
            CommService service = NewService("CONFIG");
            R res = SavedResource("https://v.com/logo.png");
            // Two CONFIG usages of one resource by one service differ only in their dotted path.
            new ExternalResourceUsage(_Core, res, R.EnumUsageType.CONFIG, service, "Header.Logo", true).Save();
            new ExternalResourceUsage(_Core, res, R.EnumUsageType.CONFIG, service, "Footer.Logo", true).Save();

            ExternalResourceUsageCollection usages = new R(_Core, res.IDExternalResource).Usages;
            // The path is passed as two parts, and Header with Logo finds the row stored as
            // Header.Logo; Footer with Logo finds only the other one.
            ExternalResourceUsage found = await usages.FindItemAsync(ISObjectTypeEnum.COMMSERVICE, service.UniqueID, "Header", "Logo", "https://v.com/logo.png", Script, R.EnumUsageType.CONFIG, Full);
            Assert.Equal("Header.Logo", found.Path);
            Assert.Equal(1, (await usages.FindItemsAsync(ISObjectTypeEnum.COMMSERVICE, service.UniqueID, "Footer", "Logo")).Count);
        }
    }
}
