using System.Collections.Generic;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// The rows of one query result.
    /// </summary>
    public class DataList : List<ObjectData>
    {
    }
}
