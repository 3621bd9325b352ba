using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A level (catalogue section) of the shop. Only the type is written here: the collections of external
    /// resources and their usages name it as their owner.
    /// </summary>
    public class Level : ISObjectBase
    {
        public Level(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
    }
}
