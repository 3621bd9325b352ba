namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// The top of a filter tree: its groups all hold (AND).
    /// </summary>
    public class FilterRoot : FilterBindOperator
    {
        public FilterRoot() : base(EnumBindOperator.AND)
        {
        }
    }
}
