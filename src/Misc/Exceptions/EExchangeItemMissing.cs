/*
 * Exception type carrying just the message passed to its constructor.
 */
using System;

namespace Quaretix.InShop.Misc.Exceptions
{
    public class EExchangeItemMissing : Exception
    {
        public EExchangeItemMissing(string message) : base(message) { }
    }
}
