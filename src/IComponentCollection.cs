/*
 * Counted, indexed list of components used in price calculation.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IComponentCollection
  {
    int Count {get;}
    ICompItemForPriceCalc this[int Index] { get; }
  }
}
