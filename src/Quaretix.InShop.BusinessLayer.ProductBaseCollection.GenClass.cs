/*
 * Declares a collection type that adds only a parameterless constructor to BasicCollection.
 */
namespace Quaretix.InShop.BusinessLayer
{
	public class ProductBaseCollection : BasicCollection
	{

		#region constructor

		public ProductBaseCollection()
		{
		}

		#endregion constructor
	}
}
