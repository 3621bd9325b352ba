using System;
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Shop objects found by their type and external ID.
    /// </summary>
    public partial class BusinessCore
    {
        public ISObjectType GetISObjectType(int idISObjectType)
        {
            return new ISObjectType(idISObjectType);
        }

        /// <summary>
        /// The object of the type with the external ID, or null when there is none or the type has no class.
        /// </summary>
        public ISObjectBase GetISObjectByExternalID(ISObjectType isObjectType, string externalID)
        {
            if (isObjectType == null || isObjectType.ObjectClass == null)
                return null;
            ConstructorInfo ctor = isObjectType.ObjectClass.GetConstructor(new[] { typeof(BusinessCore), typeof(string), typeof(int), typeof(bool) });
            if (ctor == null)
                return null;
            try
            {
                return (ISObjectBase)ctor.Invoke(new object[] { this, externalID, Int32.MinValue, true });
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException is EdbItmNotExists)
                    return null;
                throw e.InnerException;
            }
        }
    }
}
