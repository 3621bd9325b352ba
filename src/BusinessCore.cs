/*
 * Holds shared services of the business core. Account lookups run filtered AccountCollection
 * queries that skip disabled accounts. Language helpers read and update the ProfileLanguages rows
 * of ActiveProfile and save it only when something changed. Static counters and flags, shared by
 * every instance, track price-calculation locking and XML-export cancellation, so each Lock needs
 * a matching Unlock and the export flags need a reset before a new run. The log source type,
 * derived from the mode properties, feeds GetDBSessionContext, object state keys sit in a static
 * cache built once, and nested text tables map state keys to Czech or English labels.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Configuration;
using System.Threading.Tasks;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Cache;

using Quaretix.BusinessLayerCompact;
using Quaretix.InShop.BusinessLayer.ProductTexts;
using Quaretix.InShop.BusinessLayer.LevelTexts;
using Quaretix.InShop.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    // bazova trida (entita) obchodniho systemu InShop
    public partial class BusinessCore
    {
        #region Cachovane Vlastnosti

        private static ConcurrentDictionary<Type,bool> _productCollections = new ConcurrentDictionary<Type,bool>();
        private static ConcurrentDictionary<Type,bool> _productBaseCollections = new ConcurrentDictionary<Type,bool>();

        private static ConcurrentDictionary<Type,bool> _ISObjectCollections = new ConcurrentDictionary<Type,bool>();

        private static Int32 _FirstDefaultLanguageID = -1;

        #endregion


        #region Private

        private static RunLock _orderingQByPriceLock = new RunLock();

        private static object _reservedTableLocker = new object();
        private static RunLock _reservedTableLoadLocker = new RunLock();

        private static RunLock _segmentationLock = new RunLock();

        /// <summary>
        /// Nesting counter: price precalculation counts as locked while it is above zero;
        /// LockPricePrecalculation raises it and UnlockPricePrecalculation lowers it.
        /// </summary>
        private static LockLong _PricePrecalculationLock = new LockLong(0);
        private static LockBool _PricePrecalculationWaiting = new LockBool(false);

        /// <summary>
        /// Nesting counter for price calculation, raised both by LockPriceCalculation and by
        /// LockPricePrecalculation, so one precalculation lock also locks calculation.
        /// </summary>
        private static LockLong _PriceCalculationLock = new LockLong(0);

        /// <summary>
        /// Set by CancelXmlExport to ask a running export to stop, while _XmlExportCancelled
        /// separately records that it did stop; both are static, so a request made through one
        /// instance is seen by every other.
        /// </summary>
        private static LockBool _XmlExportCancelRequest = new LockBool(false);
        private static LockBool _XmlExportCancelled = new LockBool(false);


        #endregion

        /// <summary>
        /// Vraci ucet podle zadaneho companyId. Pokud je nalezeno vice, neni definovano, ktere se vrati.
        /// </summary>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public Account GetFirstAccountByCompanyID(string companyId)
        {
            // Disabled accounts are filtered out and companyId is matched against three company ID
            // columns as one OR condition; with no ordering set, which matching account comes
            // first is left to the query, and null is returned when nothing matches.
            AccountCollection accounts = new AccountCollection(this, "AccountsWithCompanyID");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("CompanyID", "InvoiceCompanyId", "ContactCompanyId", companyId);
            if (accounts.Count > 0) return accounts[0];
            return null;
        }
        /// <summary>
        /// Vraci ucet podle zadaneho companyId - posledni
        /// </summary>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public Account GetLastAccountWithCompanyID(string companyId)
        {
            AccountCollection accounts = new AccountCollection(this, "AccountsWithCompanyID");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("CompanyID", "InvoiceCompanyId", "ContactCompanyId", companyId);
            // Ordering by AccountID is the only difference from GetFirstAccountByCompanyID; it
            // makes the account picked among several matches depend on AccountID rather than on
            // query order.
            accounts.setOrdering("AccountID", true);
            if (accounts.Count > 0) return accounts[0];
            return null;
        }
        /// <summary>
        /// Vraci ucet podle zadaneho emailu
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public Account GetFirstAccountByEmail(string email)
        {
            // Same pattern as the company ID lookup, with the email matched against the contact
            // and invoice email columns; null when no enabled account matches.
            AccountCollection accounts = new AccountCollection(this, "AccountsWithEmail");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("ContactEmail", "InvoiceEmail", email);
            if (accounts.Count > 0) return accounts[0];
            return null;
        }

        /// <summary>
        /// Email counterpart of GetLastAccountWithCompanyID: the filters of GetFirstAccountByEmail
        /// plus ordering by AccountID, with accounts[0] taken from that order.
        /// </summary>
        public Account GetLastAccountWithEmail(string email)
        {
            AccountCollection accounts = new AccountCollection(this, "AccountsWithEmail");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("ContactEmail", "InvoiceEmail", email);
            accounts.setOrdering("AccountID", true);
            if (accounts.Count > 0)
                return accounts[0];
            return null;
        }

        /// <summary>
        /// Sets two separate OR conditions on the same enabled-accounts collection, one over the
        /// three company ID columns and one over the two email columns, then orders by AccountID
        /// like the other Last lookups.
        /// </summary>
        public Account GetLastAccountWithCompanyIDAndEmail(String companyId, String email)
        {
            AccountCollection accounts = new AccountCollection(this, "AccountsWithCompanyIdAndEmail");
            accounts.setBoolFilterConditionNullable("IsDisabled", false);
            accounts.setOrFilterCondition("CompanyID", "InvoiceCompanyId", "ContactCompanyId", companyId);
            accounts.setOrFilterCondition("ContactEmail", "InvoiceEmail", email);
            accounts.setOrdering("AccountID", true);
            if (accounts.Count > 0)
                return accounts[0];
            return null;
        }

        /// <summary>
        /// Languages are compared by IDLanguage, not by reference, so a separately loaded Language
        /// instance still matches; an empty enabled list gives false.
        /// </summary>
        internal bool IsLanguageEnabledInActiveProfile(Language language)
        {
            Language[] enabledLangs = GetEnabledLangs();
            for (int e = 0; e < enabledLangs.Length; e++)
            {
                if (enabledLangs[e].IDLanguage == language.IDLanguage)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Disabling marks each matching row with SignedAsDeleted instead of removing it, and
        /// enabling adds a row only when no row matched. ActiveProfile is saved once at the end,
        /// and only when a row was marked or added. Example: enabling a language already in the
        /// list sets already, adds nothing and saves nothing.
        /// </summary>
        internal void SetIsLanguageEnabledInActiveProfile(Language language, bool isEnabled)
        {
            BasicCollection profileLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
            bool already = false;
            bool modified = false;
            for (int e = 0; e < profileLanguages.Count; e++)
            {
                Language lng = (profileLanguages[e] as BaseBusinessObject).GetValue("Language") as Language;
                if (language.IDLanguage == lng.IDLanguage)
                {
                    // Je-li nalezen
                    if (!isEnabled)
                    {
                        BaseBusinessObject pl = profileLanguages[e] as BaseBusinessObject;
                        pl.SignedAsDeleted(true);
                        modified = true;
                    }
                    else already = true;
                }
            }
            if (isEnabled && !already)
            {
                // AddLanguage is looked up by name on the runtime type of ActiveProfile, so the
                // call works with whatever profile class is active without a compile-time
                // reference to that method.
                System.Reflection.MethodInfo addLang = ActiveProfile.GetType().GetMethod("AddLanguage");
                object[] param = new object[] { language };
                addLang.Invoke(ActiveProfile, param);
                modified = true;
            }
            if (modified)
                ActiveProfile.Save();
        }

        /// <summary>
        /// Returns the IsDefault value of the first row whose IDLanguage matches; false when the
        /// profile has no ProfileLanguages collection or no row for the language.
        /// </summary>
        internal bool IsLanguageDefaultInActiveProfile(Language language)
        {
            BasicCollection profileLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
            if (profileLanguages != null)
            {
                for (int e = 0; e < profileLanguages.Count; e++)
                {
                    BaseBusinessObject pl = profileLanguages[e] as BaseBusinessObject;
                    Int32 IDLanguage = (Int32)(pl.GetValue("IDLanguage"));
                    // Je-li jazyk nalezen
                    if (IDLanguage == language.IDLanguage)
                    {
                        return (bool)pl.GetValue("IsDefault");
                    }
                }
            }
            return false;
        }

        internal void SetIsLanguageDefaultInActiveProfile(Language language, bool isDefault)
        {
            // Comparing with the current state first means nothing is written or saved when the
            // flag already has the wanted value.
            bool already = IsLanguageDefaultInActiveProfile(language);
            if (already != isDefault)
            {
                BasicCollection profileLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
                if (profileLanguages != null)
                {
                    for (int e = 0; e < profileLanguages.Count; e++)
                    {
                        BaseBusinessObject pl = profileLanguages[e] as BaseBusinessObject;
                        Int32 IDLanguage = (Int32)(pl.GetValue("IDLanguage"));
                        // je-li jazyk nalezen
                        if (IDLanguage == language.IDLanguage)
                        {
                            pl.SetValue("IsDefault", isDefault);
                        }
                        // Setting a default clears IsDefault on every other row, so at most one
                        // language stays default, while clearing leaves the other rows untouched.
                        // Example: with rows A (default) and B, setting B makes A false and B
                        // true, followed by one Save. If the language has no row, setting it still
                        // clears the flag on all other rows.
                        if (isDefault && IDLanguage != language.IDLanguage) pl.SetValue("IsDefault", false);
                    }
                }
                ActiveProfile.Save();
            }
        }

        // rezim uploadu
        public bool CheckConflictingUpdates { get; set; }

        public Nest ServerNest
        {
            get
            {
                // Loaded with GetNest("SERVER") on first read and reused afterwards; there is no
                // lock, so two threads reading at once may both call GetNest.
                if (_ServerNest == null)
                {
                    _ServerNest = GetNest("SERVER");
                }
                return _ServerNest;
            }
        }

        /// <summary>
        /// Vynuluje vsechny zaznamy s cachovanymi cenami
        /// </summary>
        public void InvalidateAllFinalProductPrices()
        {
            // TRUNCATE removes every row of the cached final price tables; the OBJECT_ID checks
            // skip a table that does not exist in this database, so the command does not fail on
            // it.
            string cmd = "IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL truncate table dbo.FinalProductPrices; \n"
                        + "IF OBJECT_ID('dbo.FinalProductPartPrices') IS NOT NULL truncate table dbo.FinalProductPartPrices; \n";
            DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text, cmd);
        }

        public async Task InvalidateAllFinalProductPricesAsync()
        {
            string cmd = "IF OBJECT_ID('dbo.FinalProductPrices') IS NOT NULL truncate table dbo.FinalProductPrices; \n"
                        + "IF OBJECT_ID('dbo.FinalProductPartPrices') IS NOT NULL truncate table dbo.FinalProductPartPrices; \n";
            // Same SQL as InvalidateAllFinalProductPrices, sent through the asynchronous executor.
            await DBEngineMod.ExecuteNonQueryAsync(System.Data.CommandType.Text, cmd);
        }

        /// <summary>
        /// True = pri ukladani se uklada tez pomoci Uploadu
        /// </summary>
        public bool UploadToServer { get; set; }

        /// <summary>
        /// True = jde o import z ciziho systemu
        /// napr. AbsBusLayer.doLoadFromXML, AbsBusLayer.DoLoadFromXMLAsync, nebo OrdersAPIController
        /// nesouvisi s pouzitim importu pomoci class Import
        /// </summary>
        public bool IsImport { get; set; }

        /// <summary>
        /// Cas posledni aktualizace pro zobrazeni v nahledu.
        /// Nemelo by se pouzivat. Misto toho by se mel pouzit ImportProcess.
        /// Tohle ma pouziti v unittestech.
        /// </summary>
        public DateTime PreviewModeUpdatedTime { get; set; }

        public Dictionary<String, Boolean> AllowedQueries
        {
            get
            {
                // Outside ServerMode this returns null, so callers must handle null. In ServerMode
                // the appSettings value is read once and the dictionary kept, so later
                // configuration changes are not seen, and a missing or empty setting gives an
                // empty dictionary. Example: "Orders;Products" gives two keys, both true.
                if (ServerMode)
                {
                    if (_AllowedQueries != null)
                        return _AllowedQueries;
                    else
                    {
                        // Keys compare case-insensitively by the current culture. A name listed
                        // twice in the semicolon list is kept once, and a trailing ';' adds an
                        // empty key.
                        _AllowedQueries = new Dictionary<string, bool>(StringComparer.CurrentCultureIgnoreCase);
                        string query = System.Web.Configuration.WebConfigurationManager.AppSettings["BusinessConfig.AllowedQueries"];
                        if (!String.IsNullOrEmpty(query))
                        {
                            String[] queries = query.Split(';');
                            foreach (String q in queries)
                            {
                                _AllowedQueries[q] = true;
                            }
                        }
                        return _AllowedQueries;
                    }
                }
                else return null;
            }
        }

        /// <summary>
        /// Both report locked while their counter is above zero, whatever the nesting depth.
        /// </summary>
        public static bool IsPricePrecalculationLocked => !_PricePrecalculationLock.IsZero();
        public static bool IsPriceCalculationLocked => !_PriceCalculationLock.IsZero();

        public void LockPricePrecalculation()
        {
            // Raises both counters, so IsPriceCalculationLocked is also true while a
            // precalculation lock is held; each call needs a matching UnlockPricePrecalculation.
            _PricePrecalculationLock.Inc();
            LockPriceCalculation();
        }
        public void UnlockPricePrecalculation()
        {
            // The zero check keeps an extra unlock from taking the counter below zero. Example:
            // Lock, Lock, Unlock leaves 1 on both counters, so both still report locked.
            if (!_PricePrecalculationLock.IsZero())
                _PricePrecalculationLock.Dec();
            UnlockPriceCalculation();
        }
        public void LockPriceCalculation()
        {
            _PriceCalculationLock.Inc();
        }
        public void UnlockPriceCalculation()
        {
            if (!_PriceCalculationLock.IsZero())
                _PriceCalculationLock.Dec();
        }

        internal PriceListCollection GetPriceListsForXML()
        {
            // Built by hand rather than by query: three price lists looked up by external ID, then
            // the four import end price lists A to D, in that order, through seven Add calls.
            PriceListCollection result = new PriceListCollection(this, "PriceListsForXML");
            result.ManuallyFilled = true;
            PriceList pl = GetPriceListByExternalID("PRICELIST_ENDCUSTOMER");
            result.Add(pl);
            pl = GetPriceListByExternalID("PRICELIST_DEFAULTBUYING");
            result.Add(pl);
            pl = GetPriceListByExternalID("PRICELIST_DEFAULTREC");
            result.Add(pl);
            result.Add(ImportEndPriceListA);
            result.Add(ImportEndPriceListB);
            result.Add(ImportEndPriceListC);
            result.Add(ImportEndPriceListD);
            return result;
        }


        public static bool IsXmlExportCancelling()
        {
            return _XmlExportCancelRequest.Bool;
        }

        public static bool IsXmlExportCancelled()
        {
            return _XmlExportCancelled.Bool;
        }

        public static void CancelXmlExport()
        {
            // Only requests the stop; that the export has stopped is recorded separately through
            // SetXmlExportCancelled.
            _XmlExportCancelRequest.Change(true);
        }

        public static void ResetXmlExportCancelling()
        {
            // Clears both the request and the stopped flag, so a new export does not start out
            // seeing an old cancellation.
            _XmlExportCancelRequest.Change(false);
            _XmlExportCancelled.Change(false);
        }

        public static void SetXmlExportCancelled()
        {
            _XmlExportCancelled.Change(true);
        }

        /// <summary>
        /// Jestlize je nastaveno na true, neprovadi se vodoznak pri ukladani produktu.
        /// Je urceno pro migrace dat nebo testovani
        /// </summary>
        public Boolean NoWatermarking { get; set; }


        // zdroj informaci o logu (kde byla zmena provedena)
        public EnumLogSourceType LogSourceType
        {
            // An explicitly set value wins; otherwise the type is derived from the current mode
            // flags on each read, so later mode changes are reflected.
            get { return (_logSourceType.HasValue) ? _logSourceType.Value : detectLogSourceType(); }
            set { _logSourceType = value; }
        }

        /// <summary>
        /// The format is "acc:ID;source:N;user:NAME;pc:NAME". The acc part is present only when
        /// logged in. Example: "acc:42;source:3;user:jan;exch:1;pc:WS1".
        /// </summary>
        public string GetDBSessionContext()
        {
            // Parts are appended in fixed order acc, source, user, exch, pc, each followed by ';'
            // except the final pc part.
            StringBuilder sessionContext = new StringBuilder();

            if (IsLoggedIn)
            {
                sessionContext.Append("acc:" + UserSession.IDAccount.ToString());
                sessionContext.Append(';');
            }

            // The enum is written as its numeric value.
            sessionContext.Append("source:" + ((int)LogSourceType).ToString());
            sessionContext.Append(';');

            // Explicit LogSourcePCName and LogSourcePCUser win; when null or empty the values come
            // from LogHolder.
            string pcName = LogSourcePCName;
            if (string.IsNullOrEmpty(pcName)) pcName = LogHolder.GetComputerName();

            string userName = LogSourcePCUser;
            if (string.IsNullOrEmpty(userName)) userName = LogHolder.GetUserName();

            sessionContext.Append("user:" + userName);
            sessionContext.Append(';');

            if (ForExchange)
            {
                sessionContext.Append("exch:1");
                sessionContext.Append(';');
            }

            sessionContext.Append("pc:" + pcName);

            return sessionContext.ToString();
        }

        public BaseBusinessObject MainSavingObject { get; internal set; }

        // True pokud je nastaven rezim vseobecneho importu CISELNIKU a produktu. Teto property by nemela reagovat aplikace.
        public bool IsAllImportMode { get; set; }

        // jmeno pocitace z ktereho importujeme data
        public string LogSourcePCName { get; set; }

        // uzivatel pod kterym importujeme data
        public string LogSourcePCUser { get; set; }

        // kvuli nastaveni v konfiguraci produktu (1=vsechny z hlavniho jazyka kdyz druhka je prazdna; 0=per polozka (default))
        public Boolean? AllProductTextsFromDefaultLangWhenEmpty { get; set; }

        private EnumLogSourceType detectLogSourceType()
        {
            // ServerMode picks the SERVER_ or MANAGER_ family. Within each, the installer or
            // built-import check comes first, then exchange, then editing mode on the server side
            // only. Example: without ServerMode, with ForExchange and ImportFromServer both true,
            // the result is MANAGER_DOWNLOADFROMSERVER even if ImportFromES is also true.
            if (ServerMode)
                if (BuiltImportMode || InstallerMode)
                    return EnumLogSourceType.SERVER_INSTALLER;
                else if (ForExchange)
                    if (ImportFromES)
                        return EnumLogSourceType.SERVER_ES;
                    else
                        return EnumLogSourceType.SERVER_UPLOADFROMMANAGER;
                else if (EditingMode)
                    return EnumLogSourceType.SERVER_WEBADMIN;
                else return EnumLogSourceType.SERVER_USER;
            else
                if (BuiltImportMode || InstallerMode)
                    return EnumLogSourceType.MANAGER_INSTALLER;
                else if (ForExchange)
                    if (ImportFromServer)
                        return EnumLogSourceType.MANAGER_DOWNLOADFROMSERVER;
                    else if (ImportFromES)
                        return EnumLogSourceType.MANAGER_ES;
                    else 
                        return EnumLogSourceType.MANAGER_IMPORT;
                else
                    return EnumLogSourceType.MANAGER_USER;
        }


        /// <summary>
        /// Volano pouze po aktualizaci tabulky, ktera obsahuje pravidla pro bitovky/kody.
        /// </summary>
        internal void RefreshSaveRules(ISObjectTypeEnum isObjectType)
        {
            // Removes only the entry for this object type; when the rules cache has not been
            // created there is nothing to drop.
            if (_saveRules != null)
            {
                if (_saveRules.ContainsKey(isObjectType)) _saveRules.Remove(isObjectType);
            }
        }

        // udela se import jednoho zaznamu (modu) ve kterem by se nemela aktualizovat pole intIDISObject  
        public bool UseClientIDForImportTables { get; set; }

        // Export zahrnuje i anonymizovane ucty
        public bool ExportIncludingAnonymizedAccounts { get; set; }

        // Jedna se o async akci
        public bool IsAsyncAction { get; set; }

        public ImportOptions ImportOptions { get; set; }

        public bool InstallerMode { get; set; }

        public ISObjectBase MainImportedObject { get; internal set; }

        public ProductTextVariant MainProductTextVariant
        {
            get
            {
                // Created on first read and then reused by this instance; MainLevelTextVariant
                // below follows the same pattern.
                if (_MainProductTextVariant == null) _MainProductTextVariant = new ProductTextVariant(this, 1);
                return _MainProductTextVariant;
            }
        }

        public LevelTextVariant MainLevelTextVariant
        {
            get
            {
                if (_MainLevelTextVariant == null) _MainLevelTextVariant = new LevelTextVariant(this, 1);
                return _MainLevelTextVariant;
            }
        }

        // Zjistuje existenci tabulky v aktualni databazi (schema dbo)
        public bool ExistsTable(string tableName)
        {
            // Single quotes in the name are doubled so it stays inside the SQL string literal, a
            // null name becomes empty, and only the dbo schema is checked. Example: Order's
            // becomes 'dbo.Order''s'. A result that ConvertToInt cannot read counts as 0, which
            // gives false.
            string cmd = "select case when OBJECT_ID('dbo." + (tableName ?? string.Empty).Replace("'", "''") + "') IS NOT NULL THEN 1 ELSE 0 END";
            object res = DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, cmd);
            int result = StaticFunctions.ConvertToInt(res, 0);
            return (result == 1);
        }

        /// <summary>
        /// Guards only the one-time build of _ObjectStateKeys; later reads and adds go through the
        /// concurrent dictionary without it.
        /// </summary>
        private static object _ObjectStateKeysLock = new object();
        private static ConcurrentDictionary<Tuple<EnumObjectStateGroup, string>, ObjectStateKey> _ObjectStateKeys = null;

        // vraci instanci ObjectStateKey pro zadany KeyCode
        internal ObjectStateKey GetObjectStateKey(String inStateKeyCode, EnumObjectStateGroup inGroup, Type type, Boolean createNewIfNotExists)
        {
            Tuple<EnumObjectStateGroup, string> keyTuple = null;
            // The cache is static and filled once from the database. It is built under the lock and
            // published only when full, so no thread sees it half loaded. Keys added to the database
            // later by other processes are not seen.
            if (_ObjectStateKeys == null)
            {
                lock (_ObjectStateKeysLock)
                {
                    if (_ObjectStateKeys == null)
                    {
                        var cache = new ConcurrentDictionary<Tuple<EnumObjectStateGroup, string>, ObjectStateKey>();
                        ObjectStateKeyCollection keys = new ObjectStateKeyCollection(this, "AllObjectStateKeys");

                        for (Int32 i = 0; i < keys.Count; i++)
                        {
                            ObjectStateKey k = keys[i];
                            keyTuple = new Tuple<EnumObjectStateGroup, string>(k.StateGroup, k.KeyCode);

                            cache.TryAdd(keyTuple, k);
                        }
                        _ObjectStateKeys = cache;
                    }
                }
            }

            ObjectStateKey key = null;
            // Entries are keyed by group and key code together, so the same code in two groups
            // gives two separate keys.
            keyTuple = new Tuple<EnumObjectStateGroup, string>(inGroup, inStateKeyCode);

            if (createNewIfNotExists)
            {
                // A new ObjectStateKey is constructed on every call, even when the key already
                // exists; GetOrAdd then returns the cached one and the new object is dropped. Only
                // a key that reports IsInserted gets DataType from the type name (when type is
                // given) and is saved.
                key = _ObjectStateKeys.GetOrAdd(keyTuple, new ObjectStateKey(this, (Int16)inGroup, inStateKeyCode, true));

                if (key.IsInserted)
                {
                    if (type != null)
                        key.DataType = type.Name;
                    key.Save();
                }
            }
            else
            {
                // Lookup only: key stays null when the group and code are not cached.
                _ObjectStateKeys.TryGetValue(keyTuple, out key);
            }

            return key;
        }

        #region Nested classes
        // pomocna tridina pro login_streamu
        public class ChangeObjectInfo
        {
            /// <summary>
            /// Plain data holder; IsConfirmed starts false and DataPart 0 unless set.
            /// </summary>
            public String ExternalID;
            public Int32 VersionID;
            public Int32 ISObjectType;
            public Int32 PrimaryKey;
            public Boolean IsConfirmed = false;
            public Int16 DataPart = 0;
        }

        private class CustomOrderState
        {
            public EnumOrderState builtInState { get; set; }
            public Int16 state { get; set; }
            public string CustomName { get; set; }
        }

        public abstract class TextTable
        {
            public string GetText(string key)
            {
                // Keys are upper-cased before lookup, matching how InitTable stores them, so
                // lookups ignore letter case, and an unknown key returns null. The table is built
                // on the first call, without locking.
                if (table == null) InitTable();
                if (table.ContainsKey(key.ToUpper())) return table[key.ToUpper()];
                else return null;
            }
            private void InitTable()
            {
                table = new Dictionary<string, string>();
                foreach (string item in Strings)
                {
                    // Each entry is split on "]=", and entries that do not split into exactly two
                    // parts are skipped. The leading '[' is removed from the key, and the first
                    // entry for a key wins. Example: "[OrderState.ACCEPTED]=Accepted" gives key
                    // ORDERSTATE.ACCEPTED and value Accepted.
                    string[] parsedItem = item.Split(new string[] { "]=" }, StringSplitOptions.None);
                    if (parsedItem.Length == 2)
                    {
                        string key = parsedItem[0].ToUpper();
                        if (key.Length > 1 && key[0] == '[') key = key.Substring(1);
                        string val = parsedItem[1];
                        if (!table.ContainsKey(key)) table.Add(key, val);
                    }
                }
            }
            Dictionary<string, string> table;

            /// <summary>
            /// The base table is empty, so a subclass that does not override Strings returns null
            /// for every key.
            /// </summary>
            protected virtual string[] Strings
            {
                get { return new string[] { }; }
            }
        }

        public class CZTextTable : TextTable
        {
            static TextTable _instance;
            protected override string[] Strings
            {
                get { return strings; }
            }

            /// <summary>
            /// The protected constructor leaves GetInstance as the way to get the single shared
            /// table, which is created on the first call without locking.
            /// </summary>
            protected CZTextTable() { }
            public static TextTable GetInstance()
            {
                if (_instance == null) _instance = new CZTextTable();
                return _instance;
            }

            /// <summary>
            /// Czech labels under the same keys as ENTextTable, so one key works with either table.
            /// </summary>
            public static readonly string[] strings = new string[]{
                "[OrderState.ACCEPTED]=Přijata obchodníkem",
                "[OrderState.CANCELLED]=Stornována",
                "[OrderState.FINISHED]=Expedována",
                "[OrderState.ISSUED]=Zadaná",
                "[OrderState.PARTIALLY_EXECUTED]=Částečně vyřízena",
                "[OrderState.PROCESSING]=Vyřizuje se",
                "[OrderState.SHIPPED]=Na cestě",
                "[OrderState.UNEXECUTABLE]=Nelze vyřídit",
                "[OrderState.REACTION]=Čeká se na reakci",
                "[OrderState.SUCCESSFULLY_DELIVERED]=Úspěšně doručeno",
                "[OrderState.UNDELIVERED]=Nedoručitelné",
                "[OrderState.RETURNED_TRIALPERIOD]=Vráceno ve zkušební době",
                "[OrderState.RETURNED_COMPLAINT]=Vráceno po reklamaci",
                
                "[DeliveryState.WAITINGFOREXPEDITION]=Čeká na expedici",
                "[DeliveryState.ONTHEROAD]=Na cestě",
                "[DeliveryState.EXPEDITED]=Expedováno",
                "[DeliveryState.DELIVERED]=Doručeno",
                "[DeliveryState.NOTDEFINED]=Neurčeno",
                
                "[PaymentState.ISSUED]=Zadána",
                "[PaymentState.NOTISSUEDYET]=Dosud nezadána",
                "[PaymentState.ACCEPTED]=Přijata",
                "[PaymentState.FINISHED]=Přijata, peníze na účtu",
                "[PaymentState.REFUSED]=Odmítnuta",
                "[PaymentState.REQUEST_ACCEPTED]=Požadavek na platbu přijat",
                "[PaymentState.CANCELLED]=Zrušena zákazníkem",
                "[PaymentState.REVOKED]=Zrušena obchodníkem",
                "[PaymentState.RETURNED]=Vráceno zpět zákazníkovi",
                };
        }

        public class ENTextTable : TextTable
        {
            static TextTable _instance;
            protected override string[] Strings
            {
                get { return strings; }
            }

            /// <summary>
            /// Same singleton pattern as CZTextTable, with English labels under the same keys.
            /// </summary>
            protected ENTextTable() { }
            public static TextTable GetInstance()
            {
                if (_instance == null) _instance = new ENTextTable();
                return _instance;
            }

            public static readonly string[] strings = new string[]{
                "[OrderState.ACCEPTED]=Accepted",
                "[OrderState.CANCELLED]=Cancelled",
                "[OrderState.FINISHED]=Executed",
                "[OrderState.ISSUED]=Issued",
                "[OrderState.PARTIALLY_EXECUTED]=Partially executed",
                "[OrderState.PROCESSING]=Processing",
                "[OrderState.SHIPPED]=Shipped",
                "[OrderState.UNEXECUTABLE]=Cannot be executed",
                "[OrderState.REACTION]=Waiting for reaction",
                "[OrderState.SUCCESSFULLY_DELIVERED]=Successfully delivered",
                "[OrderState.UNDELIVERED]=Cannot be delivered",
                "[OrderState.RETURNED_TRIALPERIOD]=Returned in trial period",
                "[OrderState.RETURNED_COMPLAINT]=Returned in guaranty period",
                
                "[DeliveryState.WAITINGFOREXPEDITION]=Waiting for expedition",
                "[DeliveryState.ONTHEROAD]=On the road",
                "[DeliveryState.EXPEDITED]=Expedited",
                "[DeliveryState.DELIVERED]=Delivered",
                "[DeliveryState.NOTDEFINED]=Not defined",
                
                "[PaymentState.ISSUED]=Issued",
                "[PaymentState.NOTISSUEDYET]=Not issued, yet",
                "[PaymentState.ACCEPTED]=Accepted",
                "[PaymentState.FINISHED]=Accepted, money in the bank",
                "[PaymentState.REFUSED]=Refused",
                "[PaymentState.REQUEST_ACCEPTED]=Request for payment was accepted",
                "[PaymentState.CANCELLED]=Cancelled by customer",
                "[PaymentState.REVOKED]=Cancelled by merchant",
                "[PaymentState.RETURNED]=Returned back to customer",
                };
        }
        #endregion
    }
}
