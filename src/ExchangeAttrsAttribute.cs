using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Marks a property for the data exchange.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExchangeAttrsAttribute : Attribute
    {
        public ExchangeAttrsAttribute(bool exchange)
        {
            Exchange = exchange;
        }

        /// <summary>
        /// Whether the property is exchanged.
        /// </summary>
        public bool Exchange { get; private set; }
    }
}
