using System.Data;
using System.Data.SqlClient;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
    /// <summary>
    /// Reads and writes of catalogue levels and their texts.
    /// </summary>
    public class LevelModule : BaseModule
    {
        public LevelModule(DBEngine dbEngine)
            : base(dbEngine)
        {
        }

        /// <summary>
        /// Runs the procedure for the texts of a level in a language and puts the row into data.Data.
        /// </summary>
        public RESULT_STATE ReadLevelLangAttrsByLevelAndLanguage(int IDLevel, int IDLanguage, string procedure, BaseData data)
        {
            return ReadObjectByParams(ref data, procedure, new[] { new SqlParameter("@intIDLevel", IDLevel), new SqlParameter("@intIDLanguage", IDLanguage) });
        }
    }
}
