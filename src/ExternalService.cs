/*
 * Holds an external service record, keyed by IDExternalService, with a name as its only other
 * field. The nested attribute class carries the fields and maps the primary key to
 * IDExternalService; the base business object reaches it through Attributes. A service is made
 * new, loaded by key, or built from ObjectData for a named property.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// An external service with its own product categories (a price comparator, a marketplace).
    /// </summary>
    public class ExternalService : BaseBusinessObject
    {
        class ExternalServiceAttributes : BaseAttributes
        {
            public int IDExternalService = INT_NULL_KEY;
            public string Name = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDExternalService;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDExternalService = Value;
            }
        }

        ExternalServiceAttributes _Attributes;

        protected override void CreateAttributes()
        {
            // Creates the attributes only once, so a second call keeps the current values.
            if (_Attributes == null) _Attributes = new ExternalServiceAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ExternalService(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ExternalService(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public ExternalService(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        public int IDExternalService
        {
            // Returns the key without CheckAttributes, so a new service gives the field's initial
            // value until its key is set.
            get { return _Attributes.IDExternalService; }
        }

        public string Name
        {
            get
            {
                CheckAttributes();
                return _Attributes.Name;
            }
            set { _Attributes.Name = SetAttrribute(ref _Attributes.Name, value); }
        }
    }
}
