/*
 * Exception type built from a message, optionally wrapping the causing inner exception.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EAttributesMissing : Exception
    {
        public EAttributesMissing(string message) : base(message) { }
        public EAttributesMissing(string message, Exception inner) : base(message, inner) { }
    }
}
