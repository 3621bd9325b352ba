using System;
using System.Linq;
using System.Reflection;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Shop objects by their type and external ID, and the address of the application.
    /// </summary>
    public partial class BusinessCore
    {
        /// <summary>
        /// The absolute address of the shop application, for the URLs of its objects.
        /// </summary>
        public UrlPath UrlPath { get; set; }

        /// <summary>
        /// The type of the code; its class is the shop object class named as the ISObjectTypeEnum member.
        /// </summary>
        public ISObjectType GetISObjectType(int idISObjectType)
        {
            string name = Enum.GetName(typeof(ISObjectTypeEnum), idISObjectType);
            Type objectType = name == null ? null : typeof(ISObjectBase).Assembly.GetTypes().FirstOrDefault(t =>
                t.IsSubclassOf(typeof(ISObjectBase)) && !t.IsAbstract && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
            return new ISObjectType(idISObjectType, objectType);
        }

        /// <summary>
        /// The object of the type with the external ID, by its class's constructor (BusinessCore, externalID, nestID,
        /// invokeErrorOnMissing); null when there is none.
        /// </summary>
        public ISObjectBase GetISObjectByExternalID(ISObjectType isObjectType, string externalID)
        {
            if (isObjectType == null || isObjectType.ObjectType == null)
                return null;
            try
            {
                return (ISObjectBase)Activator.CreateInstance(isObjectType.ObjectType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, new object[] { this, externalID, Int32.MinValue, true }, null);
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
