namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Options of fulltext searching in collections.
    /// </summary>
    public class FulltextOptions
    {
    }
}
