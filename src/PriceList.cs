/*
 * A shop price list, loadable by key, by data or by external ID. Both save paths count the list
 * against the licence before the base save: an inserted list must be accepted by
 * IncAddedCountOrRefuse, a deleted one is recorded as deleted. Plain updates are not counted.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A price list of the shop.
    /// </summary>
    public class PriceList : BaseBusinessObject
    {
        class PriceListAttributes : BaseAttributes
        {
            public int IDPriceList = INT_NULL_KEY;
            public string ExternalID = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDPriceList;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDPriceList = Value;
            }
        }

        PriceListAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new PriceListAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public PriceList(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public PriceList(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// A new price list.
        /// </summary>
        public PriceList(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        /// <summary>
        /// Loads the list whose ExternalID matches; the lookup goes through LoadByForeignKeys
        /// rather than the primary key.
        /// </summary>
        internal PriceList(BusinessCore inBusinessCore, string externalID)
            : base(inBusinessCore)
        {
            LoadByForeignKeys(new[] { "ExternalID" }, new object[] { externalID });
        }

        public int IDPriceList
        {
            get { return _Attributes.IDPriceList; }
        }

        public string ExternalID
        {
            get
            {
                CheckAttributes();
                return _Attributes.ExternalID;
            }
        }

        /// <summary>
        /// Adding and deleting price lists is counted against the licence limit of price lists.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // The INSERTED check comes first, so an inserted list is always counted as added,
            // whatever its delete mark.
            if (_SaveState == EnumSaveState.INSERTED)
                BusinessCore.IncAddedCountOrRefuse(_BusinessCore.PriceListCountValidator, this);
            else if (IsSignedAsDeleted)
                _BusinessCore.PriceListCountValidator.IncDeletedCount(this);
            base.SaveAttrs(CheckVersion);
        }

        /// <summary>
        /// Runs the same counting as SaveAttrs synchronously, then returns the base task without
        /// awaiting it.
        /// </summary>
        protected override System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            if (_SaveState == EnumSaveState.INSERTED)
                BusinessCore.IncAddedCountOrRefuse(_BusinessCore.PriceListCountValidator, this);
            else if (IsSignedAsDeleted)
                _BusinessCore.PriceListCountValidator.IncDeletedCount(this);
            return base.SaveAttrsAsync(CheckVersion);
        }
    }
}
