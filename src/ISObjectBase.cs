using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base of the shop objects that have an ISObject record.
    /// </summary>
    public abstract class ISObjectBase : BaseBusinessObject
    {
        protected ISObjectBase(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
    }
}
