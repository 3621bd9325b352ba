/*
 * Exception type created with a message; nothing else is stored.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class OrderMissingException : Exception
    {
        public OrderMissingException(string message) : base(message) { }
    }
}
