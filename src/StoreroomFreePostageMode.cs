/*
 * When a storeroom gives free postage: never, always, or WHENONSTORE.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public enum StoreroomFreePostageMode
  {
    NEVER,
    ALWAYS,
    WHENONSTORE
  }
}
