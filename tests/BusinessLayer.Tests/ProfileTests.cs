/*
 * Checks that a new BusinessCore reads its active profile's languages from the stored Profile
 * rows, and that the core's language setters write only language changes back, so a later core
 * sees them. All cores come from the one fixture, so rows saved through one core are visible to
 * the others.
 */
using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace BusinessLayer.Tests
{
    /// <summary>
    /// Joining the Restrictions collection makes xUnit run this class one after the other with the
    /// other classes in it.
    /// </summary>
    [Collection("Restrictions")]
    public class ProfileTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture _Fixture;

        public ProfileTests(StandInFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void LanguagesOfTheActiveProfileAreEnabledAndOneIsDefault()
        {
            BusinessCore core = _Fixture.NewCore();
            Language cs = ShopRows.Language(core, "cs"), en = ShopRows.Language(core, "en"), de = ShopRows.Language(core, "de");
            Profile stored = new Profile(core) { Name = "eshop" };
            stored.AddLanguage(cs);
            stored.AddLanguage(en);
            // The first added language, cs, becomes the default, and en is only enabled.
            stored.ProfileLanguages[0].IsDefault = true;
            stored.Save();

            BusinessCore session = _Fixture.NewCore();
            Assert.True(session.IsLanguageEnabledInActiveProfile(en));
            Assert.False(session.IsLanguageEnabledInActiveProfile(de));
            Assert.Equal(cs.IDLanguage, session.GetDefaultLanguageID());
            ((Profile)session.ActiveProfile).Name = "not saved";
            // Setting cs enabled and default again must not write the in-memory rename of the
            // active profile; the reload below still finds "eshop".
            session.SetIsLanguageEnabledInActiveProfile(cs, true);
            session.SetIsLanguageDefaultInActiveProfile(cs, true);
            Assert.Equal("eshop", new Profile(core, stored.IDProfile).Name);

            session.SetIsLanguageEnabledInActiveProfile(de, true);
            session.SetIsLanguageEnabledInActiveProfile(en, false);
            // Making de the default takes it from cs, so exactly one default row is left, as the
            // table-wide count at the end checks.
            session.SetIsLanguageDefaultInActiveProfile(de, true);
            Assert.False(session.IsLanguageEnabledInActiveProfile(en));
            Assert.False(session.IsLanguageDefaultInActiveProfile(cs));

            BusinessCore later = _Fixture.NewCore();
            // Because en was disabled, the enabled languages come back as cs then de.
            Assert.Equal(new[] { cs.IDLanguage, de.IDLanguage }, System.Array.ConvertAll(later.GetEnabledLangs(), l => l.IDLanguage));
            Assert.True(later.IsLanguageDefaultInActiveProfile(de));
            Assert.Equal("de", later.GetDefaultLanguage().Code);
            Assert.Equal(1, ShopRows.Count(core, "SELECT COUNT(*) FROM ProfileLanguage WHERE bitIsDefault = 1"));
        }
    }
}
