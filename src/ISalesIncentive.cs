using System;

namespace Quaretix.InShop.BusinessLayer
{
  /// <summary>
  /// A discount or benefit offered to a customer, stored as JSON.
  /// </summary>
  public interface ISalesIncentive 
  {
    string guid { get; }
    EnumIncentiveType IncentiveType { get; set; }
    bool Enabled { get; set; }
    DateTime CreatedOn { get; set; }
    bool ManuallyAssigned { get; set; }
    double DiscountValue { get; set; }
    double DiscountValueWithVat { get; set; }
    double DiscountPercent { get; set; } // in the range 0 .. 100
    Currency Currency { get; set; }
    EnumCartEquality RequiredCartEquality { get; set; }
    DeliveryMethod FreeDeliveryMethod { get; }
    DeliveryMethod[] FreeDeliveryMethods { get; }

    ICartContentAnalyzer GetForCartContent();
    double ForCartPrice { get; }
    double ForCartPriceWithVat { get; }

    /// <summary>
    /// Validity in hours; ValidTo takes precedence when both are set.
    /// </summary>
    int? ValidHours { get; }

    DateTime? ValidTo { get; } // takes precedence over ValidHours.
    bool IsValid { get; } // false when ValidTo has value and is in past or when Enabled == false
    bool WasSent { get; }

    bool IsValidForCart { get; } // uses GetForCartContent to determine whether the incentive should be applied
    bool Prolonged { get; set; }

    string ToJSONString();
    /// <summary>
    /// Creates a new incentive from JSON written by ToJSONString.
    /// </summary>
    ISalesIncentive CreateFromJSON(BusinessCore core, string json);
  }
}
