/*
 * Exercises SettingHolder's three layers of named values: basic rows written by SQL, and merchant
 * and forced values set through the holder. In the merged read, forced beats merchant and merchant
 * beats basic, and names match regardless of case. Typed getters fall back to the given default
 * when a value does not parse. Saving writes the merchant and forced layers, so the tests reload
 * the holder by ID to see what was stored.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace BusinessLayer.Tests
{
    public class SettingTests : IClassFixture<StandInFixture>
    {
        private readonly BusinessCore _Core;

        public SettingTests(StandInFixture fixture)
        {
            _Core = fixture.NewCore();
        }

        /// <summary>
        /// A row at level 1 is read back as a basic attribute.
        /// </summary>
        private void AddBasic(int idHolder, string name, string value)
        {
            _Core.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                "INSERT INTO SettingAttrs (intIDSettingHolder, intSettingLevel, strName, strValue) VALUES (@h, 1, @n, @v)",
                new SqlParameter("@h", idHolder), new SqlParameter("@n", name), new SqlParameter("@v", value));
        }

        /// <summary>
        /// Takes name/value pairs; for example ("Tax","20","Rate","2,5") writes two rows. The
        /// holder is saved first so the rows have an ID to refer to, and it is then loaded again so
        /// it reads them.
        /// </summary>
        private SettingHolder NewStoredHolder(params string[] basicNamesAndValues)
        {
            SettingHolder holder = new SettingHolder(_Core);
            holder.Save();
            for (int i = 0; i < basicNamesAndValues.Length; i += 2)
                AddBasic(holder.IDSettingHolder, basicNamesAndValues[i], basicNamesAndValues[i + 1]);
            return new SettingHolder(_Core, holder.IDSettingHolder);
        }

        [Fact]
        public void LayersMergeIntoTypedReadsAndMerchantAndForcedValuesAreSaved()
        {
            SettingHolder holder = NewStoredHolder("Tax", "20", "Rate", "2,5", "Ratio", "0.25", "Flag", "TRUE", "List", "A;;b;", "Mode", "loose", "Bad", "x");
            // Upper-case TAX overrides the basic Tax and is read back as "tax", so names match
            // without regard to case.
            holder.SetMerchantAttr("TAX", "21");
            holder.SetMerchantAttr("Open", true);
            holder.SetForcedAttr("Mode", "strict");
            holder.Save();

            SettingHolder loaded = new SettingHolder(_Core, holder.IDSettingHolder);
            Assert.Equal("21", loaded.GetAttr("tax"));
            Assert.Equal("strict", loaded.GetAttr("Mode"));
            Assert.Equal("def", loaded.GetAttr("None", "def"));
            // The decimal read accepts a comma, so "2,5" gives 2.5. The unparsable "x" falls back
            // to 7 for decimal and to false for bool.
            Assert.Equal(2.5m, loaded.GetDecimalAttr("Rate", 0));
            Assert.Equal(7m, loaded.GetDecimalAttr("Bad", 7));
            Assert.Equal(0.25, loaded.GetDoubleAttr("Ratio", 0));
            Assert.True(loaded.GetBoolAttr("Flag", false));
            Assert.True(loaded.GetBoolAttr("Open", false));
            Assert.False(loaded.GetBoolAttr("Bad", false));
            // "A;;b;" gives "a" and "b": empty parts are dropped and the values are lower-cased.
            Assert.Equal(new[] { "a", "b" }, loaded.GetAttrArray("List"));
            // The two merchant values are TAX and Open.
            Assert.Equal(2, loaded.MerchantAttrs.Count);

            loaded.RemoveMerchantAttr("Open");
            loaded.Save();
            Assert.Equal(1, new SettingHolder(_Core, holder.IDSettingHolder).MerchantAttrs.Count);
        }

        [Fact]
        public void CloneItemCopiesBasicAndMerchantSettingsIntoTheTarget()
        {
            SettingHolder source = NewStoredHolder("Tax", "20");
            source.SetMerchantAttr("Open", "1");
            source.SetForcedAttr("Mode", "strict");
            source.Save();

            SettingHolder target = new SettingHolder(_Core);
            // CloneItem copies the basic and merchant values but not the forced one, so Mode reads
            // empty on the target. The source keeps its one basic row and one merchant row.
            source.CloneItem(target);
            target.Save();

            SettingHolder loadedTarget = new SettingHolder(_Core, target.IDSettingHolder);
            Assert.Equal("20", loadedTarget.GetAttr("Tax"));
            Assert.Equal("1", loadedTarget.GetAttr("Open"));
            Assert.Equal("", loadedTarget.GetAttr("Mode"));
            SettingHolder loadedSource = new SettingHolder(_Core, source.IDSettingHolder);
            Assert.Equal(1, loadedSource.BasicAttrs.Count);
            Assert.Equal(1, loadedSource.MerchantAttrs.Count);
        }

        [Fact]
        public void MerchantChangesKeepTheForcedAndBasicValuesInTheMergedView()
        {
            SettingHolder holder = NewStoredHolder("Tax", "20", "Mode", "loose");
            holder.SetForcedAttr("Mode", "strict");
            holder.Save();
            holder = new SettingHolder(_Core, holder.IDSettingHolder);
            // The merged view changes at once, with no save needed.
            holder.SetMerchantAttr("Tax", "21");
            Assert.Equal("21", holder.GetAttr("Tax"));

            // A merchant Mode cannot beat the forced "strict". Removing the merchant Tax brings
            // back the basic 20, and a forced Tax then overrides it.
            holder.SetMerchantAttr("Mode", "open");
            holder.RemoveMerchantAttr("Tax");
            Assert.Equal("strict", holder.GetAttr("Mode"));
            Assert.Equal("20", holder.GetAttr("Tax"));
            holder.SetForcedAttr("Tax", "22");
            Assert.Equal("22", holder.GetAttr("Tax"));
        }

        [Fact]
        public void SettingLevelIsSet()
        {
            // The level given to the constructor can be changed afterwards.
            SettingAttrs attrs = new SettingAttrs(_Core, new SettingHolder(_Core), EnumSettingLevel.BASIC);
            attrs.SettingLevel = EnumSettingLevel.FORCED;
            Assert.Equal(EnumSettingLevel.FORCED, attrs.SettingLevel);
        }
    }
}
