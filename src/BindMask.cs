using System.Reflection;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The properties that identify an item in an exchange, with their columns and the objects their keys refer to.
    /// </summary>
    public class BindMask
    {
        public PropertyInfo[] pInfos;
        public MappedColumn[] mpC;
        public PropertyInfo[] pAssocInfos;
        public ISObjectTypeEnum[] ISObjectTypes;
    }
}
