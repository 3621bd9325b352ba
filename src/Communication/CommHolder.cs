/*
 * Persists a communication holder, whose own state is a key and a holder type, and which owns a
 * collection of communication requests tied to it. The collection is built on the first read of
 * CommRequests. Only a collection that has been built or assigned takes part in saving, change
 * detection and inner-object registration. Saving, whether synchronous or asynchronous, first runs
 * the base save of the holder's attributes and then saves the request collection.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.Communication;

namespace Quaretix.InShop.BusinessLayer.Communication
{
    public class CommHolder : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        CommRequestCollection _CommRequests;
        CommHolderAttributes _Attributes;

        protected override void CreateAttributes()
        {
            _Attributes = new CommHolderAttributes();
        }
        /// <summary>
        /// Metoda vrati atributy, ktere jsou specificke pro tuto tridu
        /// </summary>
        /// <returns></returns>
        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        public CommHolder(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public CommHolder(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Konstruktor pro vytvoření nového objektu
        /// </summary>
        /// <param name="BussinessCore"></param>
        public CommHolder(BusinessCore inBusinessCore, EnumCommHolderType holderType) : base(inBusinessCore)
        {
            // _Attributes is used directly here, so it has to be created during base construction
            // through CreateAttributes; the type is stored as its short value.
            _Attributes.HolderType = (short)holderType;
        }

        /// <summary>
        /// Identifikátor držitele komunikace
        /// </summary>
        public int IDCommHolder
        {
            get
            {
                return _Attributes.GetPrimaryKey();
            }
        }

        /// <summary>
        /// Identifikator skupiny služeb a komunikačních prostředků
        /// </summary>
        public EnumCommHolderType HolderType
        {
            get
            {
                CheckAttributes();
                // The stored short is cast back without a range check, so a stored value with no
                // matching enum member comes back as that raw number.
                return (EnumCommHolderType)_Attributes.HolderType;
            }
            set
            {
                _Attributes.HolderType = SetAttrribute(ref _Attributes.HolderType, (short)value);
            }
        }


        /// <summary>
        /// Communication requests assigned to this holder
        /// </summary>
        [ExchangeAttrs(true, "CommHolder")]
        public CommRequestCollection CommRequests
        {
            get
            {
                // Created on first read with this holder as owner and the name "CommRequests";
                // assigning null through the setter makes the next read create a new collection.
                if (_CommRequests == null) _CommRequests = new CommRequestCollectionForCommHolder(_BusinessCore, "CommRequests", this);
                return _CommRequests;
            }
            set
            {
                _CommRequests = value;
            }
        }


        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            // A collection that was never read or assigned stays null and is not saved.
            if (_CommRequests != null) _CommRequests.SaveCollection(CheckVersion);
        }

        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            await base.SaveAttrsAsync(CheckVersion);
            if (_CommRequests != null) await _CommRequests.SaveCollectionAsync( CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState State = base.GetPropertiesState();
            // Any state other than UNCHANGED from the collection replaces the base state with
            // UPDATED; for example, a base state of UNCHANGED with an edited collection yields
            // UPDATED.
            State = (WriteCollectionToSaveInfos(_CommRequests, "CommRequests") == EnumSaveState.UNCHANGED) ? State : EnumSaveState.UPDATED;
            return State;
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            RegisterInnerCollection(_CommRequests);
        }

        private class CommHolderAttributes : BaseAttributes
        {
            /// <summary>
            /// int.MinValue stands for a holder that has no key yet.
            /// </summary>
            public int IDCommHolder = int.MinValue;
            public Int16 HolderType = 0;

            public override int GetPrimaryKey()
            {
                return IDCommHolder;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDCommHolder = Value;
            }
        }
    }
}
