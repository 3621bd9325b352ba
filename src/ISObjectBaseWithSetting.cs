using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base of the shop objects that keep a setting holder (IDSettingHolder in their attributes).
    /// </summary>
    public abstract class ISObjectBaseWithSetting : ISObjectBase
    {
        protected ISObjectBaseWithSetting(int isObjectType, BusinessCore inBusinessCore)
            : base(isObjectType, inBusinessCore)
        {
        }

        protected ISObjectBaseWithSetting(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// The object of the type with the code; throws EdbItmNotExists when there is none.
        /// </summary>
        protected ISObjectBaseWithSetting(int isObjectType, BusinessCore inBusinessCore, string code)
            : base(isObjectType, inBusinessCore)
        {
            LoadByForeignKeys(new[] { "Code" }, new object[] { code });
        }

        protected ISObjectBaseWithSetting(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        protected ISObjectBaseWithSetting(int isObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(isObjectType, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }
    }
}
