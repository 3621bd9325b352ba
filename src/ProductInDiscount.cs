/*
 * Links a product to a discount. The link keeps IDProduct and IDDiscount in a
 * ProductInDiscountAttributes record whose primary key is IDRow. The link constructor loads the
 * link for a product and discount pair, or creates a new unsaved one. Saving writes a pending
 * discount first and copies its key into the link. Deleting a link whose discount is of an action
 * type also deletes and saves that discount. Two collections hold links: one for data exchange,
 * and one segmentable ProductBindCollection with searches by discount type and by discount.
 */
using Quaretix.InShop.MicroCore.Catalogue.Prices;
using System;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Data record of one link; every key starts as int.MinValue, which this code treats as not
    /// set.
    /// </summary>
    [Serializable()]
    public class ProductInDiscountAttributes : Quaretix.InShop.MicroCore.BaseAttributes
    {
        #region PrimaryKeys

        /// <summary>
        /// Both the getter and the setter of the primary key map to IDRow.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

        #endregion PrimaryKeys
        public int IDRow = int.MinValue;
        public int IDDiscount = int.MinValue;
        public int IDProduct = int.MinValue;
    }


    /// <summary>
    /// Provozní business objekt vazby produktu na slevu.
    /// </summary>
    public class ProductInDiscount : BaseBusinessObject
    {


        /// <summary>
        /// Backing record; IDDiscount and IDProduct are public read-only and are filled by the
        /// Product and Discount setters or by CreateNew.
        /// </summary>
        private ProductInDiscountAttributes _Attributes = new ProductInDiscountAttributes();

        /// <summary>
        /// Klíč slevy.
        /// </summary>
        public int IDDiscount
        {
            get
            {
                CheckAttributes("IDDiscount");
                return _Attributes.IDDiscount;
            }
        }

        /// <summary>
        /// Klíč produktu.
        /// </summary>
        public int IDProduct
        {
            get
            {
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
        }

        private Product _Product = null;
        public Product Product
        {
            get
            {
                // Resolves the product from IDProduct and keeps it in _Product for later calls.
                return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
            }
            internal set
            {
                // Assigning a product also stores its key in IDProduct; assigning null sets the
                // key to int.MinValue.
                _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, ((value==null)?int.MinValue:value.IDProduct));
            }
        }

        private Discount _Discount=null;

        public Discount Discount
        {
            get
            {
                // Resolves the discount from IDDiscount and keeps it in _Discount.
                return _Discount = (Discount)this.GetPropertyValue("Discount", _Discount, IDDiscount);
            }
            internal set
            {
                // Assigning a discount also stores its key in IDDiscount; assigning null sets the
                // key to int.MinValue.
                _Discount = (Discount)this.SetProperty(_Discount, value, ref _Attributes.IDDiscount, ((value == null) ? int.MinValue : value.IDDiscount));
            }
        }

        protected override MicroCore.BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// These constructors pass their data straight to the base class.
        /// </summary>
        public ProductInDiscount(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        { }

        public ProductInDiscount(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        { }
        
        public ProductInDiscount(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        { }

        public ProductInDiscount(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }
        
        public ProductInDiscount(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        { }

        /// <summary>
        /// Loads the link for a product and discount pair by their primary keys. If none exists,
        /// CreateNewIfNotExists decides between a new unsaved link and rethrowing EdbItmNotExists.
        /// When either side has no key yet, the constructor either creates a new link or throws
        /// EObjectNotInserted.
        /// </summary>
        public ProductInDiscount(BusinessCore inBusinessCore, Product inProduct, Discount inDiscount,
            bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            if (inProduct == null || inDiscount == null)
                throw new ENullObject();

            if ((inProduct.PrimaryKey != int.MinValue) && (inDiscount.PrimaryKey != int.MinValue))
            {
                // Names and values are matched by position: discount first, then product.
                string[] Properties = { "intIDDiscount", "intIDProduct" };
                object[] ForeignKeysObjs = { inDiscount.PrimaryKey, inProduct.PrimaryKey };
                try
                {
                    this.LoadByForeignKeys(Properties, ForeignKeysObjs);
                }
                catch (EdbItmNotExists)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inProduct, inDiscount);
                    else
                        throw;
                }
            }
            else
                if (CreateNewIfNotExists)
                    CreateNew(inProduct, inDiscount);
                else
                    throw new EObjectNotInserted();
        }
        /// <summary>
        /// Keeps both objects, copies their primary keys and marks the link INSERTED. The key of an
        /// unsaved discount is int.MinValue here and is replaced in SaveAttrs after that discount
        /// is saved.
        /// </summary>
        private void CreateNew(Product inProduct, Discount inDiscount)
        {
            this._Discount = inDiscount;
            this._Product = inProduct;
            _Attributes.IDDiscount = inDiscount.PrimaryKey;
            _Attributes.IDProduct=inProduct.PrimaryKey;
            _SaveState = EnumSaveState.INSERTED;
        }
        /// <summary>
        /// An inserted or changed discount is saved before the link, so the discount key exists
        /// before the link row that points to it is written, and the link takes that key.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if ((_Discount != null) && ((_Discount.SaveState == EnumSaveState.INSERTED) || (_Discount.SaveState == EnumSaveState.UPDATED)))
                this._Discount.Save();
            // If the discount still has no key (int.MinValue), the link keeps the IDDiscount it
            // already holds.
            if (_Discount != null && _Discount.IDDiscount != int.MinValue) _Attributes.IDDiscount = _Discount.IDDiscount;
            base.SaveAttrs(CheckVersion);
        }
        protected override async System.Threading.Tasks.Task SaveAttrsAsync(bool CheckVersion)
        {
            // Same order as SaveAttrs; the discount save is awaited before the link itself is
            // written.
            if ((_Discount != null) && ((_Discount.SaveState == EnumSaveState.INSERTED) || (_Discount.SaveState == EnumSaveState.UPDATED)))
                await this._Discount.SaveAsync();
            if (_Discount != null && _Discount.IDDiscount != int.MinValue) _Attributes.IDDiscount = _Discount.IDDiscount;
            await base.SaveAttrsAsync(CheckVersion);
        }
        /// <summary>
        /// A change of the discount makes the link changed, so saving the link (or its product) saves it.
        /// </summary>
        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            // The inner object registered is the cached discount field, which can be null when no
            // discount was assigned or loaded yet.
            RegisterInnerObject(_Discount);
        }
        /// <summary>
        /// This applies to ACTION, ACTION_DISCOUNT and ACTION_VSTUPNI_CENA discounts when the link
        /// is already marked DELETED or FORCEDELETED. The discount is then marked deleted with the
        /// same force flag, and that deletion is saved right away, before the link is deleted.
        /// Discounts of other types are left untouched. The Discount getter may load the discount
        /// here.
        /// </summary>
        protected override void Delete(bool ForceDelete)
        {
            if ((this.Discount != null) && (this.Discount.DiscountType == (short)EnumDiscountType.ACTION || this.Discount.DiscountType == (short)EnumDiscountType.ACTION_DISCOUNT || this.Discount.DiscountType==(short)EnumDiscountType.ACTION_VSTUPNI_CENA) && (SaveState==EnumSaveState.DELETED || SaveState == EnumSaveState.FORCEDELETED))
            {
                this.Discount.SignedAsDeleted(ForceDelete);
                this.Discount.Save();
            }
            base.Delete(ForceDelete);
        }
    }
    /// <summary>
    /// Kolekce provozních business objektů třídy ProductInDiscount pro výměnu dat.
    /// </summary>
    public class ProductInDiscountCollectionForExchange : BasicCollection
    {
        /// <summary>
        /// Konstruktor třídy ProductInDiscountCollectionForExchange.
        /// </summary>
        /// <param name="inpBussinessCore">
        /// Reference na BusinessLayer objekt BusinessCore používaný v aplikaci.
        /// </param>
        /// <param name="inpName">
        /// Název kolekce.
        /// </param>
        public ProductInDiscountCollectionForExchange(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        public ProductInDiscountCollectionForExchange(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }

        /// <summary>
        /// Items of this collection come from the Discount module of the price catalogue.
        /// </summary>
        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
        }

        public ProductInDiscount this[int index]
        {
            get
            {
                return (ProductInDiscount)base.GetObject(index);
            }
        }
    }

    /// <summary>
    /// Kolekce provozních business objektů třídy ProductInDiscount.
    /// </summary>
    public class ProductInDiscountCollection : ProductBindCollection
    {
        /// <summary>
        /// Konstruktor třídy ProductInDiscountCollection.
        /// </summary>
        /// <param name="inpBussinessCore">Reference na globální BusinessCore</param>
        /// <param name="inpName">Název kolekce perzistenních objektů</param>
        public ProductInDiscountCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        public ProductInDiscountCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public ProductInDiscountCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }

        public ProductInDiscountCollection(BusinessCore inpBussinessCore, Quaretix.InShop.MicroCore.ObjectAttributesList objAttrsList, BaseBusinessObject Owner)
            : base(inpBussinessCore, objAttrsList, Owner)
        { }

        #region Discount specific search methods

        /// <summary>
        /// Vrací akční slevu platnou pro roli zákazníka.
        /// </summary>
        /// <returns></returns>
        public Discount FindActionDiscount()
        {
            // Returns the discount of the first ACTION link whose discount applies to the customer
            // role. ACTION discounts that fail IsForCustomerRole are skipped, and null means none
            // matched.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Discount.DiscountType == System.Convert.ToInt16(EnumDiscountType.ACTION))
                {
                    if (this[i].Discount.IsForCustomerRole())
                        return this[i].Discount;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first ACTION link without checking the customer role, or null.
        /// </summary>
        public ProductInDiscount FindActionProductDiscount()
        {
            for (int i = 0; i < this.Count; i++)
                if (this[i].Discount.DiscountType == System.Convert.ToInt16(EnumDiscountType.ACTION))
                    return this[i];

            return null;
        }

        /// <summary>
        /// First discount of the given type in collection order, or null.
        /// </summary>
        public Discount FindDiscount(EnumDiscountType discounttype)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)discounttype)
                    return this[i].Discount;
            }
            return null;
        }

        /// <summary>
        /// Index of the first link whose discount has the given type, or -1.
        /// </summary>
        public int FindProductDiscountIndex(EnumDiscountType discounttype)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)discounttype)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Index of the first link whose discount Compare reports as matching the given discount,
        /// or -1.
        /// </summary>
        public int FindDiscount(Discount discount)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Discount.Compare(discount))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Same search as FindDiscount by type, but it returns the link instead of the discount.
        /// </summary>
        public ProductInDiscount FindProductDiscount(EnumDiscountType discounttype)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Discount.DiscountType == (short)discounttype)
                    return this[i];
            }
            return null;
        }

        #endregion Discount specific search methods

        /// <summary>
        /// Reports to the base collection that this collection can be segmented.
        /// </summary>
        protected override bool getSegmentationPossible()
        {
            return true;
        }

        /// <summary>
        /// Like the exchange collection, this one works with the Discount module of the price
        /// catalogue.
        /// </summary>
        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.Discount;
        }

        /// <summary>
        /// Indexor, podle zadaného indexu vrátí položku v kolekci.
        /// </summary>
        public ProductInDiscount this[int index]
        {
            get
            {
                return (ProductInDiscount)GetObject(index);
            }
        }
    }
}
