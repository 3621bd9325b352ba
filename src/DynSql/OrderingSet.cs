using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// The columns a query is ordered by, first to last.
    /// </summary>
    public class OrderingSet : List<KeyValuePair<ConstraintDef, bool>>
    {
        internal string ToSql()
        {
            List<string> parts = new List<string>();
            foreach (var o in this)
                parts.Add(o.Key.Column + (o.Value ? " DESC" : " ASC"));
            return string.Join(", ", parts);
        }
    }
}
