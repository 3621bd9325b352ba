/*
 * File remover that can also delete one picture of a Product, chosen by file name and picture
 * kind.
 */
using Quaretix.InShop.BusinessLayer.GPSR;

namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
  public interface IProductPictureRemover : IFileRemover
  {
    void RemovePicture(Product product, string fileName, BusinessCore.EnumProductPicture type);
  }
}
