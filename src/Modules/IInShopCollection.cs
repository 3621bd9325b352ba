namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// A collection of shop items.
    /// </summary>
    public interface IInShopCollection
    {
    }
}
