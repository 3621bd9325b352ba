/*
 * Contract for deleting the files that belong to a business object, either blocking or as a task,
 * optionally with a reason string.
 */
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
  public interface IFileRemover
  {
    bool RemoveFiles(BaseBusinessObject owner);
    bool RemoveFiles(BaseBusinessObject owner, string Reason);
    Task<bool> RemoveFilesAsync(BaseBusinessObject owner, string Reason);
  }
}
