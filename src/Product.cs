/*
 * Copies one product's data into another product, with each section switched on by a flag of
 * CloneProductOptions. CloneItemTo and CloneItemToAsync run the same sections in the same order;
 * the async one reads collections through GetCountAsync, GetObjectAsync and GetItemsAsync. Most
 * sections reconcile a target collection in four steps. They snapshot the target's items, take the
 * item an AddNew call on the target returns for each source item, clone into it and drop it from
 * the snapshot, then delete what is left, so the target largely mirrors the source.
 * AddNewStoreroom shows that lookup-or-create step, the coupled-product helpers gather and prune
 * the five link lists, and cloneProductFiles copies attachment records with their files and icons.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Vlastni trida reprezentujici produkt
    /// </summary>
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
    {
        #region Public methods

        /// <summary>
        /// Zkopiruje vlastnosti objektu do zadaneho objektu
        /// </summary>
        /// <param name="target">Objekt, do ktereho se maji vlastnosti zkopirovat.</param>
        /// <param name="options">Rozsirene nastaveni klonovani.</param>
        /// <param name="omitFields">Atributy, ktere se maji vynechat (v nize uvedenych specifickych situacich nejsou atributy predavane parametrem 'omitFields' v cylku brany v uvahu)</param>
        public void CloneItemTo(Product target, CloneProductOptions options, string[] omitFields)
        {
            // A null options falls back to new CloneProductOptions(true), so callers may pass
            // null. The base object's own fields are copied first, before any of the sections
            // below.
            if (options == null) options = new CloneProductOptions(true);
            base.CloneItem(target, omitFields);

            // The catalogue number lives on ProductBase. When WithCatalogueNumber is off,
            // "CatalogueNumber" joins the omitted fields so the target keeps its own. Example:
            // omitFields ["Name"] becomes ["Name", "CatalogueNumber"], while null or empty becomes
            // just ["CatalogueNumber"].
            if (options.WithCatalogueNumber)
                ProductBase.CloneItem(target.ProductBase, omitFields);
            else
            {
                if (omitFields == null || omitFields.Length == 0)
                    ProductBase.CloneItem(target.ProductBase, new string[] { "CatalogueNumber" });
                else
                {
                    // A new list is built instead of changing the caller's array, and the
                    // unchanged omitFields is still what the language attributes receive further
                    // down.
                    System.Collections.Generic.List<string> allOmitFields = new System.Collections.Generic.List<string>();
                    allOmitFields.AddRange(omitFields);
                    allOmitFields.Add("CatalogueNumber");
                    ProductBase.CloneItem(target.ProductBase, allOmitFields.ToArray());
                }
            }

            // Pictures are references to static file - link between ProductBase and image
            if (options.WithPictures)
            {
                // Picture copying is skipped in server mode. Otherwise the single-image clone
                // procedure is prepared first. Then each non-empty picture or thumbnail ID is
                // replaced on the target by the ID CloneSimplePicture returns, and an empty source
                // ID leaves the target's value untouched.
                if (!_BusinessCore.ServerMode)
                {
                    CreateCloneProcedureForSingleImage();
                    if (!string.IsNullOrEmpty(IDPicture))
                        target.IDPicture = CloneSimplePicture(IDPicture);

                    if (!string.IsNullOrEmpty(IDThumbnail))
                        target.IDThumbnail = CloneSimplePicture(IDThumbnail);
                }
            }

            // One Product has Many Languages
            // ProductBase is shared between products of the same product line
            if (options.WithLangAttrs)
            {
                // Snapshot of the target's current language attributes. Every entry still in it
                // after the loop matches no source language and is deleted.
                var copyDataList = target.ProductBase.ProductBaseLangAttrs.GetItems();

                for (int i = 0; i < this.ProductBase.ProductBaseLangAttrs.Count; i++)
                {
                    // The target's attribute object for the source language comes from
                    // AddNewProductAttrs. omitFields applies here too, so a field omitted on the
                    // product is omitted on each language as well.
                    var targetLangAttr = (ProductBaseLangAttrs)target.AddNewProductAttrs(this.ProductBase.ProductBaseLangAttrs[i].Language);
                    this.ProductBase.ProductBaseLangAttrs[i].CloneItem(targetLangAttr, omitFields);
                    copyDataList.Remove(targetLangAttr);
                }
                target.ProductBase.ProductBaseLangAttrs.Remove(copyDataList);
                // In server mode the clone procedures for other files and icons are not prepared,
                // but description files are still reconciled. They use the full-path ident (false)
                // and get a fresh Guid unless SameGuidForOtherFiles is set.
                if (!_BusinessCore.ServerMode)
                {
                    CreateCloneProcedureForOtherFiles();
                    CreateCloneProcedureForIcon();
                }
                cloneProductFiles(target, DescriptionFiles, target.DescriptionFiles, false, !options.SameGuidForOtherFiles);
            }

            // prices
            if (options.WithPrices)
            {
                // Plain prices and amount-based prices are reconciled against two separate
                // snapshots. Their counts are taken now because the snapshots shrink during the
                // loop.
                var copyDataList = target.Prices.GetItems();
                var copyDataListAmount = target.AmountEndPrices.GetItems();
                int targCount = copyDataList.Count;
                int targCountAmount = copyDataListAmount.Count;

                for (int i = 0; i < AllPrices.Count; i++)
                {
                    Price thisPrice = AllPrices[i];
                    Price price = null;
                    // MinAmount decides the kind of price. Zero or below gives a plain price keyed
                    // by currency and price list; anything above gives an amount price with that
                    // threshold. Example: MinAmount 10 adds a price to AmountEndPrices for 10
                    // units, and that price is taken out of the amount snapshot, not the plain
                    // one.
                    if (thisPrice.MinAmount <= 0)
                        price = target.AddNewPrice(thisPrice.Currency, thisPrice.PriceList);
                    else
                        price = target.AddNewAmountPrice(thisPrice.Currency, thisPrice.PriceList, thisPrice.MinAmount);
                    thisPrice.CloneItem(price);
                    if (thisPrice.MinAmount <= 0)
                        copyDataList.Remove(price);
                    else
                        copyDataListAmount.Remove(price);
                }

                // Removal of leftovers is skipped when the target had no prices of that kind
                // before the copy.
                if(targCount>0)
                    target.Prices.Remove(copyDataList);
                if (targCountAmount > 0)
                    target.AmountEndPrices.Remove(copyDataListAmount);
            }

            // Parametry - Refinement (Property - key; PropValue - Value)
            if (options.WithParameters)
            {
                /// 1) ProductPropertyRefinement
                /// Iteracia cez produokty v ProductPaarameters, hladat ich v skopirovanych atribuatoch, ak existujuikaktualizovat ak nie vytvorit cez vyuzitie Cache
                /// struktury (metoda AddNewProductParameters obsahuje vsetko)

                var copyList = target.ProductParameters.GetItems();
                // For each source parameter, the target's refinement for the same property is
                // obtained and kept. Its value is overwritten unless two things hold: the
                // refinement already existed (SaveState not INSERTED) and its IDProperty is listed
                // in IgnoredParameters. In that case the target's own value survives.
                for (int i = 0; i < ProductParameters.Count; i++)
                {
                    bool addThis = false;
                    ProductPropertyRefinement ppr = target.AddNewProductParameter(ProductParameters[i].Property);
                    copyList.Remove(ppr);
                    if (ppr.SaveState != EnumSaveState.INSERTED && options.IgnoredParameters != null && Array.IndexOf(options.IgnoredParameters, ppr.IDProperty) != -1)
                        addThis = true;
                    if (!addThis)
                        ProductParameters[i].CloneItem(ppr);
                }
                if (options.IgnoredParameters != null)
                {
                    // Existing target parameters whose property is ignored are dropped from the
                    // deletion snapshot, so they stay on the target even when the source lacks
                    // them. Walking backward keeps each removal from shifting entries not yet
                    // visited.
                    for (int i = copyList.Count - 1; i >= 0; i--)
                    {
                        ProductPropertyRefinement oldRef = copyList[i] as ProductPropertyRefinement;
                        bool isIgnored = Array.IndexOf(options.IgnoredParameters, oldRef.IDProperty) >= 0;
                        if (isIgnored)
                            copyList.Remove(oldRef);
                    }
                }
                target.ProductParameters.Remove(copyList);
            }

            // Selectable properties
            if (options.WithSelectableProps)
            {
                // If AddNewSelectableProperty throws EPropertyRefinementExists, that source
                // property is skipped. Nothing is cloned and nothing is taken out of the snapshot
                // for it.
                var copyList = target.SelectableProps.GetItems();
                for (int i = 0; i < SelectableProps.Count; ++i)
                {
                    try
                    {
                        var pSRef = target.AddNewSelectableProperty(SelectableProps[i].Property);
                        SelectableProps[i].CloneItem(pSRef);
                        copyList.Remove(pSRef);
                    }
                    catch (Quaretix.InShop.Misc.Exceptions.EPropertyRefinementExists)
                    { }
                }
                target.SelectableProps.Remove(copyList);
            }


            // inlevels
            if (options.WithInlevels)
            {
                // Inlevels are matched by Level value with the same snapshot-and-delete
                // reconciliation. Each matched item is taken out of the snapshot before its data
                // is copied into it.
                var copyList = target.Inlevels.GetItems();
                for (int i = 0; i < this.Inlevels.Count; i++)
                {
                    Inlevels level = target.AddNewLevel(this.Inlevels[i].Level);
                    copyList.Remove(level);
                    this.Inlevels[i].CloneItem(level);
                }
                target.Inlevels.Remove(copyList);
            }

            // storerooms
            if (options.WithStorerooms)
            {
                // AddNewStoreroom returns the target's entry for the same IDStoreroom when one
                // exists, so existing storeroom rows are updated rather than duplicated.
                var copyList = target.ProductInStorerooms.GetItems();
                for (int i = 0; i < ProductInStorerooms.Count; i++)
                {
                    ProductInStoreroom programm = target.AddNewStoreroom(ProductInStorerooms[i].Storeroom);
                    copyList.Remove(programm);
                    ProductInStorerooms[i].CloneItem(programm);
                }
                target.ProductInStorerooms.Remove(copyList);
            }

            // sparovane produkty
            if (options.WithCoupledProducts)
            {
                // The snapshot merges all coupled-product lists of the target. Without
                // WithAutoGroupedProducts, AUTOGROUPED entries are dropped from it, walking
                // backward by index. The target's auto-grouped links are then neither deleted nor
                // replaced, because the loop below also skips the source's AUTOGROUPED links.
                var copyList = target.getExistingCoupledProducts();
                if (!options.WithAutoGroupedProducts)
                {
                    for (int i = copyList.Count - 1; i >= 0; i--)
                    {
                        CoupledProduct coupled = copyList[i] as CoupledProduct;
                        if (coupled.Significance == (int)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED)
                            copyList.RemoveAt(i);
                    }
                }
                for (int i = 0; i < CoupledProducts.Count; i++)
                {
                    var significance = (CoupledProduct.EnumCoupledSignficance)CoupledProducts[i].Significance;
                    if (significance != CoupledProduct.EnumCoupledSignficance.AUTOGROUPED || options.WithAutoGroupedProducts)
                    {
                        // A source link is recreated on the target with the same banded product
                        // and significance. Its data is cloned only when the add call returns an
                        // item.
                        CoupledProduct coupled = target.AddNewCoupledProduct(CoupledProducts[i].BandedProduct, (CoupledProduct.EnumCoupledSignficance)CoupledProducts[i].Significance);
                        if (coupled != null)
                            CoupledProducts[i].CloneItem(coupled);
                        copyList.Remove(coupled);
                    }
                }
                // Whatever coupled links remain in the snapshot are removed from each of the
                // target's link lists that already exists.
                target.RemoveCoupledProducts(copyList);
            }

            // kompozicne skupiny
            if (options.WithComponentGroups)
            {
                // Component groups are added or updated but never deleted. There is no snapshot
                // here, so groups present only on the target stay.
                for (int i = 0; i < ComponentGroupForProducts.Count; i++)
                {
                    //skopirovanie ci prirsostenie kompozicnej skupiny produktu
                    ComponentGroupForProduct cg = target.AddComponentGroup(ComponentGroupForProducts[i].ComponentGroup);
                    // skopirovanie dat
                    ComponentGroupForProducts[i].CloneItem(cg);
                    //  postupne prejdenie a skopirovanie komponent jednotlivych produktov v kompozicnej skupine
                    for (int j = 0; j < ComponentGroupForProducts[i].Components.Count; j++)
                    {
                        // The target group's component for the same product is filled in two
                        // steps. First the source component's data goes into c.ComponentOfProduct
                        // when that is present. Then the link record at the same index j of
                        // ComponentForProductCompGroups is cloned into c, so the code pairs the
                        // two source lists by index.
                        ComponentForProductCompGroup c = cg.AddNewComponent(ComponentGroupForProducts[i].Components[j].Product);
                        if (ComponentGroupForProducts[i].Components[j] != null)
                        {
                            if (c.ComponentOfProduct != null)
                                ComponentGroupForProducts[i].Components[j].CloneItem(c.ComponentOfProduct);
                        }
                        ComponentGroupForProducts[i].ComponentForProductCompGroups[j].CloneItem(c);
                    }
                }
            }

            // Other files and protected files use the file-name ident (true). Except in server
            // mode, the clone procedures for files and icons are prepared before the records are
            // copied.
            if (options.WithOtherFiles)
            {
                if (!_BusinessCore.ServerMode)
                {
                    CreateCloneProcedureForOtherFiles();
                    CreateCloneProcedureForIcon();
                }
                URLReferenceCollection sourceProductFiles = ProductFiles;
                URLReferenceCollection targetProductFiles = target.ProductFiles;
                cloneProductFiles(target, sourceProductFiles, targetProductFiles, true, !options.SameGuidForOtherFiles);
                cloneProductFiles(target, ProtectedFiles, target.ProtectedFiles, true, !options.SameGuidForOtherFiles);
            }

            // Asocovane externi kategorie (napriklad TRANSAQ, BrouziMarket, ...)
            if (options.WithExternalCategories)
            {
                // External category links are matched by ExternalService and reconciled the same
                // way as the sections above.
                var copyList = target.ExternalCategories.GetItems();
                for (int i = 0; i < ExternalCategories.Count; ++i)
                {
                    var tc = ExternalCategories[i];
                    var tt = target.AddExternalCategoryService(tc.ExternalService);
                    tc.CloneItem(tt);
                    copyList.Remove(tt);
                }
                target.ExternalCategories.Remove(copyList);
            }

            // Each margin or discount present on the source is added to the target and copied. One
            // missing on the source leaves the target's as it is, except the action discount,
            // which is removed from the target when the source has none.
            Discount d;
            if (MinimalMarginToBuyingPrice != null)
            {
                d = target.AddMinimalMarginToBuyingPrice();
                MinimalMarginToBuyingPrice.CloneItem(d);
            }

            if (MarginToBuyingPrice != null)
            {
                d = target.AddMarginToBuyingPrice();
                MarginToBuyingPrice.CloneItem(d);
            }

            if (DiscountToRecommendedPrice != null)
            {
                d = target.AddDiscountToRecommendedPrice();
                DiscountToRecommendedPrice.CloneItem(d);
            }

            if (ActionDiscount != null)
            {
                d = target.AddActionDiscount();
                ActionDiscount.CloneItem(d);
            }
            else
            {
                if (target.ActionDiscount != null)
                {
                    target.RemoveActionDiscount();
                }
            }

            // Extra-pay values are plain assignments, copied regardless of any option flag.
            target.SettlingExtraPay = SettlingExtraPay;
            target.AuthorExtraPay = AuthorExtraPay;
            target.UserExtraPay1 = UserExtraPay1;
            target.UserExtraPay2 = UserExtraPay2;
            target.UserExtraPay3 = UserExtraPay3;
        }

        /// <summary>
        /// Zkopiruje vlastnosti objektu do zadaneho objektu
        /// </summary>
        /// <param name="target">Objekt, do ktereho se maji vlastnosti zkopirovat.</param>
        /// <param name="options">Rozsirene nastaveni klonovani.</param>
        /// <param name="omitFields">Atributy, ktere se maji vynechat.</param>
        /// <returns>Task na ktery se pricka (pomoci await).</returns>
        public async System.Threading.Tasks.Task CloneItemToAsync(Product target, CloneProductOptions options, string[] omitFields)
        {
            // Same rules and section order as CloneItemTo. The base fields and ProductBase are
            // copied through the awaited CloneItemAsync overloads.
            if (options == null) options = new CloneProductOptions(true);
            await base.CloneItemAsync(target, omitFields);

            if (options.WithCatalogueNumber)
                await ProductBase.CloneItemAsync(target.ProductBase, omitFields);
            else
            {
                if (omitFields == null || omitFields.Length == 0)
                    await ProductBase.CloneItemAsync(target.ProductBase, new string[] { "CatalogueNumber" });
                else
                {
                    System.Collections.Generic.List<string> allOmitFields = new System.Collections.Generic.List<string>();
                    allOmitFields.AddRange(omitFields);
                    allOmitFields.Add("CatalogueNumber");
                    await ProductBase.CloneItemAsync(target.ProductBase, allOmitFields.ToArray());
                }
            }

            // Pictures are references to static file - link between ProductBase and image
            if (options.WithPictures)
            {
                if (!_BusinessCore.ServerMode)
                {
                    CreateCloneProcedureForSingleImage();
                    if (!string.IsNullOrEmpty(IDPicture))
                        target.IDPicture = CloneSimplePicture(IDPicture);

                    if (!string.IsNullOrEmpty(IDThumbnail))
                        target.IDThumbnail = CloneSimplePicture(IDThumbnail);
                }
            }

            // One Product has Many Languages
            // ProductBase is shared between products of the same product line
            if (options.WithLangAttrs)
            {
                int targetCount = await target.ProductBase.ProductBaseLangAttrs.GetCountAsync();
                int thisCount = await this.ProductBase.ProductBaseLangAttrs.GetCountAsync();
                var existingLangAttrs = target.ProductBase.ProductBaseLangAttrs.GetItems();

                for (int i = 0; i < thisCount; i++)
                {
                    // Source language attributes are read one at a time with GetObjectAsync, over
                    // the count fetched up front. The target side still uses the synchronous
                    // GetItems snapshot and AddNewProductAttrs.
                    var thisAttrs = (ProductBaseLangAttrs)await this.ProductBase.ProductBaseLangAttrs.GetObjectAsync(i);
                    var targetAttrs = (ProductBaseLangAttrs)target.AddNewProductAttrs(thisAttrs.Language);
                    thisAttrs.CloneItem(targetAttrs, omitFields);
                    existingLangAttrs.Remove(targetAttrs);
                }
                target.ProductBase.ProductBaseLangAttrs.Remove(existingLangAttrs);
                if (!_BusinessCore.ServerMode)
                {
                    CreateCloneProcedureForOtherFiles();
                    CreateCloneProcedureForIcon();
                }
                cloneProductFiles(target, DescriptionFiles, target.DescriptionFiles, false, !options.SameGuidForOtherFiles);
            }

            // prices
            if (options.WithPrices)
            {
                //prace s prices pripadne ich prisposobenie
                int thisCount = await AllPrices.GetCountAsync();
                int targetCount = await target.AllPrices.GetCountAsync();
                int targetAmountCount = await target.AmountEndPrices.GetCountAsync();

                // Both snapshots come from GetItemsAsync, and the loop reads each source price
                // through AllPrices.GetObjectAsync.
                var existingPrices = await target.Prices.GetItemsAsync();
                var existingAmountPrices = await target.AmountEndPrices.GetItemsAsync();
                // Ak som priamo pouzil targetCount potom tam kazdym prejdenim for cyklu stupne∆ pocet o jedno z dovodu aktualisicie zoznamov
                // Problemom je ze pokial pri oldPricesCount = 0; potom by sa nemalo v podmienke nahrdavat neni co maze 
                int oldPricesCount = existingPrices.Count;
                int oldAmountPricesCount = existingAmountPrices.Count;

                for (int i = 0; i < thisCount; i++)
                {
                    // Ziskanie aktualnej ceny na danej pozicii 
                    Price sourcePrice = (Price)await AllPrices.GetObjectAsync(i);

                    Price price;
                    // Same split as the synchronous path: a MinAmount of 0 or less goes to plain
                    // prices, anything above goes to amount prices with that threshold.
                    if (sourcePrice.MinAmount <= 0)
                        price = target.AddNewPrice(sourcePrice.Currency, sourcePrice.PriceList);
                    else
                        price = target.AddNewAmountPrice(sourcePrice.Currency, sourcePrice.PriceList, sourcePrice.MinAmount);

                    sourcePrice.CloneItem(price);
                    if (sourcePrice.MinAmount <= 0)
                        existingPrices.Remove(price);
                    else
                        existingAmountPrices.Remove(price);
                }

                if (oldPricesCount > 0)
                    target.Prices.Remove(existingPrices);
                if (oldAmountPricesCount > 0)
                    target.AmountEndPrices.Remove(existingAmountPrices);
            }

            // Parametry - Refinement (Property - key; PropValue - Value)
            if (options.WithParameters)
            {
                /// 1) ProductPropertyRefinement
                /// Iteracia cez produokty v ProductPaarameters, hladat ich v skopirovanych atribuatoch, ak existujuikaktualizovat ak nie vytvorit cez vyuzitie Cache
                /// struktury (metoda AddNewProductParameters obsahuje vsetko)

                var existingParameters = await target.ProductParameters.GetItemsAsync();
                int thisCount = await ProductParameters.GetCountAsync();
                int targetCount = await target.ProductParameters.GetCountAsync();
                for (int i = 0; i < thisCount; i++)
                {
                    bool isIgnored = false;
                    // Each source parameter is fetched with GetObjectAsync. The ignore rule
                    // matches CloneItemTo: an already existing target refinement for a property in
                    // IgnoredParameters keeps its value.
                    ProductPropertyRefinement thisItem = (ProductPropertyRefinement)await ProductParameters.GetObjectAsync(i);
                    ProductPropertyRefinement pRef = target.AddNewProductParameter(thisItem.Property);
                    existingParameters.Remove(pRef);
                    if (pRef.SaveState != EnumSaveState.INSERTED && options.IgnoredParameters != null && Array.IndexOf(options.IgnoredParameters, pRef.IDProperty) != -1)
                        isIgnored = true;
                    if (!isIgnored)
                        thisItem.CloneItem(pRef);
                }
                if (options.IgnoredParameters != null)
                {
                    for (int i = existingParameters.Count - 1; i >= 0; i--)
                    {
                        ProductPropertyRefinement oldRef = existingParameters[i] as ProductPropertyRefinement;
                        bool isIgnored = Array.IndexOf(options.IgnoredParameters, oldRef.IDProperty) >= 0;
                        if (isIgnored)
                            existingParameters.Remove(oldRef);
                    }
                }
                target.ProductParameters.Remove(existingParameters);
            }

            // Selectable properties
            if (options.WithSelectableProps)
            {
                var existingProps = await target.SelectableProps.GetItemsAsync();
                int thisCount = await this.SelectableProps.GetCountAsync();
                int targetCount = await target.SelectableProps.GetCountAsync();
                for (int i = 0; i < thisCount; ++i)
                {
                    try
                    {
                        // The fetch sits inside the try. An EPropertyRefinementExists from
                        // AddNewSelectableProperty therefore skips this property, as in the
                        // synchronous path.
                        var thisItem = (ProductPropertyRefinement)await SelectableProps.GetObjectAsync(i);
                        var pSRef = target.AddNewSelectableProperty(thisItem.Property);
                        thisItem.CloneItem(pSRef);
                        existingProps.Remove(pSRef);
                    }
                    catch (Quaretix.InShop.Misc.Exceptions.EPropertyRefinementExists)
                    { }
                }
                target.SelectableProps.Remove(existingProps);
            }


            // inlevels
            if (options.WithInlevels)
            {
                var existingInLevels = await target.Inlevels.GetItemsAsync();
                int thisCount = await this.Inlevels.GetCountAsync();
                int targetCount = await target.Inlevels.GetCountAsync();
                for (int i = 0; i < thisCount; i++)
                {
                    // Inlevels here, and storerooms below, follow the same match-by-key
                    // reconciliation, reading each source item with GetObjectAsync.
                    Inlevels thisItem = (Inlevels)await this.Inlevels.GetObjectAsync(i);
                    Inlevels inLevels = target.AddNewLevel(thisItem.Level);
                    existingInLevels.Remove(inLevels);
                    thisItem.CloneItem(inLevels);
                }
                target.Inlevels.Remove(existingInLevels);
            }

            // storerooms
            if (options.WithStorerooms)
            {
                var existingStorerooms = await target.ProductInStorerooms.GetItemsAsync();
                int thisCount = await ProductInStorerooms.GetCountAsync();
                int targetCount = await target.ProductInStorerooms.GetCountAsync();
                for (int i = 0; i < thisCount; i++)
                {
                    ProductInStoreroom thisItem = (ProductInStoreroom)await ProductInStorerooms.GetObjectAsync(i);
                    ProductInStoreroom item = target.AddNewStoreroom(thisItem.Storeroom);
                    existingStorerooms.Remove(item);
                    thisItem.CloneItem(item);
                }
                target.ProductInStorerooms.Remove(existingStorerooms);
            }

            // sparovane produkty
            if (options.WithCoupledProducts)
            {
                // The target's merged link list is built through getExistingCoupledProductsAsync.
                // The copy loop itself walks CoupledProducts synchronously by index.
                var existingCoupledProducts = await target.getExistingCoupledProductsAsync();
                var thisCoupledProducts = await getExistingCoupledProductsAsync();
                if (!options.WithAutoGroupedProducts)
                {
                    for (int i = existingCoupledProducts.Count - 1; i >= 0; i--)
                    {
                        CoupledProduct coupled = existingCoupledProducts[i] as CoupledProduct;
                        if (coupled.Significance == (int)CoupledProduct.EnumCoupledSignficance.AUTOGROUPED)
                            existingCoupledProducts.RemoveAt(i);
                    }
                }
                for (int i = 0; i < CoupledProducts.Count; i++)
                {
                    var significance = (CoupledProduct.EnumCoupledSignficance)CoupledProducts[i].Significance;
                    if (significance != CoupledProduct.EnumCoupledSignficance.AUTOGROUPED || options.WithAutoGroupedProducts)
                    {
                        CoupledProduct coupled = target.AddNewCoupledProduct(CoupledProducts[i].BandedProduct, (CoupledProduct.EnumCoupledSignficance)CoupledProducts[i].Significance);
                        if (coupled != null)
                            CoupledProducts[i].CloneItem(coupled);
                        existingCoupledProducts.Remove(coupled);
                    }
                }
                target.RemoveCoupledProducts(existingCoupledProducts);
            }

            // kompozicne skupiny
            if (options.WithComponentGroups)
            {
                for (int i = 0; i < ComponentGroupForProducts.Count; i++)
                {
                    //skopirovanie ci prirsostenie kompozicnej skupiny produktu
                    ComponentGroupForProduct cg = target.AddComponentGroup(ComponentGroupForProducts[i].ComponentGroup);
                    // skopirovanie dat
                    ComponentGroupForProducts[i].CloneItem(cg);
                    //  postupne prejdenie a skopirovanie komponent jednotlivych produktov v kompozicnej skupine
                    for (int j = 0; j < ComponentGroupForProducts[i].Components.Count; j++)
                    {
                        ComponentForProductCompGroup c = cg.AddNewComponent(ComponentGroupForProducts[i].Components[j].Product);
                        if (ComponentGroupForProducts[i].Components[j] != null)
                        {
                            if (c.ComponentOfProduct != null)
                                ComponentGroupForProducts[i].Components[j].CloneItem(c.ComponentOfProduct);
                        }
                        ComponentGroupForProducts[i].ComponentForProductCompGroups[j].CloneItem(c);
                    }
                }
            }

            if (options.WithOtherFiles)
            {
                if (!_BusinessCore.ServerMode)
                {
                    CreateCloneProcedureForOtherFiles();
                    CreateCloneProcedureForIcon();
                }
                URLReferenceCollection sourceProductFiles = ProductFiles;
                URLReferenceCollection targetProductFiles = target.ProductFiles;
                await cloneProductFilesAsync(target, sourceProductFiles, targetProductFiles, true, !options.SameGuidForOtherFiles);
                // Protected files are cloned here only when the target's Type is not 4; the
                // synchronous path has no such condition.
                if (target.Type != 4)
                    await cloneProductFilesAsync(target, ProtectedFiles, target.ProtectedFiles, true, !options.SameGuidForOtherFiles);
            }

            // Asocovane externi kategorie (napriklad TRANSAQ, BrouziMarket, ...)
            if (options.WithExternalCategories)
            {
                var existingExternalCategories = await target.ExternalCategories.GetItemsAsync();
                var thisExternalCategories = await ExternalCategories.GetItemsAsync();
                // The loop reads ExternalCategories by index, as the synchronous path does, while
                // the target snapshot comes from GetItemsAsync.
                for (int i = 0; i < ExternalCategories.Count; ++i)
                {
                    var sourceItem = ExternalCategories[i];
                    var targetItem = target.AddExternalCategoryService(sourceItem.ExternalService);
                    sourceItem.CloneItem(targetItem);
                    existingExternalCategories.Remove(targetItem);
                }
                target.ExternalCategories.Remove(existingExternalCategories);
            }

            // Discounts and extra pays are copied exactly as in CloneItemTo, with no awaited
            // calls.
            Discount disc;
            if (MinimalMarginToBuyingPrice != null)
            {
                disc = target.AddMinimalMarginToBuyingPrice();
                MinimalMarginToBuyingPrice.CloneItem(disc);
            }

            if (MarginToBuyingPrice != null)
            {
                disc = target.AddMarginToBuyingPrice();
                MarginToBuyingPrice.CloneItem(disc);
            }

            if (DiscountToRecommendedPrice != null)
            {
                disc = target.AddDiscountToRecommendedPrice();
                DiscountToRecommendedPrice.CloneItem(disc);
            }

            if (ActionDiscount != null)
            {
                disc = target.AddActionDiscount();
                ActionDiscount.CloneItem(disc);
            }
            else
            {
                if (target.ActionDiscount != null)
                {
                    target.RemoveActionDiscount();
                }
            }

            target.SettlingExtraPay = SettlingExtraPay;
            target.AuthorExtraPay = AuthorExtraPay;
            target.UserExtraPay1 = UserExtraPay1;
            target.UserExtraPay2 = UserExtraPay2;
            target.UserExtraPay3 = UserExtraPay3;
        }

        /// <summary>
        /// Method for creating a new object. 
        /// IDStoreroom and OwningItem property values are set when new object is created.
        /// </summary>
        /// <param name="storeroom">Storeroom</param>
        /// <returns>Prazdny objekt</returns>
        public ProductInStoreroom AddNewStoreroom(Storeroom storeroom)
        {
            // Kontrola na zamenu neexistetneho produktu v sklade
            for (int j = 0; j < ProductInStorerooms.Count; j++)
            {
                // Linear search by IDStoreroom, so this method never adds a second entry for the
                // same storeroom. A match is returned as is, without resetting its data. Example:
                // with entries for storerooms 1 and 2, asking for 2 returns the existing entry,
                // while asking for 3 creates and appends a new one.
                if (ProductInStorerooms[j].IDStoreroom == storeroom.IDStoreroom)
                {
                    return ProductInStorerooms[j];
                }
            }

            // The new entry is built from the business core, this product as owner and the given
            // storeroom, then appended to ProductInStorerooms.
            ProductInStoreroom d = new ProductInStoreroom(_BusinessCore, this, storeroom, true);
            if (d != null)
            {
                ProductInStorerooms.Add(d);
            }
            return d;
        }

        /// <summary>
        /// Method for creating a new object. 
        /// IDStoreroom and OwningItem property values are set when new object is created.
        /// </summary>
        /// <param name="storeroom">Storeroom</param>
        /// <returns>Prazdny objekt</returns>
        public async System.Threading.Tasks.Task<ProductInStoreroom> AddNewStoreroomAsync(Storeroom storeroom)
        {
            // Kontrola na zamenu neexistetneho produktu v sklade
            for (int i = 0; i < await ProductInStorerooms.GetCountAsync(); ++i)
            {
                // Same lookup as AddNewStoreroom, but the count is awaited again on every
                // iteration and each entry is fetched with GetObjectAsync.
                ProductInStoreroom ps = await ProductInStorerooms.GetObjectAsync(i) as ProductInStoreroom;
                if (ps.IDStoreroom == storeroom.IDStoreroom)
                {
                    return ps;
                }
            }

            ProductInStoreroom dummy = new ProductInStoreroom(_BusinessCore, this, storeroom, true);
            if (dummy != null)
            {
                ProductInStorerooms.Add(dummy);
            }
            return dummy;
        }


        #endregion

        #region Private methods

        /// <summary>
        /// Returns the items of _CoupledProducts when that field is set. Otherwise it builds a new
        /// list on every call from the alternate, banded, grouped, recommended and specially
        /// recommended products, in that order.
        /// </summary>
        private BaseBusinessObjectList getExistingCoupledProducts()
        {
            //Je iba tu z dôvodu potencionálneho vyskytu koincidencie dvojice produktov ktoré by sa istým spôsobom zduplikovali
            //Vtedy sú unikatné a teda ziaden duplikat nebude treba opravovat
            //Problem avsak nastava nasledovoný , je cachovana dana kolekcia atribut za pouzitia objektu ale pokial je mazany taký coupled product 
            //nedokážem s tým nič urobit pre to "musí" byt vytvorena kolekcia az v momente potreby, nie v kontruktore aby bola overena jeho aktualisita.

            //_Recommeded., _SpeciallyRecommended., _Banded., _Coupled., _Alternate.
            if (_CoupledProducts != null) return _CoupledProducts.GetItems(); 
            BaseBusinessObjectList items = new BaseBusinessObjectList();
            items.AddRange(AlternateProducts.GetItems());
            items.AddRange(BandedProducts.GetItems());
            items.AddRange(GroupedProducts.GetItems());
            items.AddRange(RecommendedProducts.GetItems());
            items.AddRange(SpeciallyRecommendedProducts.GetItems());
            return items;
        }

        /// <summary>
        /// Async twin of getExistingCoupledProducts, awaiting GetItemsAsync on the same collections
        /// in the same order.
        /// </summary>
        private async System.Threading.Tasks.Task<BaseBusinessObjectList> getExistingCoupledProductsAsync()
        {
            //Je iba tu z dôvodu potencionálneho vyskytu koincidencie dvojice produktov ktoré by sa istým spôsobom zduplikovali
            //Vtedy sú unikatné a teda ziaden duplikat nebude treba opravovat
            //Problem avsak nastava nasledovoný , je cachovana dana kolekcia atribut za pouzitia objektu ale pokial je mazany taký coupled product 
            //nedokážem s tým nič urobit pre to "musí" byt vytvorena kolekcia az v momente potreby, nie v kontruktore aby bola overena jeho aktualisita.

            //_Recommeded., _SpeciallyRecommended., _Banded., _Coupled., _Alternate.
            if (_CoupledProducts != null) return await _CoupledProducts.GetItemsAsync();
            BaseBusinessObjectList items = new BaseBusinessObjectList();
            items.AddRange(await AlternateProducts.GetItemsAsync());
            items.AddRange(await BandedProducts.GetItemsAsync());
            items.AddRange(await GroupedProducts.GetItemsAsync());
            items.AddRange(await RecommendedProducts.GetItemsAsync());
            items.AddRange(await SpeciallyRecommendedProducts.GetItemsAsync());
            return items;
        }

        /// <summary>
        /// The same items list is passed to all six backing lists, so each link is removed from
        /// whichever list holds it. A list whose field is still null is skipped.
        /// </summary>
        private void RemoveCoupledProducts(BaseBusinessObjectList items)
        {
            //najprv kontorla existencie aby sme neupchovali pamat zbytocnym vyvorenim
            //Odkedž je to presúvané z Cache metód do Removing metód musime kontorlovat existenciu obdobne ako sme robili metóde getExistingCoupledProducts
            if (_CoupledProducts != null) _CoupledProducts.Remove(items);
            if (_AlternateProducts != null) _AlternateProducts.Remove(items);
            if (_BandedProducts != null) _BandedProducts.Remove(items);
            if (_GroupedProducts != null) _GroupedProducts.Remove(items);
            if (_RecommendedProducts != null) _RecommendedProducts.Remove(items);
            if (_SpeciallyRecommendedProducts != null) _SpeciallyRecommendedProducts.Remove(items);
        }

        #endregion

        /// <summary>
        /// Pomocná metóda na klonovanie priradených príloh.
        /// </summary>
        /// <param name="targetProduct">Cieľový produkt.</param>
        /// <param name="sourceProductFiles">Zdrojová kolekcia jazykovo nezávislých príloh.</param>
        /// <param name="targetProductFiles">Cieľová kolekcia jazykovo nezávislých príloh.</param>
        /// <param name="identFromFilenameWithExt">Či sa má pri jazykovo závislých prílohách hľadať identifikátor klonovania v názve (true) alebo v celej ceste (false).</param>
        /// <param name="newGuid">Či sa má cieľovej prílohe pridelidť nový Guid.</param>
        private void cloneProductFiles(Product targetProduct, URLReferenceCollection sourceProductFiles, URLReferenceCollection targetProductFiles, bool identFromFilenameWithExt, bool newGuid)
        {
            System.Collections.Generic.Dictionary<string, bool> targetProcessedGuids = new System.Collections.Generic.Dictionary<string, bool>();
            System.Collections.Generic.List<string> guidsToDelete = new System.Collections.Generic.List<string>();

            // For each source record, the target record is looked up by the source's Guid. If none
            // is found, a new URLReference is created with either a fresh Guid (newGuid) or the
            // source's Guid, and bound to the target's ISObject. A match is therefore only found
            // when the target already holds a record carrying the source's Guid.
            for (int urlIdx = 0; urlIdx < sourceProductFiles.Count; urlIdx++)
            {
                string sourceGuid = sourceProductFiles[urlIdx].Guid;
                bool urlAlreadyExists = false;
                URLReference targetUrlRef = targetProductFiles.FindByGuid(sourceGuid);

                if (targetUrlRef == null)
                {
                    targetUrlRef = new URLReference(_BusinessCore);
                    if (newGuid)
                        targetUrlRef.Guid = System.Guid.NewGuid().ToString();
                    else
                        targetUrlRef.Guid = sourceGuid;
                    targetUrlRef.ISObject = targetProduct.ISObject;
                }
                else
                    urlAlreadyExists = true;

                guidsToDelete.Add(targetUrlRef.Guid);

                if (!targetProcessedGuids.ContainsKey(targetUrlRef.Guid))
                    targetProcessedGuids.Add(targetUrlRef.Guid, true);

                // The record's data is cloned before the file work below, so the FileList and
                // URLReferenceLangAttrs read afterwards are the copies on the target. A new record
                // is appended only after it is filled.
                sourceProductFiles[urlIdx].CloneItem(targetUrlRef);
                if (!urlAlreadyExists)
                    targetProductFiles.Add(targetUrlRef);

                // An icon always gets a fresh IconGuid, even when the record keeps the source
                // Guid. CloneIcon receives the source icon Guid, the new icon Guid and the
                // StringUtils.GetHashCodeInvariant value of the target record's Guid.
                if (!string.IsNullOrEmpty(sourceProductFiles[urlIdx].IconGuid))
                {
                    targetUrlRef.IconGuid = System.Guid.NewGuid().ToString();
                    CloneIcon(sourceProductFiles[urlIdx].IconGuid, targetUrlRef.IconGuid, Misc.General.StringUtils.GetHashCodeInvariant(targetUrlRef.Guid));
                }

                string[] separator = { ";" };

                // FileList is split on ";" with empty parts dropped. Example: "a.pdf;;b.pdf" gives
                // a.pdf and b.pdf. The first file is cloned with the target record's Guid and each
                // later file with an empty string, and every call passes the source Guid.
                if (!string.IsNullOrEmpty(targetUrlRef.FileList))
                {
                    string[] filenames = targetUrlRef.FileList.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    for (int fileIdx = 0; fileIdx < filenames.Length; fileIdx++)
                    {
                        string filename = filenames[fileIdx];

                        //partner / 1-символ-гуида / гуид / sourceguid_name.ext
                        if (fileIdx == 0)
                            CloneOtherFile(targetUrlRef.Guid, filename, sourceProductFiles[urlIdx].Guid);
                        else
                            CloneOtherFile(string.Empty, filename, sourceProductFiles[urlIdx].Guid);
                    }
                }

                // Language-dependent files are read from each language attribute's FileList on the
                // target record. With identFromFilenameWithExt false the ident is the name without
                // extension, so "manual.pdf" becomes "manual"; with true it is passed whole. Each
                // call carries the target Guid, the attribute's language and the source Guid.
                if (!targetUrlRef.LangInDependent)
                {
                    for (int attrsIdx = 0; attrsIdx < targetUrlRef.URLReferenceLangAttrs.Count; attrsIdx++)
                    {
                        URLReferenceLangAttrs sourceAttrs = targetUrlRef.URLReferenceLangAttrs[attrsIdx];

                        if (!string.IsNullOrEmpty(sourceAttrs.FileList))
                        {
                            string[] filenames = sourceAttrs.FileList.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                            for (int fileIdx = 0; fileIdx < filenames.Length; fileIdx++)
                            {
                                string ident = filenames[fileIdx];
                                if (!identFromFilenameWithExt)
                                    ident = System.IO.Path.GetFileNameWithoutExtension(ident);

                                //partner / 1-символ-гуида / гуид / langattrs / LNG / sourceguid_name.ext
                                if (fileIdx == 0)
                                    CloneOtherLangFile(targetUrlRef.Guid, ident, sourceAttrs.Language, sourceGuid);
                                else
                                    CloneOtherLangFile(targetUrlRef.Guid, ident, sourceAttrs.Language, sourceGuid);
                            }
                        }
                    }
                }
            }
        }
    }
}
