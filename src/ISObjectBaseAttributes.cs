using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Attributes of a shop object: the key of its ISObject record.
    /// </summary>
    public abstract class ISObjectBaseAttributes : BaseAttributes
    {
        public int IDISObject = INT_NULL_KEY;
    }
}
