namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A stored procedure of a business object, by kind (LoadBlob, SaveBlob, …) and the field it serves.
    /// </summary>
    public class SimpleProcedure
    {
        public string Type = string.Empty;
        public string Field = string.Empty;
        public string SqlName = string.Empty;

        /// <summary>
        /// The tables of the procedure's result, by the property they fill.
        /// </summary>
        public System.Collections.Generic.List<MicroCore.ObjectData.TableInfo> MappedTables = new System.Collections.Generic.List<MicroCore.ObjectData.TableInfo> { new MicroCore.ObjectData.TableInfo { Property = "this" } };
    }
}
