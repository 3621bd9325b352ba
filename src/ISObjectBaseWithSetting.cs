using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Base of the shop objects that have their own setting holder.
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
            : base(inBusinessCore)
        {
            LoadByForeignKeys(new[] { "Code" }, new object[] { code });
        }

        protected ISObjectBaseWithSetting(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        protected ISObjectBaseWithSetting(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        protected ISObjectBaseWithSetting(int isObjectType, BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base(isObjectType, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }
    }
}
