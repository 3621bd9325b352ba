/*
 * Exception type that can be created with or without a message.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EPropertyNotFound : Exception
    {
        public EPropertyNotFound() { }
        public EPropertyNotFound(string message) : base(message) { }
    }
}
