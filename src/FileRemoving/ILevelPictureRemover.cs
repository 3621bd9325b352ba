/*
 * File remover that can also delete a single picture of a Level, chosen by file name and picture
 * kind, with or without a reason.
 */
using Quaretix.InShop.BusinessLayer.GPSR;

namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
  public interface ILevelPictureRemover : IFileRemover
  {
    void RemovePicture(Level level, string fileName, BusinessCore.EnumProductPicture type);
    void RemovePicture(Level level, string fileName, BusinessCore.EnumProductPicture type, string reason);
  }
}
