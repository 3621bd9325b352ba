/*
 * A stored communication request that can be loaded by key, built from loaded data or made new.
 * Its attribute set keeps IDCommRequest as the primary key and IDCommHolder as the holder it
 * belongs to. Both keys are read-only here, with no setters.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.Communication
{
    /// <summary>
    /// One communication request of a holder; its log entries (CommRequestLog) refer to it by IDCommRequest.
    /// </summary>
    public class CommRequest : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        CommRequestAttributes _Attributes;

        protected override void CreateAttributes()
        {
            _Attributes = new CommRequestAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// A new request; a holder's collection gives it the holder's key when it is saved.
        /// </summary>
        public CommRequest(BusinessCore inBusinessCore) : base(inBusinessCore) { }

        public CommRequest(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey) { }

        public CommRequest(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Read without CheckAttributes, unlike IDCommHolder; a request whose key was never set
        /// through SetPrimaryKey gives int.MinValue.
        /// </summary>
        public int IDCommRequest
        {
            get
            {
                return _Attributes.GetPrimaryKey();
            }
        }

        public int IDCommHolder
        {
            get
            {
                CheckAttributes("IDCommHolder");
                return _Attributes.IDCommHolder;
            }
        }

        private class CommRequestAttributes : BaseAttributes
        {
            /// <summary>
            /// int.MinValue stands for a key not yet set; GetPrimaryKey and SetPrimaryKey are the
            /// only paths by which the base class reads and writes the request's key.
            /// </summary>
            public int IDCommRequest = int.MinValue;
            public int IDCommHolder = int.MinValue;

            public override int GetPrimaryKey()
            {
                return IDCommRequest;
            }
            public override void SetPrimaryKey(int Value)
            {
                IDCommRequest = Value;
            }
        }
    }
}
