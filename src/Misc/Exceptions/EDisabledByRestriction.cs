/*
 * Exception type that is created only with a caller-given message.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EDisabledByRestriction : Exception
    {
        public EDisabledByRestriction(string message) : base(message) { }
    }
}
