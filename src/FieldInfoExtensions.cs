using System.Reflection;

namespace Quaretix.InShop.BusinessLayer
{
    public static class FieldInfoExtensions
    {
        /// <summary>
        /// The lower-case name of an attribute field, as the config looks it up.
        /// </summary>
        public static string GetFieldLName(this FieldInfo fieldInfo)
        {
            return fieldInfo.Name.ToLower();
        }
    }
}
