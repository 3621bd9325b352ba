/*
 * Counting validator capped at MaxAllowedCount, updated as objects are added, edited or deleted.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IMaxCountValidator
  {
    int MaxAllowedCount { get; }
    bool IsValid();
    void IncAddedCount(BaseBusinessObject obj);
    void OnEdited(BaseBusinessObject obj);
    void IncDeletedCount(BaseBusinessObject obj);
  }
}
