using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A business object that can be saved asynchronously.
    /// </summary>
    public interface ISaveAsyncBusinessObject
    {
        Task SaveAsync();
    }
}
