/*
 * Delivery point that also carries a settable delivery type string.
 */
using System;

namespace Quaretix.InShop.Modules
{
  public interface IDeliveryPointWithGPS : IDeliveryPoint
  {
    String DeliveryType { get; set; }
  }
}
