/*
 * Exception type whose only constructor takes a message string.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EPropertyRefinementExists : Exception
    {
        public EPropertyRefinementExists(string message) : base(message) { }
    }
}
