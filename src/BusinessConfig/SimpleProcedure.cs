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
    }
}
