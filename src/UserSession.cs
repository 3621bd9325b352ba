namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The user a BusinessCore works for; Int32.MinValue when nobody is logged in.
    /// </summary>
    public class UserSession
    {
        private Account _UserAccount;

        public int IDAccount { get; set; } = int.MinValue;

        /// <summary>
        /// The account of the user; setting it also sets IDAccount.
        /// </summary>
        public Account UserAccount
        {
            get { return _UserAccount != null && _UserAccount.IDAccount == IDAccount ? _UserAccount : null; }
            set
            {
                _UserAccount = value;
                IDAccount = value != null ? value.IDAccount : int.MinValue;
            }
        }
    }
}
