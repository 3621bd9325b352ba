using System.Collections.Generic;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Attributes already read for several objects, handed to a collection that makes its items from them.
    /// </summary>
    public class ObjectAttributesList : List<ObjectAttributes>
    {
    }
}
