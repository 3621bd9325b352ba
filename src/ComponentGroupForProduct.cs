/*
 * One product's use of a component group, with a MinCount and two child collections: the links
 * (ComponentForProductCompGroups) and the components they point at (Components). AddNewComponent
 * keeps one link per product within the group and adds each new component to both collections.
 * Saving writes this row first, then the link collection. Each new link saves its own component
 * before itself, so components reach the database through their links; the Components collection
 * is neither saved nor registered here.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A component group used by a product, with its components.
    /// </summary>
    public class ComponentGroupForProduct : BaseBusinessObject
    {
        class ComponentGroupForProductAttributes : BaseAttributes
        {
            public int IDRow = INT_NULL_KEY;
            public int IDProduct = INT_NULL_KEY;
            public int IDComponentGroup = INT_NULL_KEY;
            public int MinCount = 0;

            public override int GetPrimaryKey()
            {
                return IDRow;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDRow = Value;
            }
        }

        ComponentGroupForProductAttributes _Attributes;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ComponentGroupForProductAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public ComponentGroupForProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public ComponentGroupForProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public int IDRow
        {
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

        public int IDComponentGroup
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDComponentGroup;
            }
        }

        public int MinCount
        {
            get
            {
                CheckAttributes();
                return _Attributes.MinCount;
            }
            set { _Attributes.MinCount = SetAttrribute(ref _Attributes.MinCount, value); }
        }

        private ComponentGroup _ComponentGroup;
        private ComponentOfProductCollection _Components;
        private ComponentForProductCompGroupCollection _ComponentForProductCompGroups;

        /// <summary>
        /// The group newly used by the product.
        /// </summary>
        internal ComponentGroupForProduct(BusinessCore inBusinessCore, Product inProduct, ComponentGroup inGroup)
            : base(inBusinessCore)
        {
            _ComponentGroup = inGroup;
            // The keys are copied from the product and group as they are at this moment; the
            // attribute set must already exist, since this constructor does not make it.
            _Attributes.IDProduct = inProduct.IDProduct;
            _Attributes.IDComponentGroup = inGroup.IDComponentGroup;
        }

        public ComponentGroup ComponentGroup
        {
            // The result is stored back, so the group given to the constructor, or the one read
            // first, is reused on later reads.
            get { return _ComponentGroup = (ComponentGroup)GetPropertyValue("ComponentGroup", _ComponentGroup, IDComponentGroup); }
        }

        /// <summary>
        /// The components of the group, in the order of ComponentForProductCompGroups.
        /// </summary>
        public ComponentOfProductCollection Components
        {
            get
            {
                // Made on first read with this object as owner; until then the field stays null.
                if (_Components == null) _Components = new ComponentOfProductCollection(_BusinessCore, "ComponentsOfGroup", this);
                return _Components;
            }
        }

        public ComponentForProductCompGroupCollection ComponentForProductCompGroups
        {
            get
            {
                if (_ComponentForProductCompGroups == null) _ComponentForProductCompGroups = new ComponentForProductCompGroupCollection(_BusinessCore, "ComponentForProductCompGroups", this);
                return _ComponentForProductCompGroups;
            }
        }

        /// <summary>
        /// The link of the product's component in the group; a new component and link when there is none.
        /// </summary>
        public ComponentForProductCompGroup AddNewComponent(Product product)
        {
            // The check reads each link's ComponentOfProduct; a match on IDProduct returns the
            // existing link, and nothing is added.
            for (int i = 0; i < ComponentForProductCompGroups.Count; i++)
            {
                ComponentForProductCompGroup link = ComponentForProductCompGroups[i];
                if (link.ComponentOfProduct != null && link.ComponentOfProduct.IDProduct == product.IDProduct)
                    return link;
            }
            // Example: with links for products 5 and 7, product 7 returns the existing link, while
            // product 9 makes a new component and link, leaving three links; the new link keeps
            // Position 0.
            ComponentOfProduct component = new ComponentOfProduct(_BusinessCore, product);
            ComponentForProductCompGroup res = new ComponentForProductCompGroup(_BusinessCore, component);
            // The link goes into the link collection, which is the one saved; the component also
            // goes into Components so that it is listed among the group's components right away.
            ComponentForProductCompGroups.Add(res);
            Components.Add(component);
            return res;
        }

        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            // Only the link collection is registered; the components are reached through the
            // links.
            RegisterInnerCollection(_ComponentForProductCompGroups);
        }

        protected override void SaveAttrs(bool CheckVersion)
        {
            // The group row is saved before its links, so that a new group has its key by the time
            // the links are written.
            base.SaveAttrs(CheckVersion);
            // A null collection was never read, so no link in it can have been added or changed.
            if (_ComponentForProductCompGroups != null) _ComponentForProductCompGroups.SaveCollection(CheckVersion);
        }

        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            // Same order as SaveAttrs: the row's save is awaited before the links are saved.
            await base.SaveAttrsAsync(CheckVersion);
            if (_ComponentForProductCompGroups != null) await _ComponentForProductCompGroups.SaveCollectionAsync(CheckVersion);
        }
    }
}
