/*
 * File remover that can also delete one file attached to a URLReference, either blocking or as a
 * task returning success.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
  public interface IURLReferenceFileRemover : IFileRemover
  {
    bool RemoveFile(URLReference reference, string fileName);
    Task<bool> RemoveFileAsync(URLReference reference, string fileName);
  }
}
