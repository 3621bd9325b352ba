/*
 * Exception type whose single constructor takes the message text.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EConfigMissing : Exception
    {
        public EConfigMissing(string message) : base(message) { }
    }
}
