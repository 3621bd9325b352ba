/*
 * Exception type constructed solely from a caller-supplied message text.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EPrimaryObjectsNotAssigned : Exception
    {
        public EPrimaryObjectsNotAssigned(string message) : base(message) { }
    }
}
