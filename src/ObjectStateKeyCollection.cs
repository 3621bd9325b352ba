/*
 * Typed collections of object state keys and values built on BasicCollection. The value collection
 * adds a dictionary from state-key code to value, compared by current culture ignoring case, which
 * FindByCode uses. The dictionary is created on the first FindByCode call. From then on, Add and
 * Remove keep it in step with the collection; before that, they change only the base collection.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Interfaces;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Tools;
using Quaretix.InShop.Global;
using Quaretix.InShop.MicroCore.Interfaces;
using Quaretix.InShop.MicroCore.Tools;

namespace Quaretix.InShop.BusinessLayer
{
    public class ObjectStateKeyCollection : BasicCollection
    {
        #region Constructors
        public ObjectStateKeyCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName)
        {
        }
        protected ObjectStateKeyCollection(BusinessCore inpBussinessCore, string inpName, StateHolder Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }
        public ObjectStateKeyCollection(BasicCollection inpCollection)
        : base(inpCollection)
        {
        }
        #endregion
        //========================================
        public ObjectStateKey this[int index]
        {
            get
            {
                // Casts the base item to ObjectStateKey, so an item of another type raises an
                // invalid cast.
                return (ObjectStateKey)GetObject(index);
            }
        }
    }

    public class ObjectStateValueCollection : BasicCollection
    {
        /// <summary>
        /// Null until the first FindByCode; its keys are StateKey.KeyCode values.
        /// </summary>
        private Dictionary<string, ObjectStateValue> _tableByCode = null;

        #region Constructors
        public ObjectStateValueCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        protected ObjectStateValueCollection(BusinessCore inpBussinessCore, string inpName, StateHolder Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }
        public ObjectStateValueCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }
        #endregion

        //========================================
        public ObjectStateValue this[int index]
        {
            get
            {
                return (ObjectStateValue)GetObject(index);
            }
        }

        public override void Add(BaseBusinessObject businessObject, bool checkValidity)
        {
            // The base add happens first. Dictionary.Add then throws on a code that is already
            // present, so key codes must be unique within the collection.
            base.Add(businessObject, checkValidity);
            if (_tableByCode != null)
            {
                var obj = businessObject as ObjectStateValue;
                if (obj != null) _tableByCode.Add(obj.StateKey.KeyCode, obj);
            }
        }

        public override void Remove(BaseBusinessObject item)
        {
            base.Remove(item);
            if (_tableByCode != null)
            {
                var obj = item as ObjectStateValue;
                _tableByCode.Remove(obj.StateKey.KeyCode);
            }
        }

        /// <summary>
        /// Builds the dictionary once from every current item; because the comparer ignores case,
        /// codes "Open" and "OPEN" would collide.
        /// </summary>
        private void EnsureTableByCode()
        {
            if (_tableByCode == null)
            {
                _tableByCode = new Dictionary<string, ObjectStateValue>(StringComparer.CurrentCultureIgnoreCase);
                for (int i = 0; i < Count; i++)
                {
                    _tableByCode.Add(this[i].StateKey.KeyCode, this[i]);
                }
            }
        }

        /// <summary>
        /// Returns null when no value has the code.
        /// </summary>
        internal override IInShopItem FindByCode(string code)
        {
            EnsureTableByCode();
            ObjectStateValue value = null;
            _tableByCode.TryGetValue(code, out value);
            return value;
        }
    }

    /// <summary>
    /// Adds no behaviour of its own; it makes the Owner constructor public, which the base keeps
    /// protected.
    /// </summary>
    public class ObjectStateValueCollectionForStateHolder : ObjectStateValueCollection
    {
        #region Constructors
        public ObjectStateValueCollectionForStateHolder(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public ObjectStateValueCollectionForStateHolder(BusinessCore inpBussinessCore, string inpName, StateHolder Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }
        public ObjectStateValueCollectionForStateHolder(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }
        #endregion
    }
}
