using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// The fields a query returns, by name.
    /// </summary>
    public class SelectedFields : List<string>
    {
    }
}
