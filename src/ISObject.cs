using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The shared record of every shop object: its type, unique ID and deletion flag.
    /// </summary>
    public class ISObject : BaseBusinessObject
    {
        public ISObject(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
    }
}
