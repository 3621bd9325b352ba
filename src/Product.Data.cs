/*
 * A product's stored fields, its lazily created bound collections and its save order. Each bound
 * collection is built on first read through Bound and stays null until then. The Add methods first
 * look for a matching item and return it, else create one and add it. Saving runs the licence
 * checks, saves the base product and copies its key, then saves the product and, unless deleted,
 * every collection that was ever read.
 */
using System;
using System.Threading.Tasks;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The stored data of a product, its bound collections and the saving of them.
    /// </summary>
    public partial class Product
    {
        /// <summary>
        /// Stored fields; IDProductBase is set only by AssignProductBase after the base product is
        /// saved.
        /// </summary>
        class ProductAttributes : ISObjectBaseWithSettingAttributes
        {
            public int IDProduct = INT_NULL_KEY;
            public int IDProductBase = INT_NULL_KEY;
            public string IDPicture = String.Empty;
            public string IDThumbnail = String.Empty;
            public short Type = 0;
            public bool Forbidden = false;
            public double SettlingExtraPay = 0;
            public double AuthorExtraPay = 0;
            public double UserExtraPay1 = 0;
            public double UserExtraPay2 = 0;
            public double UserExtraPay3 = 0;

            public override int GetPrimaryKey()
            {
                return IDProduct;
            }

            public override void SetPrimaryKey(int Value)
            {
                IDProduct = Value;
            }
        }

        /// <summary>
        /// Fields below are caches: null means never read, and only non-null ones are saved.
        /// </summary>
        ProductAttributes _Attributes;
        private ProductBase _ProductBase;
        private PriceCollection _Prices;
        private PriceCollection _AmountEndPrices;
        private PriceCollection _AllPrices;
        private ProductPropertyRefinementCollection _ProductParameters;
        private ProductPropertyRefinementCollection _SelectableProps;
        private InlevelsCollection _Inlevels;
        private ProductInStoreroomCollection _ProductInStorerooms;
        private CoupledProductCollection _CoupledProducts;
        private CoupledProductCollection _AlternateProducts;
        private CoupledProductCollection _BandedProducts;
        private CoupledProductCollection _GroupedProducts;
        private CoupledProductCollection _RecommendedProducts;
        private CoupledProductCollection _SpeciallyRecommendedProducts;
        private ComponentGroupForProductCollection _ComponentGroupForProducts;
        private URLReferenceCollection _ProductFiles;
        private URLReferenceCollection _ProtectedFiles;
        private URLReferenceCollection _DescriptionFiles;
        private ExternalCategoryCollection _ExternalCategories;
        private ProductInDiscountCollection _ProductDiscounts;

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ProductAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        public Product(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Product(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public Product(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.PRODUCT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
        }

        /// <summary>
        /// A new product with a new base product.
        /// </summary>
        public Product(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PRODUCT, inBusinessCore)
        {
        }

        #region Attributes

        public int IDProduct
        {
            get { return _Attributes.IDProduct; }
        }

        public int IDProductBase
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDProductBase;
            }
        }

        /// <summary>
        /// The base product (catalogue number, texts); a new product gets a new one.
        /// </summary>
        public ProductBase ProductBase
        {
            get
            {
                // With no cached base and no stored key, a new ProductBase is made, so a new
                // product always has one.
                if (_ProductBase == null && IDProductBase == Int32.MinValue)
                    _ProductBase = new ProductBase(_BusinessCore);
                // The ?? keeps the new ProductBase when GetPropertyValue returns null for a
                // missing key.
                return _ProductBase = (ProductBase)GetPropertyValue("ProductBase", _ProductBase, IDProductBase) ?? _ProductBase;
            }
        }

        public string CatalogueNumber
        {
            // Reading this may create a new ProductBase through the getter above.
            get { return ProductBase.CatalogueNumber; }
        }

        public string IDPicture
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDPicture;
            }
            set { _Attributes.IDPicture = SetAttrribute(ref _Attributes.IDPicture, value); }
        }

        public string IDThumbnail
        {
            get
            {
                CheckAttributes();
                return _Attributes.IDThumbnail;
            }
            set { _Attributes.IDThumbnail = SetAttrribute(ref _Attributes.IDThumbnail, value); }
        }

        public short Type
        {
            get
            {
                CheckAttributes();
                return _Attributes.Type;
            }
            set { _Attributes.Type = SetAttrribute(ref _Attributes.Type, value); }
        }

        /// <summary>
        /// A forbidden product is not offered.
        /// </summary>
        public bool Forbidden
        {
            get
            {
                CheckAttributes();
                return _Attributes.Forbidden;
            }
            set { _Attributes.Forbidden = SetAttrribute(ref _Attributes.Forbidden, value); }
        }

        /// <summary>
        /// Forbidden as it was before the changes not saved yet.
        /// </summary>
        public bool PrevForbidden
        {
            get
            {
                // A null previous value means Forbidden has no unsaved change; the current value
                // is returned then. Stored false and set to true gives false.
                object prev = GetPrevValue("Forbidden");
                return prev != null ? (bool)prev : Forbidden;
            }
        }

        public double SettlingExtraPay
        {
            get
            {
                CheckAttributes();
                return _Attributes.SettlingExtraPay;
            }
            set { _Attributes.SettlingExtraPay = SetAttrribute(ref _Attributes.SettlingExtraPay, value); }
        }

        public double AuthorExtraPay
        {
            get
            {
                CheckAttributes();
                return _Attributes.AuthorExtraPay;
            }
            set { _Attributes.AuthorExtraPay = SetAttrribute(ref _Attributes.AuthorExtraPay, value); }
        }

        public double UserExtraPay1
        {
            get
            {
                CheckAttributes();
                return _Attributes.UserExtraPay1;
            }
            set { _Attributes.UserExtraPay1 = SetAttrribute(ref _Attributes.UserExtraPay1, value); }
        }

        public double UserExtraPay2
        {
            get
            {
                CheckAttributes();
                return _Attributes.UserExtraPay2;
            }
            set { _Attributes.UserExtraPay2 = SetAttrribute(ref _Attributes.UserExtraPay2, value); }
        }

        public double UserExtraPay3
        {
            get
            {
                CheckAttributes();
                return _Attributes.UserExtraPay3;
            }
            set { _Attributes.UserExtraPay3 = SetAttrribute(ref _Attributes.UserExtraPay3, value); }
        }

        #endregion

        #region Bound collections

        /// <summary>
        /// Creates T with (BusinessCore, query name, this product) through Activator; each T needs
        /// a public constructor of that shape, or the call throws at runtime.
        /// </summary>
        private T Bound<T>(ref T collection, string queryName) where T : BasicCollection
        {
            if (collection == null)
                collection = (T)Activator.CreateInstance(typeof(T), _BusinessCore, queryName, this);
            return collection;
        }

        /// <summary>
        /// Prices from the first piece.
        /// </summary>
        public PriceCollection Prices { get { return Bound(ref _Prices, "Prices"); } }
        /// <summary>
        /// Prices from a larger amount.
        /// </summary>
        public PriceCollection AmountEndPrices { get { return Bound(ref _AmountEndPrices, "AmountEndPrices"); } }
        /// <summary>
        /// AllPrices is read by BeforeSaveProduct through its field, not this property.
        /// </summary>
        public PriceCollection AllPrices { get { return Bound(ref _AllPrices, "AllPrices"); } }
        public ProductPropertyRefinementCollection ProductParameters { get { return Bound(ref _ProductParameters, "ProductParameters"); } }
        public ProductPropertyRefinementCollection SelectableProps { get { return Bound(ref _SelectableProps, "SelectableProps"); } }
        public InlevelsCollection Inlevels { get { return Bound(ref _Inlevels, "Inlevels"); } }
        public ProductInStoreroomCollection ProductInStorerooms { get { return Bound(ref _ProductInStorerooms, "ProductInStorerooms"); } }
        /// <summary>
        /// All links to other products; the collections below hold the links of one meaning each.
        /// </summary>
        public CoupledProductCollection CoupledProducts { get { return Bound(ref _CoupledProducts, "CoupledProducts"); } }
        public CoupledProductCollection AlternateProducts { get { return Bound(ref _AlternateProducts, "AlternateProducts"); } }
        public CoupledProductCollection BandedProducts { get { return Bound(ref _BandedProducts, "BandedProducts"); } }
        public CoupledProductCollection GroupedProducts { get { return Bound(ref _GroupedProducts, "GroupedProducts"); } }
        public CoupledProductCollection RecommendedProducts { get { return Bound(ref _RecommendedProducts, "RecommendedProducts"); } }
        public CoupledProductCollection SpeciallyRecommendedProducts { get { return Bound(ref _SpeciallyRecommendedProducts, "SpeciallyRecommendedProducts"); } }
        public ComponentGroupForProductCollection ComponentGroupForProducts { get { return Bound(ref _ComponentGroupForProducts, "ComponentGroupForProducts"); } }
        public URLReferenceCollection ProductFiles { get { return Bound(ref _ProductFiles, "ProductFiles"); } }
        public URLReferenceCollection ProtectedFiles { get { return Bound(ref _ProtectedFiles, "ProtectedFiles"); } }
        public URLReferenceCollection DescriptionFiles { get { return Bound(ref _DescriptionFiles, "DescriptionFiles"); } }
        public ExternalCategoryCollection ExternalCategories { get { return Bound(ref _ExternalCategories, "ExternalCategories"); } }
        public ProductInDiscountCollection ProductDiscounts { get { return Bound(ref _ProductDiscounts, "ProductDiscounts"); } }

        private BasicCollection[] GetBoundCollections()
        {
            // Returns the fields as they are; entries are null for collections never read, and
            // callers must allow for that.
            return new BasicCollection[] { _Prices, _AmountEndPrices, _AllPrices, _ProductParameters, _SelectableProps, _Inlevels, _ProductInStorerooms,
                _CoupledProducts, _AlternateProducts, _BandedProducts, _GroupedProducts, _RecommendedProducts, _SpeciallyRecommendedProducts,
                _ComponentGroupForProducts, _ProductFiles, _ProtectedFiles, _DescriptionFiles, _ExternalCategories, _ProductDiscounts };
        }

        #endregion

        #region Adding bound items

        /// <summary>
        /// The texts of the base product in the language; new texts when there are none.
        /// </summary>
        public BaseBusinessObject AddNewProductAttrs(Language language)
        {
            // Reading ProductBase here may create a new base product.
            ProductBaseLangAttrs res = ProductBase.ProductBaseLangAttrs.FindValueByLanguage(language.IDLanguage);
            if (res == null)
            {
                // New texts are added to the base product's collection, so they are saved with
                // ProductBase.
                res = new ProductBaseLangAttrs(_BusinessCore, ProductBase, language, true);
                ProductBase.ProductBaseLangAttrs.Add(res);
            }
            return res;
        }

        public Price AddNewPrice(Currency currency, PriceList priceList)
        {
            // Matches on currency and price list only; reading Prices creates the collection if
            // needed.
            for (int i = 0; i < Prices.Count; i++)
                if (Prices[i].IDCurrency == currency.IDCurrency && Prices[i].IDPriceList == priceList.IDPriceList)
                    return Prices[i];
            // A new plain price starts from amount 0.
            Price res = new Price(_BusinessCore, this, currency, priceList, 0);
            Prices.Add(res);
            return res;
        }

        public Price AddNewAmountPrice(Currency currency, PriceList priceList, int minAmount)
        {
            // Amount prices also match on MinAmount, so the same currency and list may hold one
            // price per amount, for example 10 and 50.
            for (int i = 0; i < AmountEndPrices.Count; i++)
                if (AmountEndPrices[i].IDCurrency == currency.IDCurrency && AmountEndPrices[i].IDPriceList == priceList.IDPriceList && AmountEndPrices[i].MinAmount == minAmount)
                    return AmountEndPrices[i];
            Price res = new Price(_BusinessCore, this, currency, priceList, minAmount);
            AmountEndPrices.Add(res);
            return res;
        }

        public ProductPropertyRefinement AddNewProductParameter(Property property)
        {
            // One parameter per property; an existing one is returned unchanged.
            ProductPropertyRefinement res = ProductParameters.FindByProperty(property.IDProperty);
            if (res == null)
            {
                res = new ProductPropertyRefinement(_BusinessCore, this, property, false);
                ProductParameters.Add(res);
            }
            return res;
        }

        /// <summary>
        /// The property the customer selects; a property that is a parameter of the product cannot be selectable
        /// (EPropertyRefinementExists).
        /// </summary>
        public ProductPropertyRefinement AddNewSelectableProperty(Property property)
        {
            // A property already used as a parameter is refused before SelectableProps is
            // searched.
            if (ProductParameters.FindByProperty(property.IDProperty) != null)
                throw new EPropertyRefinementExists("Property " + property.IDProperty + " is a parameter of the product");
            ProductPropertyRefinement res = SelectableProps.FindByProperty(property.IDProperty);
            if (res == null)
            {
                res = new ProductPropertyRefinement(_BusinessCore, this, property, true);
                SelectableProps.Add(res);
            }
            return res;
        }

        public Inlevels AddNewLevel(Level level)
        {
            // One Inlevels item per level, matched by IDLevel.
            for (int i = 0; i < Inlevels.Count; i++)
                if (Inlevels[i].IDLevel == level.IDLevel)
                    return Inlevels[i];
            Inlevels res = new Inlevels(_BusinessCore, this, level);
            Inlevels.Add(res);
            return res;
        }

        /// <summary>
        /// The link to the product with the meaning; none (null) to the product itself. The link is looked for in
        /// CoupledProducts when they are read, else among the links of that meaning.
        /// </summary>
        public CoupledProduct AddNewCoupledProduct(Product bandedProduct, CoupledProduct.EnumCoupledSignficance significance)
        {
            // Refuses the product itself: the same reference, or another object with the same
            // stored key; an unsaved product (Int32.MinValue) is compared by reference only.
            if (bandedProduct == null || bandedProduct == this || (bandedProduct.IDProduct != Int32.MinValue && bandedProduct.IDProduct == IDProduct))
                return null;
            // When CoupledProducts was already read, it takes the new link; else the collection of
            // that meaning is read.
            CoupledProductCollection links = _CoupledProducts ?? GetCoupledProducts(significance);
            // The search uses the linked product's key and the meaning, so the same product may be
            // linked once per meaning.
            CoupledProduct res = links.Find(bandedProduct.IDProduct, significance);
            if (res == null)
            {
                res = new CoupledProduct(_BusinessCore, this, bandedProduct, significance);
                links.Add(res);
            }
            return res;
        }

        private CoupledProductCollection GetCoupledProducts(CoupledProduct.EnumCoupledSignficance significance)
        {
            switch (significance)
            {
                case CoupledProduct.EnumCoupledSignficance.ALTERNATE: return AlternateProducts;
                case CoupledProduct.EnumCoupledSignficance.BANDED: return BandedProducts;
                case CoupledProduct.EnumCoupledSignficance.RECOMMENDED: return RecommendedProducts;
                case CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED: return SpeciallyRecommendedProducts;
                // Every value not listed above, grouped included, goes to GroupedProducts.
                default: return GroupedProducts;
            }
        }

        public ComponentGroupForProduct AddComponentGroup(ComponentGroup componentGroup)
        {
            // One link per component group, matched by IDComponentGroup.
            for (int i = 0; i < ComponentGroupForProducts.Count; i++)
                if (ComponentGroupForProducts[i].IDComponentGroup == componentGroup.IDComponentGroup)
                    return ComponentGroupForProducts[i];
            ComponentGroupForProduct res = new ComponentGroupForProduct(_BusinessCore, this, componentGroup);
            ComponentGroupForProducts.Add(res);
            return res;
        }

        public ExternalCategory AddExternalCategoryService(ExternalService externalService)
        {
            // One external category per external service.
            for (int i = 0; i < ExternalCategories.Count; i++)
                if (ExternalCategories[i].IDExternalService == externalService.IDExternalService)
                    return ExternalCategories[i];
            ExternalCategory res = new ExternalCategory(_BusinessCore, this, externalService);
            ExternalCategories.Add(res);
            return res;
        }

        #endregion

        #region Discounts

        public Discount MinimalMarginToBuyingPrice
        {
            // Each discount getter searches ProductDiscounts by type and returns null when the
            // product has none of it.
            get { return ProductDiscounts.FindDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE); }
        }

        public Discount MarginToBuyingPrice
        {
            get { return ProductDiscounts.FindDiscount(EnumDiscountType.MARGINTOBUYINGPRICE); }
        }

        public Discount DiscountToRecommendedPrice
        {
            get { return ProductDiscounts.FindDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE); }
        }

        public Discount ActionDiscount
        {
            get { return ProductDiscounts.FindDiscount(EnumDiscountType.ACTION); }
        }

        public Discount AddMinimalMarginToBuyingPrice()
        {
            return AddDiscount(EnumDiscountType.MINIMALMARGINTOBUYINGPRICE);
        }

        public Discount AddMarginToBuyingPrice()
        {
            return AddDiscount(EnumDiscountType.MARGINTOBUYINGPRICE);
        }

        public Discount AddDiscountToRecommendedPrice()
        {
            return AddDiscount(EnumDiscountType.MARGINTORECOMMENDEDPRICE);
        }

        public Discount AddActionDiscount()
        {
            return AddDiscount(EnumDiscountType.ACTION);
        }

        /// <summary>
        /// The product's discount of the type; a new discount linked to the product when it has none.
        /// </summary>
        private Discount AddDiscount(EnumDiscountType discountType)
        {
            // At most one discount per type goes through this path.
            Discount res = ProductDiscounts.FindDiscount(discountType);
            if (res == null)
            {
                // A new Discount of the type; ProductDiscounts gets a ProductInDiscount link to
                // it, not the Discount itself.
                res = new Discount(_BusinessCore, discountType);
                ProductDiscounts.Add(new ProductInDiscount(_BusinessCore, this, res, true));
            }
            return res;
        }

        /// <summary>
        /// Removes the link to the action discount; saving deletes the discount with it.
        /// </summary>
        public void RemoveActionDiscount()
        {
            // Nothing happens when there is no action discount.
            ProductInDiscount link = ProductDiscounts.FindProductDiscount(EnumDiscountType.ACTION);
            if (link != null)
                ProductDiscounts.Remove(link);
        }

        #endregion

        #region Saving

        protected override void RegisterInnerObjects()
        {
            // The base registration comes first, then the base product and the bound collections,
            // which may be null.
            base.RegisterInnerObjects();
            RegisterInnerObject(_ProductBase);
            foreach (BasicCollection c in GetBoundCollections())
                RegisterInnerCollection(c);
        }

        /// <summary>
        /// Checks the licence limits, saves the base product, the product and then its bound collections.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            // Licence checks run before anything is written.
            BeforeSaveProduct();
            if (_ProductBase != null)
            {
                // The base product is saved first so that AssignProductBase can copy its key
                // before the product itself is saved.
                _ProductBase.Save(CheckVersion);
                AssignProductBase();
            }
            // Bound collections are saved after the product and skipped when _IsDeleted is set.
            base.SaveAttrs(CheckVersion);
            if (!_IsDeleted)
                foreach (BasicCollection c in GetBoundCollections())
                    if (c != null) c.SaveCollection(CheckVersion);
        }

        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            // Same order as SaveAttrs; collections are awaited one after another.
            BeforeSaveProduct();
            if (_ProductBase != null)
            {
                await _ProductBase.SaveAsync(CheckVersion);
                AssignProductBase();
            }
            await base.SaveAttrsAsync(CheckVersion);
            if (!_IsDeleted)
                foreach (BasicCollection c in GetBoundCollections())
                    if (c != null) await c.SaveCollectionAsync(CheckVersion);
        }

        private void AssignProductBase()
        {
            // The key is copied only when the base product has a real key; otherwise IDProductBase
            // is left as it is.
            if (_ProductBase.IDProductBase != Int32.MinValue)
                _Attributes.IDProductBase = SetAttrribute(ref _Attributes.IDProductBase, _ProductBase.IDProductBase, "IDProductBase");
        }

        /// <summary>
        /// The licence limits the number of (enabled) products and of price lists used by a product.
        /// </summary>
        private void BeforeSaveProduct()
        {
            // The prices first, so that a product refused for them is not counted; the limit of used price lists
            // holds for all of the product's prices together.
            if (!IsSignedAsDeleted && (_Prices != null || _AmountEndPrices != null || _AllPrices != null))
            {
                // Reading Prices and AmountEndPrices here creates them if needed; _AllPrices is
                // read as a field and skipped when null.
                PriceCollection all = new PriceCollection(Prices);
                foreach (PriceCollection prices in new[] { Prices, AmountEndPrices, _AllPrices })
                    if (prices != null)
                        foreach (BaseBusinessObject price in prices.GetItems())
                            all.Add(price);
                // The validator gets every price of the product at once, since the limit on price
                // lists counts them all together.
                _BusinessCore.PricesValidator.Validate(all);
            }
            // The INSERTED case comes first, so an inserted product is counted as added; only a
            // plain update calls OnEdited.
            if (_SaveState == EnumSaveState.INSERTED)
                BusinessCore.IncAddedCountOrRefuse(_BusinessCore.ProductCountValidator, this);
            else if (IsSignedAsDeleted)
                _BusinessCore.ProductCountValidator.IncDeletedCount(this);
            else if (_SaveState == EnumSaveState.UPDATED)
                _BusinessCore.ProductCountValidator.OnEdited(this);
        }

        #endregion
    }
}
