namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// The filter and ordering a collection adds to its named query.
    /// </summary>
    public class DynamicQuery
    {
        public FilterRoot FilterRoot = new FilterRoot();
        public OrderingSet Ordering = new OrderingSet();
    }
}
