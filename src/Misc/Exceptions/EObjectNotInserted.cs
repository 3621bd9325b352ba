/*
 * Exception type built without arguments, so it carries no message.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EObjectNotInserted : Exception
    {
        public EObjectNotInserted() { }
    }
}
