namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The identity of an item in an exchange.
    /// </summary>
    public class BaseIdentity
    {
    }
}
