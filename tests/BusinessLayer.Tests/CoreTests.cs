/*
 * Checks the in-memory jobs of BusinessCore: counted price-calculation locks, the XML-export
 * cancel flags, the log source picked from the mode flags, the session-context string, the queries
 * allowed in server mode and the text tables. The lock and cancel flags are static, so every core
 * and test shares them. The first test ends with all of these flags cleared.
 */
using Quaretix.InShop.BusinessLayer;
using Xunit;

namespace BusinessLayer.Tests
{
    /// <summary>
    /// Jobs of the BusinessCore that need no database.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Each test gets a fresh core, so instance settings such as mode flags never carry over
        /// between tests; static flags do.
        /// </summary>
        private static BusinessCore NewCore()
        {
            return new BusinessCore("Data Source=127.0.0.1,1;Initial Catalog=none");
        }

        [Fact]
        public void PriceCalculationLocksCountAndXmlExportCancels()
        {
            BusinessCore core = NewCore();
            // Locking the precalculation also reports the price calculation as locked, and
            // unlocking it clears both.
            core.LockPricePrecalculation();
            Assert.True(BusinessCore.IsPricePrecalculationLocked);
            Assert.True(BusinessCore.IsPriceCalculationLocked);
            core.UnlockPricePrecalculation();
            Assert.False(BusinessCore.IsPricePrecalculationLocked);
            Assert.False(BusinessCore.IsPriceCalculationLocked);
            // The price-calculation lock is counted: after two locks one unlock leaves it held,
            // and the second unlock releases it.
            core.LockPriceCalculation();
            core.LockPriceCalculation();
            core.UnlockPriceCalculation();
            Assert.True(BusinessCore.IsPriceCalculationLocked);
            core.UnlockPriceCalculation();
            // An extra unlock beyond the count leaves the lock released.
            core.UnlockPriceCalculation();
            Assert.False(BusinessCore.IsPriceCalculationLocked);

            // Cancelling only requests the stop: cancelling is true while cancelled stays false
            // until SetXmlExportCancelled; ResetXmlExportCancelling clears both.
            BusinessCore.CancelXmlExport();
            Assert.True(BusinessCore.IsXmlExportCancelling());
            Assert.False(BusinessCore.IsXmlExportCancelled());
            BusinessCore.SetXmlExportCancelled();
            Assert.True(BusinessCore.IsXmlExportCancelled());
            BusinessCore.ResetXmlExportCancelling();
            Assert.False(BusinessCore.IsXmlExportCancelling());
            Assert.False(BusinessCore.IsXmlExportCancelled());
        }

        [Fact]
        public void LogSourceComesFromTheModesUnlessSet()
        {
            BusinessCore core = NewCore();
            // No mode flag gives MANAGER_USER, ForExchange with ImportFromServer gives
            // MANAGER_DOWNLOADFROMSERVER, ServerMode with ImportFromES gives SERVER_ES, and
            // InstallerMode outranks that.
            Assert.Equal(EnumLogSourceType.MANAGER_USER, core.LogSourceType);
            core.ForExchange = true;
            core.ImportFromServer = true;
            Assert.Equal(EnumLogSourceType.MANAGER_DOWNLOADFROMSERVER, core.LogSourceType);
            core.ServerMode = true;
            core.ImportFromES = true;
            Assert.Equal(EnumLogSourceType.SERVER_ES, core.LogSourceType);
            core.InstallerMode = true;
            Assert.Equal(EnumLogSourceType.SERVER_INSTALLER, core.LogSourceType);
            // A value set explicitly wins over whatever the mode flags give.
            core.LogSourceType = EnumLogSourceType.MANAGER_IMPORT;
            Assert.Equal(EnumLogSourceType.MANAGER_IMPORT, core.LogSourceType);
        }

        [Fact]
        public void SessionContextNamesAccountSourceUserExchangeAndPc()
        {
            BusinessCore core = NewCore();
            core.LogSourceType = EnumLogSourceType.SERVER_ES;
            core.LogSourcePCUser = "jan";
            core.LogSourcePCName = "WS1";
            // Parts are joined by semicolons in the order acc, source, user, exch, pc; source is
            // the numeric log source, 3 for SERVER_ES, and acc and exch appear only once an
            // account is set and ForExchange is on.
            Assert.Equal("source:3;user:jan;pc:WS1", core.GetDBSessionContext());
            core.UserSession.IDAccount = 42;
            core.ForExchange = true;
            Assert.Equal("acc:42;source:3;user:jan;exch:1;pc:WS1", core.GetDBSessionContext());
        }

        [Fact]
        public void AllowedQueriesComeFromTheSettingInServerMode()
        {
            BusinessCore core = NewCore();
            // Outside server mode there is no dictionary at all, not an empty one.
            Assert.Null(core.AllowedQueries);
            core.ServerMode = true;
            Assert.True(core.AllowedQueries.ContainsKey("allaccounts"));
            Assert.True(core.AllowedQueries.ContainsKey("ProductsByLevel"));
            Assert.Equal(2, core.AllowedQueries.Count);
        }

        [Fact]
        public void TextTablesFindStatesWhateverTheCase()
        {
            // Keys match whatever their case, and an unknown key yields null instead of throwing.
            Assert.Equal("Přijata obchodníkem", BusinessCore.CZTextTable.GetInstance().GetText("orderstate.accepted"));
            Assert.Equal("Returned back to customer", BusinessCore.ENTextTable.GetInstance().GetText("PaymentState.RETURNED"));
            Assert.Null(BusinessCore.ENTextTable.GetInstance().GetText("Unknown.KEY"));
        }
    }
}
