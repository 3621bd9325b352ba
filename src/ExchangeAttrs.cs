using System;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Marks a property that the data exchange (export/import) takes over; for a collection, the name of the
	/// property by which its items refer to their owner.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ExchangeAttrs : Attribute
	{
		public ExchangeAttrs(bool exchangeEnabled)
		{
			ExchangeEnabled = exchangeEnabled;
		}

		public ExchangeAttrs(bool exchangeEnabled, string ownerProperty)
			: this(exchangeEnabled)
		{
			OwnerProperty = ownerProperty;
		}

		public bool ExchangeEnabled { get; private set; }

		public string OwnerProperty { get; private set; }
	}
}
