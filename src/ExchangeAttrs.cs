using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Marks a property that data exchange (import and export) reads and writes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExchangeAttrs : Attribute
    {
        public ExchangeAttrs(bool exchanged)
        {
            Exchanged = exchanged;
        }

        public bool Exchanged { get; private set; }
    }
}
