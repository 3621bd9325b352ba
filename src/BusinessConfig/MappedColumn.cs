namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// One column of a business object's table and the attribute field (Property) it fills.
    /// </summary>
    public class MappedColumn
    {
        public string Name = string.Empty;
        public string LName = string.Empty;
        public string Property = string.Empty;
        public bool IsOptional;
        public bool Required;
        public bool IsPrimaryKey;
        /// <summary>
        /// The key is given by the database when the row is inserted.
        /// </summary>
        public bool IsIdentity;
        /// <summary>
        /// The database writes the column (a trigger or a procedure): the object's INSERT and UPDATE leave it out and read it back.
        /// </summary>
        public bool IsWrittenByDatabase;
        public string AssocPropertyByForeignKey = string.Empty;
        public bool IsNullableKey;
    }
}
