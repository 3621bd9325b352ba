/*
 * Kinds of product text change: language attribute insert at one, update, or language attribute
 * delete.
 */
namespace Quaretix.InShop.BusinessLayer.ProductTexts
{
  public enum EnumProductTextChange
  {
    LANGATTR_INSERT = 1,
    UPDATE,
    LANGATTR_DELETE
  }
}
