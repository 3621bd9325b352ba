/*
 * Typed collections of OrderDeliveryMethod objects: one bound to an owning business object and one
 * for exchange use. Both load through the base module and cast items out of BasicCollection by
 * index.
 */
using System;

using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class OrderDeliveryMethodCollection : BasicCollection
    {
        #region Konstruktory
        public OrderDeliveryMethodCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        {
        }

        public OrderDeliveryMethodCollection(BasicCollection inParentCollection) : base(inParentCollection)
        {
            //pro Minus&Plus
        }
        #endregion

        #region Methodes
        internal override BaseModule Get_Module()
        {
            // The module the delivery methods themselves load and save through.
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }
        #endregion

        #region Properties

        /// <summary>
        /// GetObject returns a plain object; the cast throws if an item of another type is stored.
        /// </summary>
        public OrderDeliveryMethod this[int index]
        {
            get
            {
                return (OrderDeliveryMethod)GetObject(index);
            }
        }

        /// <summary>
        /// Scans in index order and returns the first delivery flagged as originally confirmed by
        /// the customer, or null when none is flagged or the collection is empty.
        /// </summary>
        public OrderDeliveryMethod GetFirstOriginallyConfirmed()
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].OriginallyConfirmedByCustomer)
                    return this[i];
            }

            return null;
        }

        #endregion

    }

    /// <summary>
    /// Has the same module and typed indexer as OrderDeliveryMethodCollection, but is built without
    /// an owner object and has no GetFirstOriginallyConfirmed.
    /// </summary>
    public class OrderDeliveryMethodCollectionForExchange : BasicCollection
    {
        #region Konstruktory
        public OrderDeliveryMethodCollectionForExchange(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName)
        {
        }

        public OrderDeliveryMethodCollectionForExchange(BasicCollection inParentCollection) : base(inParentCollection)
        {
            //pro Minus&Plus
        }
        #endregion

        #region Methodes
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }


        #endregion

        #region Properties
        public OrderDeliveryMethod this[int index]
        {
            get
            {
                return (OrderDeliveryMethod)GetObject(index);
            }
        }
        #endregion

    }

}
