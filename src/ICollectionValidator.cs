/*
 * Validation contract for a whole collection, as a boolean test or a Validate call.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface ICollectionValidator
  {
    bool IsValid(BasicCollection collection);
    void Validate(BasicCollection collection);
  }
}
