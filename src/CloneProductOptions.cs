namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Which sections Product.CloneItemTo copies into the target product.
    /// </summary>
    public class CloneProductOptions
    {
        /// <summary>
        /// Every section on (true) or off (false); the files get new guids.
        /// </summary>
        public CloneProductOptions(bool all)
        {
            WithCatalogueNumber = all;
            WithPictures = all;
            WithLangAttrs = all;
            WithPrices = all;
            WithParameters = all;
            WithSelectableProps = all;
            WithInlevels = all;
            WithStorerooms = all;
            WithCoupledProducts = all;
            WithAutoGroupedProducts = all;
            WithComponentGroups = all;
            WithOtherFiles = all;
            WithExternalCategories = all;
        }

        public bool WithCatalogueNumber { get; set; }
        public bool WithPictures { get; set; }
        public bool WithLangAttrs { get; set; }
        public bool WithPrices { get; set; }
        public bool WithParameters { get; set; }
        /// <summary>
        /// Properties (IDProperty) whose values the target keeps.
        /// </summary>
        public int[] IgnoredParameters { get; set; }
        public bool WithSelectableProps { get; set; }
        public bool WithInlevels { get; set; }
        public bool WithStorerooms { get; set; }
        public bool WithCoupledProducts { get; set; }
        /// <summary>
        /// Links the shop made for product groups (AUTOGROUPED) are copied and replaced too.
        /// </summary>
        public bool WithAutoGroupedProducts { get; set; }
        public bool WithComponentGroups { get; set; }
        public bool WithOtherFiles { get; set; }
        /// <summary>
        /// The copied file references keep the source guids.
        /// </summary>
        public bool SameGuidForOtherFiles { get; set; }
        public bool WithExternalCategories { get; set; }
    }
}
