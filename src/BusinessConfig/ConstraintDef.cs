namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A named condition that collections filter and order by: the column it tests and the column's SQL type.
    /// </summary>
    public class ConstraintDef
    {
        public string Name = string.Empty;
        public string Column = string.Empty;
        public string ConstraintType = string.Empty;
    }
}
