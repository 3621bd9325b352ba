/*
 * Exception type with a parameterless constructor only, carrying no message.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class ENullObject : Exception
    {
        public ENullObject() { }
    }
}
