/*
 * Limits how many distinct price lists one product's prices may use, under the
 * "usedpricelist_count" restriction. GetIsValid returns the verdict together with the product and
 * the count. This lets Validate build a message naming them, while IsValid returns only the
 * verdict.
 */
using System.Collections.Generic;
using Quaretix.InShop.Global;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    public class PricesCollectionValidator : ICollectionValidator
    {
        public int MaxAllowedCount { get; set; }

        public PricesCollectionValidator(BusinessCore core)
        {
            MaxAllowedCount = -1;
            if (!Restrictions.Loaded)
            {
                Restrictions.LoadData(core.DBEngineMod);
            }

            if (!Restrictions.IsDemo)
            {
                if (Restrictions.Table.ContainsKey("usedpricelist_count"))
                    MaxAllowedCount = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToInt(Restrictions.Table["usedpricelist_count"].Value, -1);
            }
        }

        public bool IsValid(BasicCollection collection)
        {
            PricesValidationResult result = GetIsValid(collection);
            return result.Result;
        }

        private class PricesValidationResult
        {
            public bool Result;
            public Product Product;
            public int UsedPriceListsCount;

            public PricesValidationResult(bool result, Product product, int usedPricelistsCount)
            {
                Result = result;
                Product = product;
                UsedPriceListsCount = usedPricelistsCount;
            }
        }

        /// <summary>
        /// With no positive limit everything passes. A price collection whose parent is not a
        /// product passes, but a collection that is not a PriceCollection fails.
        /// </summary>
        private PricesValidationResult GetIsValid(BasicCollection collection)
        {
            if (MaxAllowedCount <= 0)
                return new PricesValidationResult(true, null, 0);

            PriceCollection prcColl = collection as PriceCollection;
            // Counts distinct price list IDs; for example, prices on lists 1, 1 and 3 give 2.
            HashSet<int> usedPricelistIDs = new HashSet<int>();

            if (prcColl != null)
            {
                if (prcColl.ParentObject is Product)
                {
                    string uid = ((Product)prcColl.ParentObject).UniqueID;
                    string catNum = ((Product)prcColl.ParentObject).CatalogueNumber;

                    for (int index = 0; index < prcColl.Count; index++)
                    {
                        Price p = prcColl[index];
                        usedPricelistIDs.Add(p.IDPriceList);
                    }

                    bool result = usedPricelistIDs.Count <= MaxAllowedCount;
                    return new PricesValidationResult(result, prcColl.ParentObject as Product, usedPricelistIDs.Count);
                }
                else
                    return new PricesValidationResult(true, null, 0);
            }
            else
                return new PricesValidationResult(false, null, 0);
        }

        public void Validate(BasicCollection collection)
        {
            PricesValidationResult result = GetIsValid(collection);
            // Throws only when a product was found, so a failing collection that is not a
            // PriceCollection does not throw here.
            if (!result.Result && (result.Product != null))
            {
                throw new EDisabledByRestriction($"Překročen počet povolených cenových hladin. Aktuální: {result.UsedPriceListsCount}, max povoleno: {MaxAllowedCount}. Produkt UID: '{result.Product.UniqueID}', katalogové číslo: '{result.Product.CatalogueNumber}', ");
            }
        }
    }
}
