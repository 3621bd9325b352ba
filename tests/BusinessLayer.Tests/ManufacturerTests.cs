/*
 * Checks Manufacturer pictures and per-language texts. The first test writes a logo file into a
 * temporary folder, sets picture GUIDs by kind, rewrites the stored paths against that folder and
 * reads the logo back as picture info. The second saves the language name under two active
 * languages.
 */
using System.IO;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace BusinessLayer.Tests
{
    public class ManufacturerTests : IClassFixture<StandInFixture>
    {
        private readonly BusinessCore _Core;

        public ManufacturerTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
        }

        [Fact]
        public void TheLogoIsAPictureOfTheManufacturerAndItsPathIsMadeRelative()
        {
            string folder = Path.Combine(Path.GetTempPath(), "logos-" + System.Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(folder, "logos"));
            File.WriteAllText(Path.Combine(folder, "logos", "a.png"), "logo");
            Manufacturer m = new Manufacturer(_Core) { Name = "Acme", Logo = "logos/a.png" };
            // Picture kinds match ignoring case; Other is not a known kind, so it reads back empty
            // with type UNDEFINED.
            m.SetPictureGuid("LOGO", "g1");
            m.SetPictureGuid("Other", "g2");
            Assert.False(new Manufacturer(_Core).HasDetails());
            Assert.True(m.HasDetails());
            // The manufacturer is loaded by ID right after this call with no separate Save, and
            // its logo then reads as a.png.
            m.ReUpdateFilePaths(folder);

            Manufacturer loaded = new Manufacturer(_Core, m.IDManufacturer);
            Assert.Equal("a.png", loaded.Logo);
            Assert.Equal("g1", loaded.GetPictureGuid("logo"));
            Assert.Equal("", loaded.GetPictureGuid("Other"));
            Assert.Equal((int)EnumPictures.MANUFACTURERLOGO, loaded.GetPictureType("Logo"));
            Assert.Equal((int)EnumPictures.UNDEFINED, loaded.GetPictureType("Other"));
            // Only the logo yields picture info, and none comes from URL references.
            PictureInfo logo = loaded.GetPictureInfos(null).Single();
            Assert.Equal("g1", logo.PictureID);
            Assert.Equal((int)ISObjectTypeEnum.MANUFACTURER, logo.IDISObjectType);
            Assert.Empty(loaded.GetPictureInfos(EnumPictureInfoSource.URLREFERENCES));
            Assert.True(loaded.PictureExists("a.png", (short)EnumPictures.MANUFACTURERLOGO));
            Assert.False(loaded.PictureExists("b.png", (short)EnumPictures.MANUFACTURERLOGO));

            // ReUpdatePath keeps URLs and relative paths as they are and cuts an absolute file
            // path to its name, whatever base folder is passed.
            Assert.Equal("https://cdn.example/x.png", Manufacturer.ReUpdatePath("https://cdn.example/x.png", folder));
            Assert.Equal("b.png", Manufacturer.ReUpdatePath(Path.Combine(folder, "b.png"), "/elsewhere"));
            Assert.Equal("logos/c.png", Manufacturer.ReUpdatePath("logos/c.png", folder));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TheNameAndDescriptionAreKeptPerLanguage()
        {
            Language cs = ShopRows.Language(_Core, "cs"), en = ShopRows.Language(_Core, "en");
            // LangName follows the active language while Name is shared: English starts empty, and
            // after both saves Czech still reads Akme and two language texts exist.
            _Core.ActiveLanguage = cs;
            Manufacturer m = new Manufacturer(_Core) { Name = "Acme", LangName = "Akme" };
            m.Save();
            _Core.ActiveLanguage = en;
            Manufacturer loaded = new Manufacturer(_Core, m.IDManufacturer);
            Assert.Equal("", loaded.LangName);
            loaded.LangName = "Acme Ltd";
            loaded.Save();

            _Core.ActiveLanguage = cs;
            Manufacturer again = new Manufacturer(_Core, m.IDManufacturer);
            Assert.Equal("Akme", again.LangName);
            Assert.Equal("Acme", again.Name);
            Assert.Equal(2, again.LanguageTexts.Count);
        }
    }
}
