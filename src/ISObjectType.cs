using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A type of shop objects: its stored code and the class of its objects (null when the library has none).
    /// </summary>
    public class ISObjectType
    {
        public ISObjectType(int idISObjectType, Type objectType)
        {
            IDISObjectType = idISObjectType;
            ObjectType = objectType;
        }

        public int IDISObjectType { get; private set; }

        public Type ObjectType { get; private set; }
    }
}
