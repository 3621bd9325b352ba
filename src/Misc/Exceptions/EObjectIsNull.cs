/*
 * Exception type whose one constructor passes a message to Exception.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EObjectIsNull : Exception
    {
        public EObjectIsNull(string message) : base(message) { }
    }
}
