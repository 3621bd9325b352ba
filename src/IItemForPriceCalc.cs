/*
 * Top-level price calculation item that also exposes its selected components.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IItemForPriceCalc: ISubItemForPriceCalc
  {
    IComponentCollection GetSelectedComponents();
  }
}
