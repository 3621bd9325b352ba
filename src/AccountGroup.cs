/*
 * Holds an account group's key, name and type, reads the row on first access to a value, and
 * tracks each change. On save it counts the group against the licence limit before the base class
 * writes the row. The previous Type value kept by the setter lets the count tell a change from
 * access group to customer group apart from other updates.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A group of accounts: a customer group with its prices and discounts, or an access group.
    /// </summary>
    public class AccountGroup : ISObjectBase
    {
        class AccountGroupAttributes : ISObjectBaseAttributes
        {
            public int IDAccountGroup = INT_NULL_KEY;
            public string Name = String.Empty;
            /// <summary>
            /// Stored as a short and read back as EnumAccountGroupType: 0 is a customer group and 1
            /// is an access group.
            /// </summary>
            public short Type = 0;

            public override int GetPrimaryKey()
            {
                return IDAccountGroup;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDAccountGroup = Value;
            }
        }

        AccountGroupAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new AccountGroupAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public AccountGroup(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public AccountGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Passes the object type ACCOUNTGROUP to the base class, together with the external ID and
        /// the nest.
        /// </summary>
        public AccountGroup(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.ACCOUNTGROUP, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public AccountGroup(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.ACCOUNTGROUP, inBusinessCore)
        {
        }

        public int IDAccountGroup
        {
            get { return _Attributes.IDAccountGroup; }
        }

        public string Name
        {
            get
            {
                CheckAttributes();
                return _Attributes.Name;
            }
            // When the value differs, SetAttrribute records the first old value under the name
            // Name and marks an unchanged object as updated.
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }

        public enum EnumAccountGroupType
        {
            CUSTOMERGROUP = 0,
            /// <summary>
            /// A group that only grants access; the licence does not count it.
            /// </summary>
            ACCESSGROUP = 1
        }

        public EnumAccountGroupType Type
        {
            get
            {
                CheckAttributes();
                // A stored number outside the enum gives an undefined enum value without an error.
                return (EnumAccountGroupType)_Attributes.Type;
            }
            set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, (short)value); }
        }

        /// <summary>
        /// Adding and deleting groups, and making an access group a customer group, is counted against the licence
        /// limit of account groups.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // The count runs before the row is written, while the save state and the previous
            // values still show what changed.
            CountForRestrictions();
            base.SaveAttrs(CheckVersion);
        }

        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            CountForRestrictions();
            await base.SaveAttrsAsync(CheckVersion);
        }

        private void CountForRestrictions()
        {
            // The previous values keep only the first old value since the last save. So changing
            // Type from 1 to 0 counts an added group, while changing it from 0 to 1 and back to 0
            // leaves a previous value of 0 and counts nothing. An unchanged Type gives null and no
            // count.
            if (_SaveState == EnumSaveState.INSERTED)
                BusinessCore.IncAddedCountOrRefuse(_BusinessCore.AccountGroupCountValidator, this);
            else if (IsSignedAsDeleted)
            {
                // only a group the limit counts frees a place: a customer group that is not built in
                if (Type != EnumAccountGroupType.ACCESSGROUP && !ISObject.BuiltIn)
                    _BusinessCore.AccountGroupCountValidator.IncDeletedCount(this);
            }
            else if (Type != EnumAccountGroupType.ACCESSGROUP && (short?)GetPrevValue("Type") == (short)EnumAccountGroupType.ACCESSGROUP)
                BusinessCore.IncAddedCountOrRefuse(_BusinessCore.AccountGroupCountValidator, this);
        }
    }
}
