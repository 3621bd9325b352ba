/*
 * Presents the items of a BasicCollection as Account objects; both constructors only pass their
 * arguments on.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class AccountCollection : BasicCollection
    {
        public AccountCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public AccountCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// Hides the base indexer; an item that is not an Account throws InvalidCastException.
        /// </summary>
        public new Account this[int index]
        {
            get { return (Account)GetObject(index); }
        }
    }
}
