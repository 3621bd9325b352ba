/*
 * Holds one product's category in one external service as a row keyed by IDRow, with the product
 * key, the service key and the category name. The nested attribute class carries these fields,
 * maps IDRow to the primary key and is reached by the base object through Attributes. The internal
 * constructor makes a new, unsaved row from a product and a service. It also keeps the service
 * object, which the ExternalService property returns or looks up by its key.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The category of a product in an external service.
    /// </summary>
    public class ExternalCategory : BaseBusinessObject
    {
        class ExternalCategoryAttributes : BaseAttributes
        {
            public int IDRow = INT_NULL_KEY;
            public int IDProduct = INT_NULL_KEY;
            public int IDExternalService = INT_NULL_KEY;
            public string CategoryName = String.Empty;

            public override int GetPrimaryKey()
            {
                return IDRow;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        ExternalCategoryAttributes _Attributes;

        protected override void CreateAttributes()
        {
            // The null check keeps attributes that already exist, so a repeated call does not drop
            // loaded or set values.
            if (_Attributes == null) _Attributes = new ExternalCategoryAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ExternalCategory(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ExternalCategory(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDRow
        {
            // Unlike the other getters, this one skips CheckAttributes and returns the key exactly
            // as the field holds it.
            get { return _Attributes.IDRow; }
        }

        public int IDProduct
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDProduct;
            }
        }

        public int IDExternalService
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDExternalService;
            }
        }

        public string CategoryName
        {
            get
            {
                CheckAttributes();
                return _Attributes.CategoryName;
            }
            set { _Attributes.CategoryName = SetAttrribute(ref _Attributes.CategoryName, value); }
        }

        private ExternalService _ExternalService;

        /// <summary>
        /// A new category of the product in the service.
        /// </summary>
        internal ExternalCategory(BusinessCore inBusinessCore, Product inProduct, ExternalService inService)
            : base(inBusinessCore)
        {
            _ExternalService = inService;
            // Relies on the base constructor having already created _Attributes. The product and
            // the service are read here only for their keys. The service object is kept so that
            // the property below can pass it on instead of starting from nothing.
            _Attributes.IDProduct = inProduct.IDProduct;
            _Attributes.IDExternalService = inService.IDExternalService;
        }

        public ExternalService ExternalService
        {
            // Passes the cached service and the stored key to GetPropertyValue, and the result
            // replaces the cache.
            get { return _ExternalService = (ExternalService)GetPropertyValue("ExternalService", _ExternalService, IDExternalService); }
        }
    }
}
