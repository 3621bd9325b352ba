using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The change log of an object, and where its entries come from.
    /// </summary>
    public class LogHolder
    {
        public static string GetComputerName()
        {
            return Environment.MachineName;
        }

        public static string GetUserName()
        {
            return Environment.UserName;
        }
    }
}
