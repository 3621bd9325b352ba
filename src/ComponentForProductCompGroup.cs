/*
 * A row that places one product component (IDComponentOfProduct) into one product's component
 * group (IDComponentGroupForProduct), with a Position. A link is either loaded by key or from
 * data, or made new around a component, as ComponentGroupForProduct.AddNewComponent does. Saving
 * such a new link first saves its component and copies the component's key into the link, in the
 * sync and async paths alike.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The link of a component into a component group of a product.
    /// </summary>
    public class ComponentForProductCompGroup : BaseBusinessObject
    {
        class ComponentForProductCompGroupAttributes : BaseAttributes
        {
            /// <summary>
            /// INT_NULL_KEY marks a key not yet set; IDRow is the link's own key, and the other two
            /// point at the group use and the component.
            /// </summary>
            public int IDRow = INT_NULL_KEY;
            public int IDComponentGroupForProduct = INT_NULL_KEY;
            public int IDComponentOfProduct = INT_NULL_KEY;
            public int Position = 0;

            public override int GetPrimaryKey()
            {
                return IDRow;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        ComponentForProductCompGroupAttributes _Attributes;

        protected override void CreateAttributes()
        {
            // The null check keeps an existing attribute set when this is called again.
            if (_Attributes == null) _Attributes = new ComponentForProductCompGroupAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ComponentForProductCompGroup(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ComponentForProductCompGroup(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDRow
        {
            get { return _Attributes.IDRow; }
        }

        public int IDComponentGroupForProduct
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDComponentGroupForProduct;
            }
        }

        public int IDComponentOfProduct
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDComponentOfProduct;
            }
        }

        public int Position
        {
            get
            {
                CheckAttributes();
                return _Attributes.Position;
            }
            set { _Attributes.Position = SetAttrribute(ref _Attributes.Position, value); }
        }

        /// <summary>
        /// Set by the internal constructor for a new link, or filled on the first read of
        /// ComponentOfProduct; a non-null value here is what makes SaveAttrs save the component.
        /// </summary>
        private ComponentOfProduct _ComponentOfProduct;

        /// <summary>
        /// A new link of the component.
        /// </summary>
        internal ComponentForProductCompGroup(BusinessCore inBusinessCore, ComponentOfProduct inComponent)
            : base(inBusinessCore)
        {
            _ComponentOfProduct = inComponent;
        }

        public ComponentOfProduct ComponentOfProduct
        {
            // The result is stored back in the field, so later reads and SaveAttrs work on the
            // same component instance; IDComponentOfProduct is passed as its key.
            get { return _ComponentOfProduct = (ComponentOfProduct)GetPropertyValue("ComponentOfProduct", _ComponentOfProduct, IDComponentOfProduct); }
        }

        /// <summary>
        /// A new component is saved first, so that the link gets its key.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // A link signed as deleted skips this, so deleting a link does not write its
            // component.
            if (_ComponentOfProduct != null && !IsSignedAsDeleted)
            {
                _ComponentOfProduct.Save(CheckVersion);
                // The component's key, read after its save, goes into the link before
                // base.SaveAttrs writes the link; in the reverse order a new link would be written
                // without its component key.
                _Attributes.IDComponentOfProduct = _ComponentOfProduct.IDComponentOfProduct;
            }
            base.SaveAttrs(CheckVersion);
        }

        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            if (_ComponentOfProduct != null && !IsSignedAsDeleted)
            {
                // Same order as SaveAttrs: the component's save is awaited before its key is
                // copied and the link is written.
                await _ComponentOfProduct.SaveAsync(CheckVersion);
                _Attributes.IDComponentOfProduct = _ComponentOfProduct.IDComponentOfProduct;
            }
            await base.SaveAttrsAsync(CheckVersion);
        }
    }
}
