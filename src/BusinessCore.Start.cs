using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.LevelTexts;
using Quaretix.InShop.BusinessLayer.ProductTexts;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The start of the business layer: the database engine, the data modules and the BusinessConfig.
    /// </summary>
    public partial class BusinessCore
    {
        /// <summary>
        /// Name of the BusinessConfig file, read from the folder of the library.
        /// </summary>
        public const string CONFIG_FILE_NAME = "BusinessConfig.xml";

        public enum EnumProductPicture
        {
            PICTURE,
            PICTUREID,
            THUMBNAIL,
            THUMBNAILID
        }

        private Dictionary<String, Boolean> _AllowedQueries;
        private Nest _ServerNest;
        private EnumLogSourceType? _logSourceType;
        private Dictionary<ISObjectTypeEnum, object> _saveRules;
        private ProductTextVariant _MainProductTextVariant;
        private LevelTextVariant _MainLevelTextVariant;
        private BaseBusinessObject _ActiveProfile;

        /// <summary>
        /// Starts a business core on the database of the connection string.
        /// </summary>
        public BusinessCore(string connectionString)
        {
            DBEngineMod = new DBEngine(connectionString);
            MicroCore = new MicroCoreModules(DBEngineMod);
            Config = new ConfigCenter(Path.Combine(Path.GetDirectoryName(new Uri(typeof(BusinessCore).Assembly.CodeBase).LocalPath), CONFIG_FILE_NAME));
            LogModule = new LogModule();
            UserSession = new UserSession();
        }

        public DBEngine DBEngineMod { get; private set; }
        public MicroCoreModules MicroCore { get; private set; }
        public ConfigCenter Config { get; private set; }
        public LogModule LogModule { get; private set; }
        public UserSession UserSession { get; private set; }

        public bool IsLoggedIn
        {
            get { return UserSession.IDAccount != Int32.MinValue; }
        }

        // rezimy behu
        public bool ServerMode { get; set; }
        public bool ForExchange { get; set; }
        public bool BuiltImportMode { get; set; }
        public bool ImportFromES { get; set; }
        public bool ImportFromServer { get; set; }
        public bool EditingMode { get; set; }

        /// <summary>
        /// The price lists an import fills as end-customer lists A to D.
        /// </summary>
        public PriceList ImportEndPriceListA { get; set; }
        public PriceList ImportEndPriceListB { get; set; }
        public PriceList ImportEndPriceListC { get; set; }
        public PriceList ImportEndPriceListD { get; set; }

        public BaseBusinessObject ActiveProfile
        {
            get { return _ActiveProfile ?? (_ActiveProfile = LoadActiveProfile()); }
        }

        /// <summary>
        /// Personal data is read decrypted only by a session that opened the database's keys; this library opens none.
        /// </summary>
        public bool IsDataEncrypted
        {
            get { return false; }
        }

        public string PersonalDataKeyPassword { get; set; }

        public void OpenKey(string keyName, string certName, string password)
        {
            throw new NotSupportedException("Symmetric keys are not opened by this library");
        }

        public void CloseKey(string keyName)
        {
            throw new NotSupportedException("Symmetric keys are not opened by this library");
        }

        /// <summary>
        /// The exception for a result that is not OK: a missing item, or the error the module met.
        /// </summary>
        public Exception GetExceptionByResult(RESULT_STATE result, Exception lastException)
        {
            if (result == RESULT_STATE.NOT_FOUND)
                return new EdbItmNotExists("Item not found");
            return lastException ?? new Exception("Database request failed: " + result);
        }

        /// <summary>
        /// The nest with the code, or null.
        /// </summary>
        public Nest GetNest(string code)
        {
            try
            {
                return new Nest(this, code);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }

        /// <summary>
        /// The price list with the external ID, or null.
        /// </summary>
        public PriceList GetPriceListByExternalID(string externalID)
        {
            try
            {
                return new PriceList(this, externalID);
            }
            catch (EdbItmNotExists)
            {
                return null;
            }
        }

        /// <summary>
        /// The languages of the active profile, except those signed as deleted.
        /// </summary>
        public Language[] GetEnabledLangs()
        {
            List<Language> res = new List<Language>();
            BasicCollection profileLanguages = ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
            for (int i = 0; i < profileLanguages.Count; i++)
            {
                BaseBusinessObject pl = profileLanguages[i] as BaseBusinessObject;
                if (!pl.IsSignedAsDeleted)
                    res.Add(pl.GetValue("Language") as Language);
            }
            return res.ToArray();
        }

        /// <summary>
        /// UniqueID to key of the stored objects of a class, for imports.
        /// </summary>
        public Hashtable GetIDsForExternalID(string typeName)
        {
            BusinessObjectConfig config = Config.GetObjectConfig(typeof(BusinessCore).Assembly.GetType("Quaretix.InShop.BusinessLayer." + typeName, true));
            return ReadIDs(config, config.FindColumn("UniqueID"), null, null);
        }

        public Hashtable GetISObjectIDsForExternalID(ISObjectTypeEnum isObjectType)
        {
            BusinessObjectConfig config = Config.GetObjectConfig(typeof(ISObject));
            return ReadIDs(config, config.FindColumn("UniqueID"), config.FindColumn("ISObjectType"), (int)isObjectType);
        }

        private Hashtable ReadIDs(BusinessObjectConfig config, MappedColumn uniqueID, MappedColumn typeColumn, object type)
        {
            Hashtable res = new Hashtable(StringComparer.OrdinalIgnoreCase);
            string sql = "SELECT " + uniqueID.Name + ", " + config.PrimaryKeyColumn.Name + " FROM " + config.Table;
            SqlParameter[] pars = new SqlParameter[0];
            if (typeColumn != null)
            {
                sql += " WHERE " + typeColumn.Name + " = @type";
                pars = new[] { new SqlParameter("@type", type) };
            }
            using (SqlDataReader reader = DBEngineMod.ExecuteReader(CommandType.Text, sql, pars))
                while (reader.Read())
                    if (!reader.IsDBNull(0) && !res.ContainsKey(reader.GetValue(0).ToString()))
                        res.Add(reader.GetValue(0).ToString(), reader.GetValue(1));
            return res;
        }
    }
}
