/*
 * Links a product with the component group it belongs to.
 */
namespace Quaretix.InShop.BusinessLayer
{
  public interface IComponentInComponentGroup 
  {
	  Product Product { get; } 
	  ComponentGroup ComponentGroup { get; }
  }
}
