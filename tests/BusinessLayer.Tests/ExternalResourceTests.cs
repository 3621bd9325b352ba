/*
 * Covers ExternalResource, aliased as R, together with its chain of parents running from a path up
 * to a wildcard domain. The tests register a resource and its parents in a collection, save it
 * with its usages and reload it by URL or ID. They also work out allowance inherited along the
 * chain and check the times stamped on save. The last test moves existing children under a newly
 * added parent. The Saved helper creates, links and saves one resource in a single call.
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
    public class ExternalResourceTests : IClassFixture<StandInFixture>
    {
        private readonly BusinessCore _Core;

        public ExternalResourceTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
        }

        /// <summary>
        /// CreateNew gives an unsaved resource; the parent is linked before Save so the stored row
        /// refers to it.
        /// </summary>
        private R Saved(string url, R.EnumUrlType urlType, R parent)
        {
            R res = R.CreateNew(_Core, url, R.EnumResourceType.SCRIPT, urlType);
            res.ParentResource = parent;
            res.Save();
            return res;
        }

        [Fact]
        public async Task ResourcesAreRegisteredWithTheirParentChainSavedWithUsagesAndFound()
        {
            R.EnumResourceType script = R.EnumResourceType.SCRIPT;
            ExternalResourceCollection all = new ExternalResourceCollection(_Core, "AllExternalResources");
            // The final true creates a new resource; with false the constructor loads an existing
            // one by URL and types.
            R res = new R(_Core, "https://cdn.a.com/lib/x.js", script, R.EnumUrlType.FULL, true);
            Assert.True(res.IsInserted);
            // GetParentResource builds the chain for the URL and registers it in all: a PATH
            // parent for the lib folder, the host, and the wildcard over its subdomains.
            res.ParentResource = R.GetParentResource(_Core, res.Url, all, script, R.EnumUrlType.PATH, true);
            all.Add(res);
            Assert.Equal("https://cdn.a.com/lib/", res.ParentResourceUrl);
            Assert.Equal("https://cdn.a.com", res.Domain.Url);
            Assert.Equal("https://*.a.com", res.GetParent(R.EnumUrlType.DOMAINWITHSUBDOMAINS).Url);
            // An upper-case scheme and host still match.
            Assert.Same(res.ParentResource, all.FindItem("HTTPS://CDN.A.COM/lib/", script, R.EnumUrlType.PATH));
            Assert.Same(res, await all.FindItemAsync(res.Url, script, R.EnumUrlType.FULL));

            res.Usages.Add(new ExternalResourceUsage(_Core, res, R.EnumUsageType.CUSTOMTEMPLATE, null, "tpl/a.html", true));
            // Saving the resource also stores its parents and the usage, as the reload shows.
            res.Save();

            R found = new R(_Core, "https://cdn.a.com/lib/x.js", script, R.EnumUrlType.FULL, false);
            Assert.Equal(res.IDExternalResource, found.IDExternalResource);
            Assert.Equal("tpl/a.html", found.Usages[0].Path);
            // Three steps up from the script is the wildcard domain.
            Assert.Equal("https://*.a.com", found.ParentResource.ParentResource.ParentResource.Url);
            R domain = await R.GetByPrimaryKeyAsync(_Core, res.Domain.IDExternalResource);
            Assert.Equal(res.ParentResource.IDExternalResource, domain.Children[0].IDExternalResource);
            // The host lists the path as its first child and holds one entry in its tree.
            Assert.Equal(1, domain.ResourcesTree.Count);
            Assert.Equal(res.IDExternalResource, new ExternalResourceCollection(_Core, "AllExternalResources").FindItem(res.Url, script, R.EnumUrlType.FULL).IDExternalResource);

            // Loading a URL that was never saved leaves the ID at Int32.MinValue instead of
            // throwing.
            Assert.Equal(Int32.MinValue, new R(_Core, "https://none.a.com/", script, R.EnumUrlType.FULL, false).IDExternalResource);
            // Creating with an empty URL is refused with ENullObject.
            Assert.Throws<ENullObject>(() => new R(_Core, "", script, R.EnumUrlType.FULL, true));
        }

        [Fact]
        public void AllowanceIsInheritedFromTheNearestDecidingParent()
        {
            R domain = R.CreateNew(_Core, "https://*.b.com", R.EnumResourceType.IMAGE, R.EnumUrlType.DOMAINWITHSUBDOMAINS);
            R host = R.CreateNew(_Core, "https://img.b.com", R.EnumResourceType.IMAGE, R.EnumUrlType.FULLDOMAIN);
            R image = R.CreateNew(_Core, "https://img.b.com/a.png", R.EnumResourceType.IMAGE, R.EnumUrlType.FULL);
            host.ParentResource = domain;
            image.ParentResource = host;

            // Along image, host and domain: a disabled domain disables the image; a suspicious
            // host adds suspicion while the disabled domain still disables it; once the domain is
            // enabled only the suspicion remains, EnabledParent is the domain, and no enabled
            // parent is reached without passing the suspicious host.
            domain.Allowance = R.EnumAllowance.DISABLED;
            Assert.True(image.IsDisabled);

            host.Allowance = R.EnumAllowance.SUSPICIOUS;
            Assert.True(image.IsDisabledOrSuspicious);
            Assert.True(image.IsDisabled);
            domain.Allowance = R.EnumAllowance.ENABLED;
            Assert.False(image.IsDisabled);
            Assert.True(image.IsDisabledOrSuspicious);
            Assert.Same(domain, image.EnabledParent);
            Assert.Null(image.GetEnabledParentWithoutSuspicious());

            // The resource's own setting overrides its parents.
            image.Allowance = R.EnumAllowance.DISABLED;
            Assert.True(image.IsDisabled);
        }

        [Fact]
        public void TheDatabaseStampsTheInsertAndAllowanceChangeTimes()
        {
            R res = Saved("https://d.com/a.js", R.EnumUrlType.FULL, null);
            // InsertedOn comes back filled after Save and is checked only against a five-minute
            // window.
            Assert.True(res.InsertedOn > DateTime.Now.AddMinutes(-5));
            res.LastUsedOn = DateTime.Now;
            res.Save();
            // A save that changes only LastUsedOn leaves AllowanceChangedOn unset, read back as
            // DateTime.MinValue; the save after an allowance change stamps it.
            Assert.Equal(DateTime.MinValue, new R(_Core, res.IDExternalResource).AllowanceChangedOn);
            res.Allowance = R.EnumAllowance.DISABLED;
            res.Save();
            Assert.True(new R(_Core, res.IDExternalResource).AllowanceChangedOn > DateTime.Now.AddMinutes(-5));
        }

        [Fact]
        public void ANewChildTakesOverTheResourcesUnderItsUrl()
        {
            R domain = Saved("https://c.com", R.EnumUrlType.FULLDOMAIN, null);
            R script = Saved("https://c.com/js/y.js", R.EnumUrlType.FULL, domain);
            R other = Saved("https://c.com/css/z.js", R.EnumUrlType.FULL, domain);
            // The path is saved as a sibling under the domain, so the script still points at the
            // domain until ChildAdded runs.
            R path = Saved("https://c.com/js/", R.EnumUrlType.PATH, domain);

            // ChildAdded moves the script in the js folder under the new path and leaves the one
            // in the css folder with the domain; the reloads show the change is stored.
            domain.ChildAdded(path);

            Assert.Equal(path.IDExternalResource, new R(_Core, script.IDExternalResource).IDParentResource);
            Assert.Equal(domain.IDExternalResource, new R(_Core, other.IDExternalResource).IDParentResource);
            Assert.Throws<ArgumentNullException>(() => domain.ChildAdded(null));
        }
    }
}
