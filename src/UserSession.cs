namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The user a BusinessCore works for; Int32.MinValue when nobody is logged in.
    /// </summary>
    public class UserSession
    {
        public int IDAccount { get; set; } = int.MinValue;
    }
}
