using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A type of shop objects: its ISObjectTypeEnum value and the class of its objects (null when the library
    /// has no class of that name).
    /// </summary>
    public class ISObjectType
    {
        public ISObjectType(int idISObjectType)
        {
            IDISObjectType = idISObjectType;
            ObjectClass = typeof(ISObjectType).Assembly.GetType(typeof(ISObjectType).Namespace + "." + ((ISObjectTypeEnum)idISObjectType).ToString(), false, true);
        }

        public int IDISObjectType { get; private set; }

        public Type ObjectClass { get; private set; }
    }
}
