using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Marks a property that the data exchange reads and writes; a collection names the class that owns its
    /// items, the property that reaches that owner and the method that creates the owner when it is missing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExchangeAttrsAttribute : Attribute
    {
        public ExchangeAttrsAttribute(bool exchangeEnabled)
        {
            ExchangeEnabled = exchangeEnabled;
        }

        public ExchangeAttrsAttribute(bool exchangeEnabled, string ownerType)
            : this(exchangeEnabled)
        {
            OwnerType = ownerType;
        }

        public ExchangeAttrsAttribute(bool exchangeEnabled, string ownerType, string ownerProperty)
            : this(exchangeEnabled, ownerType)
        {
            OwnerProperty = ownerProperty;
        }

        public bool ExchangeEnabled { get; private set; }
        public string OwnerType { get; private set; }
        public string OwnerProperty { get; private set; }
        public string CreateCollectionMethod { get; set; }
    }
}
