using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The constructor by which a collection makes a loaded product. Only this is written here: the collections of
    /// external resources and their usages name the product as their owner.
    /// </summary>
    public partial class Product : ISObjectBaseWithSetting
    {
        public Product(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
    }
}
