/*
 * Holds one delivery choice attached to an order: names for the customer and the merchant,
 * postage, packing and total prices with and without VAT, delivery state, cancellation and
 * delivery dates, and a packed option string. Every property reads and writes one
 * OrderDeliveryMethodAttributes instance through the base class's CheckAttributes and
 * SetAttrribute helpers. Changes to the shipping code, delivery state and cancellation flag are
 * also logged on the owning Order, which raises a flag that makes SaveAttrs save that Order after
 * this object. Prices can be converted to another currency in place, and the option string can be
 * queried by name.
 */
using System;
using System.Collections;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.BaseElements;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    public class OrderDeliveryMethod : ISObjectBase
    {
        #region Atributes
        /// <summary>
        /// Reads the key straight from the attribute store without calling CheckAttributes, unlike
        /// the other getters.
        /// </summary>
        public int IDOrderDeliveryMethod
        {
            get
            {
                return _Attributes.IDOrderDeliveryMethod;
            }
        }

        [ExchangeAttrs(true)]
        public string NameForCust
        {
            get
            {
                CheckAttributes("NameForCust");
                return _Attributes.NameForCust;
            }
            set
            {
                _Attributes.NameForCust = SetAttrribute(ref _Attributes.NameForCust, value);
            }
        }

        [ExchangeAttrs(true)]
        public string ShippingCode
        {
            get
            {
                CheckAttributes("ShippingCode");
                return _Attributes.ShippingCode;
            }
            set
            {
                CheckAttributes("ShippingCode");
                var oldValue = _Attributes.ShippingCode;
                // A change is logged on the Order only when the value really differs and the
                // object is not freshly inserted, so the first value of a new delivery is not
                // recorded as a change; _stateLogged then makes SaveAttrs persist the Order as
                // well.
                if ((oldValue != value) && (SaveState != EnumSaveState.INSERTED))
                {
                    Order.LogDeliveryShippingCodeChange(_BusinessCore.LogSourceType, oldValue, value);
                    _stateLogged = true;
                }
                _Attributes.ShippingCode = SetAttrribute(ref _Attributes.ShippingCode, value);
            }
        }


        [ExchangeAttrs(true)]
        public string NameForMerch
        {
            get
            {
                CheckAttributes("NameForMerch");
                return _Attributes.NameForMerch;
            }
            set
            {
                _Attributes.NameForMerch = SetAttrribute(ref _Attributes.NameForMerch, value);
            }
        }

        [ExchangeAttrs(true)]
        public Double PostageVATRate
        {
            get
            {
                CheckAttributes("PostageVATRate");
                return _Attributes.PostageVATRate;
            }
            set
            {
                _Attributes.PostageVATRate = SetAttrribute(ref _Attributes.PostageVATRate, value);
            }
        }

        [ExchangeAttrs(true)]
        public Double PackingVATRate
        {
            get
            {
                CheckAttributes("PackingVATRate");
                return _Attributes.PackingVATRate;
            }
            set
            {
                _Attributes.PackingVATRate = SetAttrribute(ref _Attributes.PackingVATRate, value);
            }
        }

        [ExchangeAttrs(true)]
        public Double PostagePrice
        {
            get
            {
                CheckAttributes("PostagePrice");
                return _Attributes.PostagePrice;
            }
            set
            {
                _Attributes.PostagePrice = SetAttrribute(ref _Attributes.PostagePrice, value);
            }
        }

        [ExchangeAttrs(true)]
        public Double PostagePriceWithVAT
        {
            get
            {
                CheckAttributes("PostagePriceWithVAT");
                return _Attributes.PostagePriceWithVAT;
            }
            set
            {
                _Attributes.PostagePriceWithVAT = SetAttrribute(ref _Attributes.PostagePriceWithVAT, value);
            }
        }

        [ExchangeAttrs(true)]
        public Double PackingPrice
        {
            get
            {
                CheckAttributes("PackingPrice");
                return _Attributes.PackingPrice;
            }
            set
            {
                _Attributes.PackingPrice = SetAttrribute(ref _Attributes.PackingPrice, value);
            }
        }


        [ExchangeAttrs(true)]
        public Double PackingPriceWithVAT
        {
            get
            {
                CheckAttributes("PackingPriceWithVAT");
                return _Attributes.PackingPriceWithVAT;
            }
            set
            {
                _Attributes.PackingPriceWithVAT = SetAttrribute(ref _Attributes.PackingPriceWithVAT, value);
            }
        }

        [ExchangeAttrs(true)]
        public Double SumPrice
        {
            get
            {
                CheckAttributes("SumPrice");
                return _Attributes.SumPrice;
            }
            set
            {
                _Attributes.SumPrice = SetAttrribute(ref _Attributes.SumPrice, value);
            }
        }

        [ExchangeAttrs(true)]
        public Double SumPriceWithVAT
        {
            get
            {
                CheckAttributes("SumPriceWithVAT");
                return _Attributes.SumPriceWithVAT;
            }
            set
            {
                _Attributes.SumPriceWithVAT = SetAttrribute(ref _Attributes.SumPriceWithVAT, value);
            }
        }

        [ExchangeAttrs(true)]
        public Int16 DeliveryState
        {
            get
            {
                CheckAttributes("DeliveryState");
                return _Attributes.DeliveryState;
            }
            set
            {
                CheckAttributes("DeliveryState");
                // The old value is read before the assignment so that the log entry and both state
                // names describe the transition; unlike ShippingCode, this is logged even for an
                // inserted object.
                Int16 oldValue = _Attributes.DeliveryState;
                if (oldValue != value)
                {
                    String oldValueName = _BusinessCore.getDeliveryStateName((Quaretix.InShop.MicroCore.BaseElements.EnumDeliveryState)oldValue);
                    String newValueName = _BusinessCore.getDeliveryStateName((Quaretix.InShop.MicroCore.BaseElements.EnumDeliveryState)value);

                    Order.LogDeliveryStateChange(_BusinessCore.LogSourceType, oldValue, oldValueName, value, newValueName);
                    _stateLogged = true;

                    //automaticke nastaveni datumu
                    if (value == 4)
                    {
                        // Moving to state 4 sets DeliveredOn to the current time only when no date
                        // is held yet (DBEngine.DATETIME_NULL_VALUE), so a date entered earlier is
                        // kept; moving away from 4 leaves the date in place.
                        if (DeliveredOn == DBEngine.DATETIME_NULL_VALUE)
                            DeliveredOn = DateTime.Now;
                    }
                }
                _Attributes.DeliveryState = SetAttrribute(ref _Attributes.DeliveryState, value);
            }
        }

        [ExchangeAttrs(true)]
        public String PackagesInfo
        {
            get
            {
                CheckAttributes("PackagesInfo");
                return _Attributes.PackagesInfo;
            }
            set
            {
                _Attributes.PackagesInfo = SetAttrribute(ref _Attributes.PackagesInfo, value);
            }
        }

        [ExchangeAttrs(true)]
        public Boolean OriginallyConfirmedByCustomer
        {
            get
            {
                CheckAttributes("OriginallyConfirmedByCustomer");
                return _Attributes.OriginallyConfirmedByCustomer;
            }
            set
            {
                _Attributes.OriginallyConfirmedByCustomer = SetAttrribute(ref _Attributes.OriginallyConfirmedByCustomer, value);
            }
        }

        [ExchangeAttrs(true)]
        public Boolean DeliveryCancelled
        {
            get
            {
                CheckAttributes("DeliveryCancelled");
                return _Attributes.DeliveryCancelled;
            }
            set
            {
                CheckAttributes("DeliveryCancelled");
                // When the flag already has the requested value, nothing is stored or logged.
                if (_Attributes.DeliveryCancelled != value)
                {
                    _Attributes.DeliveryCancelled = SetAttrribute(ref _Attributes.DeliveryCancelled, value);

                    // Cancelling fills CancelledOn only if it still holds the null sentinel;
                    // un-cancelling does not clear the date, and the log entry records the new
                    // flag value either way.
                    if (value && (CancelledOn == DBEngine.DATETIME_NULL_VALUE))
                        CancelledOn = DateTime.Now;

                    Order.LogDeliveryCancelled(_BusinessCore.LogSourceType, value);
                    _stateLogged = true;
                }
            }
        }

        /// <summary>
        /// The same field is also written by the Order setter through SetProperty's ref argument.
        /// </summary>
        public Int32 IDOrder
        {
            get
            {
                CheckAttributes("IDOrder");
                return _Attributes.IDOrder;
            }
            set
            {
                _Attributes.IDOrder = SetAttrribute(ref _Attributes.IDOrder, value);
            }
        }

        public Int32 IDDeliveryMethod
        {
            get
            {
                CheckAttributes("IDDeliveryMethod");
                return _Attributes.IDDeliveryMethod;
            }
            set
            {
                _Attributes.IDDeliveryMethod = SetAttrribute(ref _Attributes.IDDeliveryMethod, value);
            }
        }

        public String IDDeliveryPoint
        {
            get
            {
                CheckAttributes("IDDeliveryPoint");
                return _Attributes.IDDeliveryPoint;
            }
            set
            {
                _Attributes.IDDeliveryPoint = SetAttrribute(ref _Attributes.IDDeliveryPoint, value);
            }
        }

        public String DeliveryPointName
        {
            get
            {
                CheckAttributes("DeliveryPointName");
                return _Attributes.DeliveryPointName;
            }
            set
            {
                _Attributes.DeliveryPointName = SetAttrribute(ref _Attributes.DeliveryPointName, value);
            }
        }

        public String DeliveryDetails
        {
            get
            {
                CheckAttributes("DeliveryDetails");
                return _Attributes.DeliveryDetails;
            }
            set
            {
                _Attributes.DeliveryDetails = SetAttrribute(ref _Attributes.DeliveryDetails, value);
            }
        }

        public String DeliveryOption
        {
            get
            {
                CheckAttributes("DeliveryOption");
                return _Attributes.DeliveryOption;
            }
            set
            {
                _Attributes.DeliveryOption = SetAttrribute(ref _Attributes.DeliveryOption, value);
            }
        }

        /// <summary>
        /// Filled by the DeliveryState setter when state 4 is set and no date is stored yet.
        /// </summary>
        public DateTime DeliveredOn
        {
            get
            {
                CheckAttributes("DeliveredOn");
                return _Attributes.DeliveredOn;
            }
            set
            {
                _Attributes.DeliveredOn = SetAttrribute(ref _Attributes.DeliveredOn, value, "DeliveredOn");
            }
        }

        /// <summary>
        /// Filled by the DeliveryCancelled setter when the flag turns true and no date is stored
        /// yet.
        /// </summary>
        public DateTime CancelledOn
        {
            get
            {
                CheckAttributes("CancelledOn");
                return _Attributes.CancelledOn;
            }
            set
            {
                _Attributes.CancelledOn = SetAttrribute(ref _Attributes.CancelledOn, value, "CancelledOn");
            }
        }

        #endregion

        /// <summary>
        /// Backing store for every attribute property; the base class reaches it through the
        /// Attributes override, and MultiplyPricesWithRate writes its fields directly.
        /// </summary>
        private OrderDeliveryMethodAttributes _Attributes = new OrderDeliveryMethodAttributes();

        #region Associations
        public Order Order
        {
            get
            {
                // Passes the cached _Order and IDOrder to GetPropertyValue and caches the result,
                // so later reads go through the same cached field.
                return _Order = (Order)GetPropertyValue("Order", _Order, IDOrder);
            }
            set
            {
                // A delivery must belong to an order, so null is rejected with
                // OrderMissingException before anything changes; the internal constructor relies
                // on this.
                if (value == null) throw new OrderMissingException("OrderDeliveryMethod: Order cannot be empty!");
                // SetProperty returns the object to cache and writes value.IDOrder into
                // _Attributes.IDOrder.
                _Order = (Order)SetProperty(_Order, value, ref _Attributes.IDOrder, value == null ? Int32.MinValue : value.IDOrder);
            }
        }

        Order _Order = null;

        [ExchangeAttrs(true)]
        public DeliveryMethod DeliveryMethod
        {
            get
            {
                return _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);
            }
            set
            {
                // Unlike Order, null is accepted here and stores Int32.MinValue as
                // IDDeliveryMethod.
                _DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value == null ? Int32.MinValue : value.IDDeliveryMethod);
            }
        }

        DeliveryMethod _DeliveryMethod = null;


        #endregion

        /// <summary>
        /// Loads by primary key, by external ID within a nest (optionally raising an error when it
        /// is missing), or from ObjectData under a property name, or creates a new object; all
        /// delegate to the base class.
        /// </summary>
        public OrderDeliveryMethod(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey) { }
        public OrderDeliveryMethod(BusinessCore inBusinessCore, String inExternalID, Int32 NestID, Boolean InvokeErrorOnMissing) : base(EnumISObject.ORDERDELIVERYMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing) { }
        public OrderDeliveryMethod(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, String Property) : base(inBusinessCore, Data, Property) { }
        public OrderDeliveryMethod(BusinessCore inBusinessCore) : base(EnumISObject.ORDERDELIVERYMETHOD, inBusinessCore) { }

        /// <summary>
        /// Assigning Order first means a null order throws before DeliveryMethod is set.
        /// </summary>
        internal OrderDeliveryMethod(BusinessCore inBusinessCore, Order order, DeliveryMethod deliveryMethod)
            : base(EnumISObject.ORDERDELIVERYMETHOD, inBusinessCore)
        {
            Order = order;
            DeliveryMethod = deliveryMethod;
        }

        /// <summary>
        /// Lists the states the delivery may still move to from its current DeliveryState: state 0
        /// offers four, each of 1, 2 and 3 offers one fewer, and 4 or any value outside 0 to 4
        /// gives an empty array. For example, at state 2 the result is ONTHEROAD and DELIVERED.
        /// </summary>
        public Quaretix.InShop.MicroCore.BaseElements.EnumDeliveryState[] AvalaibleDeliveryStates()
        {
            ArrayList _DeliveryStates = new ArrayList();

            switch (DeliveryState)
            {
                case 0:
                    _DeliveryStates.Add(EnumDeliveryState.WAITINGFOREXPEDITION);
                    _DeliveryStates.Add(EnumDeliveryState.EXPEDITED);
                    _DeliveryStates.Add(EnumDeliveryState.ONTHEROAD);
                    _DeliveryStates.Add(EnumDeliveryState.DELIVERED);
                    break;
                case 1:
                    _DeliveryStates.Add(EnumDeliveryState.EXPEDITED);
                    _DeliveryStates.Add(EnumDeliveryState.ONTHEROAD);
                    _DeliveryStates.Add(EnumDeliveryState.DELIVERED);
                    break;
                case 2:
                    _DeliveryStates.Add(EnumDeliveryState.ONTHEROAD);
                    _DeliveryStates.Add(EnumDeliveryState.DELIVERED);
                    break;
                case 3:
                    _DeliveryStates.Add(EnumDeliveryState.DELIVERED);
                    break;
                case 4:
                    //nelze zadne zmenit

                    break;
            }

            // ToArray with the element type builds a typed array that can be cast to
            // EnumDeliveryState[].
            return (EnumDeliveryState[])_DeliveryStates.ToArray(typeof(EnumDeliveryState));
        }

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// After the base class saves this object's attributes, the owning Order is saved too, but
        /// only when it is loaded in memory, a change was logged on it, it is in UPDATED state and
        /// this delivery is the object whose save started the operation; when another object
        /// started the save, the Order is not saved from here.
        /// </summary>
        protected override void SaveAttrs(Boolean CheckVersion)
        {
            base.SaveAttrs (CheckVersion);

            if (_Order != null && _stateLogged && _Order.ISObject.SaveState == EnumSaveState.UPDATED && _BusinessCore.MainSavingObject == this)
            {
                _Order.Save(CheckVersion);
            }

        }

        /// <summary>
        /// Set by the ShippingCode, DeliveryState and DeliveryCancelled setters whenever they log
        /// on the Order; read by SaveAttrs.
        /// </summary>
        private bool _stateLogged = false;

        /// <summary>
        /// Returning false tells the XML loading code that this object is not saved while it is
        /// loaded under a parent.
        /// </summary>
        internal override Boolean CanSaveInLoadFromXml(BaseBusinessObject parent)
        {
            return false;
        }



        /// <summary>
        /// Converts all six stored prices in place by multiplying each by rate and rounding it for
        /// targetCurrency; the VAT rates stay unchanged. Values go straight into _Attributes, so
        /// the property setters and their SetAttrribute calls do not run. Example: a rate of 25
        /// turns a PostagePrice of 4.0 into 100.0 before rounding. Because each price is rounded on
        /// its own, SumPrice afterwards may differ from the rounded parts added together.
        /// </summary>
        internal void MultiplyPricesWithRate(double rate, Currency targetCurrency)
        {
            // Called once up front without a name, instead of once per field as the getters do.
            CheckAttributes();

            _Attributes.PackingPrice = roundPrice(_Attributes.PackingPrice*rate, targetCurrency);
            _Attributes.PackingPriceWithVAT = roundPrice(_Attributes.PackingPriceWithVAT * rate, targetCurrency);

            _Attributes.PostagePrice = roundPrice(_Attributes.PostagePrice * rate, targetCurrency);
            _Attributes.PostagePriceWithVAT = roundPrice(_Attributes.PostagePriceWithVAT * rate, targetCurrency);


            _Attributes.SumPrice = roundPrice(_Attributes.SumPrice * rate, targetCurrency);
            _Attributes.SumPriceWithVAT = roundPrice(_Attributes.SumPriceWithVAT * rate, targetCurrency);

        }


        /// <summary>
        /// Rounds through CalcPrice.RoundPrice in ROUND mode using the given currency.
        /// </summary>
        private double roundPrice(double value, Currency currency) 
        {
            double roundedValue = CalcPrice.RoundPrice(true, CalcPrice.EnumRoundType.ROUND,
                                         currency, value);

            return roundedValue;
        }


        /// <summary>
        /// Looks up one entry in DeliveryOption, whose entries are separated by ';'. Each entry
        /// goes through StaticFunctions.SplitNameValue; when that does not give exactly two parts,
        /// the whole entry is the name and the value is empty. Names match without regard to case,
        /// and the first match wins. Returns null when DeliveryOption is null or empty or no name
        /// matches, and an empty string for an entry that has only a name, so for an entry "B" a
        /// call with "b" returns "".
        /// </summary>
        public string getDeliveryOption(string name)
        {
            if (!string.IsNullOrEmpty(DeliveryOption))
            {
                string[] pairs = DeliveryOption.Split(new char[] {';'});
                foreach (string pair in pairs)
                {
                    string[] namevalue = StaticFunctions.SplitNameValue(pair);
                    string currentName = pair;
                    string currentValue = string.Empty;
                    if (namevalue.Length == 2)
                    {
                        currentName = namevalue[0];
                        currentValue = namevalue[1];
                    }

                    if (string.Compare(currentName, name, true) == 0) return currentValue;
                }
            }

            return null;
        }
    }
}
