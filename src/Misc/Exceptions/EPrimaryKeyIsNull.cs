/*
 * Exception type carrying only the message handed to its constructor.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EPrimaryKeyIsNull : Exception
    {
        public EPrimaryKeyIsNull(string message) : base(message) { }
    }
}
