/*
 * Exception type with only a parameterless constructor, so no message.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EActiveLanguageNotSet : Exception
    {
        public EActiveLanguageNotSet() { }
    }
}
