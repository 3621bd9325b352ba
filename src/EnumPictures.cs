namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kinds of pictures of shop objects.
    /// </summary>
    public enum EnumPictures
    {
        UNDEFINED = 0,
        MANUFACTURERLOGO = 1
    }
}
