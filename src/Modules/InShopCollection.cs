namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Items by index, as templates and property paths read them.
    /// </summary>
    public abstract class InShopCollection
    {
        public abstract int Count { get; }
        public abstract object this[int itemIndex] { get; }
    }
}
