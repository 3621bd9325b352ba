using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// An order of the shop. Changes of its deliveries are written to its log, which is stored when the order is saved.
    /// </summary>
    public class Order : ISObjectBase
    {
        class OrderAttributes : ISObjectBaseAttributes
        {
            public int IDOrder = INT_NULL_KEY;

            public override int GetPrimaryKey()
            {
                return IDOrder;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDOrder = Value;
            }
        }

        OrderAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new OrderAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Order(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.ORDER, inBusinessCore)
        {
        }

        public Order(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.ORDER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        public Order(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Order(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDOrder
        {
            get { return _Attributes.IDOrder; }
        }

        public void LogDeliveryShippingCodeChange(EnumLogSourceType logSourceType, string oldValue, string value)
        {
            AddDeliveryLog(logSourceType, "DeliveryShippingCodeUpdated", oldValue + ";" + value, oldValue + " —> " + value);
        }

        public void LogDeliveryStateChange(EnumLogSourceType logSourceType, short oldValue, string oldValueName, short value, string newValueName)
        {
            AddDeliveryLog(logSourceType, "DeliveryStateUpdated", oldValue + ";" + value, oldValueName + " —> " + newValueName);
        }

        public void LogDeliveryCancelled(EnumLogSourceType logSourceType, bool value)
        {
            AddDeliveryLog(logSourceType, value ? "DeliveryCancelled" : "DeliveryCancelRevoked", value.ToString(), null);
        }

        /// <summary>
        /// Adds the entry to the log of the order's ISObject, which makes the order's next save store it.
        /// </summary>
        private void AddDeliveryLog(EnumLogSourceType logSourceType, string templateKey, string addInfo, string detail)
        {
            EnsureLogHolder();
            RegisterInnerObject(ISObject);
            ISObject.LogHolder.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.DELIVERYSTATECHANGE, logSourceType, templateKey, addInfo, detail, null, null, true);
        }

        /// <summary>
        /// The ISObject with its new log entries is saved first, while it still exists when the order is deleted.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (ISObject != null) ISObject.Save(CheckVersion);
            base.SaveAttrs(CheckVersion);
        }
    }
}
