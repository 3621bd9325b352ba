using System.Collections.Generic;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// The rows that a subquery of a query tree gave.
    /// </summary>
    public class SubQueryCollection : List<DataList>
    {
    }
}
