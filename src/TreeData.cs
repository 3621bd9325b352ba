/*
 * Value bundle of ordering, filter tree, selected fields, subqueries and a data list; copies share
 * the same SubQueries array.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
  public struct TreeData
  {
    public Quaretix.InShop.BusinessLayer.DynSql.OrderingSet Ordering;
    public Quaretix.InShop.BusinessLayer.DynSql.FilterRoot FilterRoot;
    public Quaretix.InShop.BusinessLayer.DynSql.SelectedFields SelectedFields;
    public SubQueryCollection[] SubQueries;
    public Quaretix.InShop.MicroCore.DataList Data;
  }
}
