namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A named query of a collection: its SQL, the class of its items, the column that links the items to the
    /// collection's owner and the default ordering.
    /// </summary>
    public class QueryConfig
    {
        public string Name = string.Empty;
        public string ObjectName = string.Empty;
        public string Sql = string.Empty;
        public string OwnerColumn = string.Empty;
        public string OrderBy = string.Empty;
    }
}
