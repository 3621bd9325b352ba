/*
 * Validation contract for a single business object, as a test or a Validate call.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IObjectValidator
  {
    bool IsValid(BaseBusinessObject obj);
    void Validate(BaseBusinessObject obj);
  }
}
