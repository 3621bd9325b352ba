/*
 * Looks up the file remover to use for a given object type.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
  public interface IGetFileRemover
  {
    IFileRemover GetFileRemover(Type type);
  }
}
