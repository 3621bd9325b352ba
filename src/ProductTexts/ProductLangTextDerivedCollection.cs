/*
 * Provides typed collections of derived product texts and of product texts for search, each with
 * subclasses that fix the owner to a ProductBase or a Product. The indexers cast the base
 * collection's objects to the element type. The finders walk the collection from the start and
 * return the first element whose identifying values all match, or null. The async finders read the
 * count and each element through GetCountAsync and GetObjectAsync instead. Both collection types
 * report Catalogue.Prices.PriceList as their module.
 */
using System;
using System.Threading.Tasks;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.ProductTexts
{
    /// <summary>
    /// Kolekce propočtených textů produktu (pouze přes Search)
    /// </summary>
    public class ProductLangTextDerivedCollection : BasicCollection
    {
        /// <summary>
        /// Internal, so an owner-less collection can only be created within this assembly; the
        /// other constructors take an owner, a parent collection or a list of object attributes.
        /// </summary>
        internal ProductLangTextDerivedCollection(BusinessCore inpBusinessCore, string inpName) : base(inpBusinessCore, inpName) { }
        public ProductLangTextDerivedCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }
        public ProductLangTextDerivedCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
        public ProductLangTextDerivedCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) { }

        /// <summary>
        /// Vrati Modul na ktery sahaji
        /// </summary>
        /// <returns></returns>
        internal override BaseModule Get_Module()
        {
            // The PriceList module of Catalogue.Prices is returned as this collection's module.
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

	    /// <summary>
	    /// Typovany prohledavac objektu Item
	    /// </summary>
	    public ProductLangTextDerived this[int index]
	    {
		    get
		    {
			    // The explicit cast throws InvalidCastException if the element at index is not a
			    // ProductLangTextDerived.
			    return (ProductLangTextDerived) GetObject(index);
		    }
	    }

        /// <summary>
        /// vrati objekt, nebo NULL, podle jazyka
        /// </summary>
        /// <param name="IDLanguage"></param>
        /// <param name="IDProductTextVariant"></param>
        /// <param name="IDProductBase"></param>
        /// <param name="derivateType"></param>
        /// <param name="idTextField"></param>
        /// <returns></returns>
        public ProductLangTextDerived FindFieldText(int IDLanguage, long IDProductTextVariant, int IDProductBase, EnumProductTextDerivate derivateType, EnumProductTextField idTextField)
        {
            // The count is read once, and the scan is linear and returns the first match, so of
            // two elements with the same five values only the one at the lower index is found.
            int c = Count;
            for (int i = 0; i < c; i++)
            {
                ProductLangTextDerived item = this[i];
                // All five values must match; an element that differs only in text field, for
                // example, is passed over.
                if (item.IDLanguage == IDLanguage && item.IDProductTextVariant == IDProductTextVariant && item.IDProductBase == IDProductBase && item.DerivateType == derivateType && item.IDTextField == idTextField) return item;
            }

            // Reached for an empty collection as well as when nothing matches.
            return null;
        }

        public async Task<ProductLangTextDerived> FindFieldTextAsync(int IDLanguage, long IDProductTextVariant, int IDProductBase, EnumProductTextDerivate derivateType, EnumProductTextField idTextField)
        {
            // Same search as FindFieldText, with the count and each element awaited one at a time
            // in index order.
            int cnt = await GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                ProductLangTextDerived item = await GetObjectAsync(i) as ProductLangTextDerived;
                if (item.IDLanguage == IDLanguage && item.IDProductTextVariant == IDProductTextVariant && item.IDProductBase == IDProductBase && item.DerivateType == derivateType && item.IDTextField == idTextField) return item;
            }

            return null;
        }

    }

	/// <summary>
	/// Kolekce propočtených textů produktu (pouze přes Search)
	/// </summary>
	public class ProductLangTextDerivedCollectionForProductBase : ProductLangTextDerivedCollection
	{
		/// <summary>
		/// The cast selects the base constructor that takes a BaseBusinessObject owner.
		/// </summary>
		public ProductLangTextDerivedCollectionForProductBase(BusinessCore inpBusinessCore, string inpName, ProductBase Owner) : base(inpBusinessCore, inpName, (BaseBusinessObject) Owner) { }
		public ProductLangTextDerivedCollectionForProductBase(BasicCollection inParentCollection) : base(inParentCollection) { }
	}

	/// <summary>
	/// Kolekce propočtených textů produktu (pouze přes Search)
	/// </summary>
	public class ProductLangTextDerivedCollectionForProduct : ProductLangTextDerivedCollection
	{
		public ProductLangTextDerivedCollectionForProduct(BusinessCore inpBusinessCore, string inpName, Product Owner) : base(inpBusinessCore, inpName, (BaseBusinessObject) Owner) { }
		public ProductLangTextDerivedCollectionForProduct(BasicCollection inParentCollection) : base(inParentCollection) { }
	}

	/// <summary>
	/// Kolekce textu produktu pro vyhledavani
	/// </summary>
	public class ProductLangTextSearchCollection : BasicCollection
    {
        internal ProductLangTextSearchCollection(BusinessCore inpBusinessCore, string inpName) : base(inpBusinessCore, inpName) { }
        public ProductLangTextSearchCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner) { }
        public ProductLangTextSearchCollection(BasicCollection inParentCollection) : base(inParentCollection) { }
        public ProductLangTextSearchCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) : base(inpBussinessCore, objAttrsList) { }

        /// <summary>
        /// Vrati Modul na ktery sahaji
        /// </summary>
        /// <returns></returns>
        internal override BaseModule Get_Module()
        {
            // Returns the same module as the derived-text collection.
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        /// <summary>
        /// Typovany prohledavac objektu Item
        /// </summary>
        public ProductLangTextSearch this[int index]
        {
            get
            {
                // Same explicit cast as in the derived collection: an element of a different type
                // throws InvalidCastException.
                return (ProductLangTextSearch)GetObject(index);
            }
        }
        
        /// <summary>
        /// Matches on language, text variant and product base only; returns the first matching
        /// element in index order, or null if none matches or the collection is empty.
        /// </summary>
        public async Task<ProductLangTextSearch> FindByLanguageAsync(int IDLanguage, long IDProductTextVariant, int IDProductBase)
        {
            int cnt = await GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                ProductLangTextSearch item = await GetObjectAsync(i) as ProductLangTextSearch;
                if (item.IDLanguage == IDLanguage && item.IDProductTextVariant == IDProductTextVariant && item.IDProductBase == IDProductBase) return item;
            }
            return null;
        }
    }

	/// <summary>
	/// Kolekce textu produktu pro vyhledavani
	/// </summary>
	public class ProductLangTextSearchCollectionForProductBase : ProductLangTextSearchCollection
	{
		/// <summary>
		/// Fixes the owner type to ProductBase; the cast picks the owner constructor of the base.
		/// </summary>
		public ProductLangTextSearchCollectionForProductBase(BusinessCore inpBusinessCore, string inpName, ProductBase Owner) : base(inpBusinessCore, inpName, (BaseBusinessObject) Owner) { }
		public ProductLangTextSearchCollectionForProductBase(BasicCollection inParentCollection) : base(inParentCollection) { }
	}

	/// <summary>
	/// Kolekce textu produktu pro vyhledavani
	/// </summary>
	public class ProductLangTextSearchCollectionForProduct : ProductLangTextSearchCollection
	{
		/// <summary>
		/// Same as the ProductBase variant, with a Product as owner.
		/// </summary>
		public ProductLangTextSearchCollectionForProduct(BusinessCore inpBusinessCore, string inpName, Product Owner) : base(inpBusinessCore, inpName, (BaseBusinessObject) Owner) { }
		public ProductLangTextSearchCollectionForProduct(BasicCollection inParentCollection) : base(inParentCollection) { }
	}
}
