namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Attributes already read for an object, handed to the object that takes them over.
    /// </summary>
    public class ObjectAttributes
    {
        public BaseAttributes Attributes;

        /// <summary>
        /// Attributes of the object's inner collections.
        /// </summary>
        public ObjectAttributesList children;
    }
}
