using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Account groups loaded by a named query, optionally without the groups of one type.
    /// </summary>
    public class AccountGroupCollection : BasicCollection
    {
        private AccountGroup.EnumAccountGroupType? _ExcludeType;

        public AccountGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public AccountGroupCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        /// <summary>
        /// Groups of this type are not read; set it before the items are read.
        /// </summary>
        public AccountGroup.EnumAccountGroupType ExcludeType
        {
            get { return _ExcludeType ?? default(AccountGroup.EnumAccountGroupType); }
            set
            {
                _ExcludeType = value;
                WhereFilterValue v = DynamicSql.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("AccountGroupType"));
                v.CompareOperator = EnumCompareOperator.NE;
                v.Value = (short)value;
            }
        }

        public new AccountGroup this[int index]
        {
            get { return (AccountGroup)GetObject(index); }
        }
    }
}
