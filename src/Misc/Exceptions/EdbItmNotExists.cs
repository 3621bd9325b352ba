/*
 * Exception type carrying just the message given at construction.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EdbItmNotExists : Exception
    {
        public EdbItmNotExists(string message) : base(message) { }
    }
}
