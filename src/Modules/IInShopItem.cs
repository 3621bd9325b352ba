namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// An item of the shop that templates and modules reach by property paths.
    /// </summary>
    public interface IInShopItem
    {
    }
}
