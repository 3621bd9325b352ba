using System;
using System.Collections.Generic;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Attributes already read for several objects of one class.
    /// </summary>
    public class ObjectAttributesList : List<ObjectAttributes>
    {
        /// <summary>
        /// The business class of the objects.
        /// </summary>
        public Type ObjectType;
    }
}
