/*
 * Stored fields of one delivery method on an order: names, shipping code, delivery point, VAT
 * rates, prices with and without VAT, state and dates. Nothing here computes the prices from each
 * other.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Stored fields of a delivery method attached to an order.
    /// </summary>
    public class OrderDeliveryMethodAttributes : ISObjectBaseAttributes
    {
        public int IDOrderDeliveryMethod = INT_NULL_KEY;
        public int IDOrder = INT_NULL_KEY;
        public int IDDeliveryMethod = INT_NULL_KEY;
        public string NameForCust = String.Empty;
        public string ShippingCode = String.Empty;
        public string NameForMerch = String.Empty;
        public string PackagesInfo = String.Empty;
        public string IDDeliveryPoint = String.Empty;
        public string DeliveryPointName = String.Empty;
        public string DeliveryDetails = String.Empty;
        public string DeliveryOption = String.Empty;
        /// <summary>
        /// Rates and prices are plain doubles; the net and gross values are stored side by side and
        /// are not kept in step here.
        /// </summary>
        public double PostageVATRate = 0;
        public double PackingVATRate = 0;
        public double PostagePrice = 0;
        public double PostagePriceWithVAT = 0;
        public double PackingPrice = 0;
        public double PackingPriceWithVAT = 0;
        public double SumPrice = 0;
        public double SumPriceWithVAT = 0;
        /// <summary>
        /// Numeric delivery state, written to the order's log as a number with a readable name.
        /// </summary>
        public short DeliveryState = 0;
        public bool OriginallyConfirmedByCustomer = false;
        public bool DeliveryCancelled = false;
        /// <summary>
        /// DATETIME_NULL_VALUE means not delivered or not cancelled yet.
        /// </summary>
        public DateTime DeliveredOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime CancelledOn = DBEngine.DATETIME_NULL_VALUE;

        public override int GetPrimaryKey()
        {
            return IDOrderDeliveryMethod;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDOrderDeliveryMethod = Value;
        }
    }
}
