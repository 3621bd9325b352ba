/*
 * Counts business objects against maximum-count restrictions read from the Restrictions table. The
 * base class holds the limit, the count found at start-up, and the additions and deletions seen
 * since. IsValid compares their net total with the limit and treats zero or less as no limit. Each
 * subclass fills OriginalCount from a collection in Init or InitAsync and throws
 * EDisabledByRestriction from IncAddedCount once the limit is exceeded. The public constructors
 * initialise synchronously, while the static CreateAsync factories use a name-only constructor and
 * then await InitAsync.
 */
using System;
using System.Threading.Tasks;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Global;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    public abstract class MaxCountRestrictionValidator : IMaxCountValidator
    {
        /// <summary>
        /// Key looked up in Restrictions.Table to find the limit.
        /// </summary>
        protected string RestrictionName;

        /// <summary>
        /// Calls the virtual Init from the base constructor, so a subclass override runs before the
        /// subclass constructor body.
        /// </summary>
        public MaxCountRestrictionValidator(BusinessCore core, string restrictionName)
        {
            RestrictionName = restrictionName;
            Init(core);
        }

        /// <summary>
        /// Leaves the limit and all counts at 0 until InitAsync is awaited; a limit of 0 counts as
        /// unlimited in IsValid.
        /// </summary>
        protected MaxCountRestrictionValidator(string restrictionName)
        {
            RestrictionName = restrictionName;
        }

        public int MaxAllowedCount { get; set; }
        public int OriginalCount { get; protected set; }
        public int AddedCount { get; private set; }
        public int DeletedCount { get; private set; }

        /// <summary>
        /// Net count: for example, 10 found at start, 3 added and 1 deleted give 12.
        /// </summary>
        public int CurrentCount
        {
            get
            {
                return OriginalCount + AddedCount - DeletedCount;
            }
        }

        /// <summary>
        /// Starts from -1 (no limit) and takes the configured value only outside demo mode and when
        /// the restriction exists; the conversion is given -1 as its default.
        /// </summary>
        protected virtual void Init(BusinessCore core)
        {
            MaxAllowedCount = -1;
            if (!Restrictions.Loaded)
            {
                Restrictions.LoadData(core.DBEngineMod);
            }

            if (!Restrictions.IsDemo && Restrictions.Table.ContainsKey(RestrictionName))
                MaxAllowedCount = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToInt(Restrictions.Table[RestrictionName].Value, -1);
        }

        protected virtual async Task InitAsync(BusinessCore core)
        {
            MaxAllowedCount = -1;

            if (!Restrictions.Loaded)
            {
                Restrictions.LoadData(core.DBEngineMod);
            }

            if (!Restrictions.IsDemo && Restrictions.Table.ContainsKey(RestrictionName))
                MaxAllowedCount = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToInt(Restrictions.Table[RestrictionName].Value, -1);
        }

        /// <summary>
        /// With a limit of 5, a current count of 5 is valid and 6 is not; a limit of 0 or less
        /// always passes.
        /// </summary>
        public bool IsValid()
        {
            return MaxAllowedCount <= 0 || (CurrentCount <= MaxAllowedCount);
        }

        /// <summary>
        /// Only counts; the limit check is left to subclass overrides.
        /// </summary>
        public virtual void IncAddedCount(BaseBusinessObject obj)
        {
            AddedCount++;
        }

        public virtual void IncDeletedCount(BaseBusinessObject obj)
        {
            DeletedCount++;
        }

        public virtual void OnEdited(BaseBusinessObject obj)
        {

        }
    }

    /// <summary>
    /// Limits the number of products under the "product_count" restriction.
    /// </summary>
    public class MaxProductCountRestrictionValidator : MaxCountRestrictionValidator
    {
        public MaxProductCountRestrictionValidator(BusinessCore core) : base(core, "product_count") { }

        /// <summary>
        /// Used by CreateAsync so that Init does not run synchronously.
        /// </summary>
        protected MaxProductCountRestrictionValidator() : base("product_count") { }

        public static async Task<MaxProductCountRestrictionValidator> CreateAsync(BusinessCore core)
        {
            MaxProductCountRestrictionValidator validator = new MaxProductCountRestrictionValidator();
            await validator.InitAsync(core);
            return validator;
        }

        protected virtual ProductCollection GetProductCollection(BusinessCore core)
        {
            ProductCollection allItems = new ProductCollection(core, "AllProducts");
            return allItems;
        }

        protected override void Init(BusinessCore core)
        {
            base.Init(core);

            // Counted through the virtual GetProductCollection, so a subclass can filter which
            // products count.
            ProductCollection allItems = GetProductCollection(core);
            OriginalCount = allItems.Count;
        }

        protected override async Task InitAsync(BusinessCore core)
        {
            await base.InitAsync(core);
            
            ProductCollection allItems = GetProductCollection(core);
            OriginalCount = await allItems.GetCountAsync();
        }

        /// <summary>
        /// Counts the new product first and checks afterwards, so the added count stays raised when
        /// the exception is thrown.
        /// </summary>
        public override void IncAddedCount(BaseBusinessObject obj)
        {
            base.IncAddedCount(obj);

            if (!IsValid())
                throw new EDisabledByRestriction($"Překročen max. povolený počet produktů. Nyní: {CurrentCount}, povoleno: {MaxAllowedCount}");
        }

        public override void OnEdited(BaseBusinessObject obj)
        {
            base.OnEdited(obj);
        }
    }

    /// <summary>
    /// Counts only products whose Forbidden flag is false. Forbidding or re-enabling an existing
    /// product moves the count like a delete or an add.
    /// </summary>
    public class MaxEnabledProductCountRestrictionValidator : MaxProductCountRestrictionValidator
    {
        public MaxEnabledProductCountRestrictionValidator(BusinessCore core) : base(core) { }
        protected MaxEnabledProductCountRestrictionValidator() { }

        public static new async Task<MaxEnabledProductCountRestrictionValidator> CreateAsync(BusinessCore core)
        {
            MaxEnabledProductCountRestrictionValidator validator = new MaxEnabledProductCountRestrictionValidator();
            await validator.InitAsync(core);
            return validator;
        }

        protected override ProductCollection GetProductCollection(BusinessCore core)
        {
            ProductCollection allItems = base.GetProductCollection(core);
            // Keeps only products with Forbidden false in the starting count.
            allItems.setBoolFilterConditionNullable("Forbidden", false);
            return allItems;
        }

        /// <summary>
        /// A forbidden product or a non-product object is not counted, and no limit check runs for
        /// it.
        /// </summary>
        public override void IncAddedCount(BaseBusinessObject obj)
        {
            Product product = obj as Product;
            if (product != null)
            {
                if (!product.Forbidden)
                    base.IncAddedCount(obj);
            }
        }

        /// <summary>
        /// Acts only when Forbidden differs from PrevForbidden. Forbidding a product that was
        /// enabled counts a deletion. Enabling a product that was forbidden counts an addition,
        /// which is checked against the limit.
        /// </summary>
        public override void OnEdited(BaseBusinessObject obj)
        {
            Product product = obj as Product;
            if (product != null)
                if (product.Forbidden != product.PrevForbidden)
                {
                    Product prevProduct = product;
                    // An inserted product that has an original object takes its previous flag from
                    // that original instead.
                    if (product.HasOriginalObject() && product.IsInserted)
                    {
                        prevProduct = product.GetOriginalObject() as Product;
                    }

                    if (product.Forbidden && !prevProduct.PrevForbidden)
                        base.IncDeletedCount(obj);
                    else if (prevProduct.PrevForbidden && !product.Forbidden)
                    {
                        // A refused re-enable does not stay counted.
                        try { base.IncAddedCount(product); }
                        catch (EDisabledByRestriction) { base.IncDeletedCount(product); throw; }
                    }
                }
        }

        /// <summary>
        /// Counts a deletion only when the product was not forbidden before, because forbidden
        /// products are left out of the count. For example, deleting a product whose previous flag
        /// is true leaves CurrentCount unchanged.
        /// </summary>
        public override void IncDeletedCount(BaseBusinessObject obj)
        {
            Product product = obj as Product;
            if (product != null)
            {
                Product prevProduct = product;
                if (product.HasOriginalObject() && product.IsInserted)
                {
                    prevProduct = product.GetOriginalObject() as Product;
                }

                if (!prevProduct.PrevForbidden)
                    base.IncDeletedCount(obj);
            }
        }
    }

    /// <summary>
    /// Limits price lists under "pricelist_count"; the starting count is the size of the
    /// "PriceLists" collection.
    /// </summary>
    public class MaxPriceListCountRestrictionValidator : MaxCountRestrictionValidator
    {
        public MaxPriceListCountRestrictionValidator(BusinessCore core) : base(core, "pricelist_count") { }

        protected override void Init(BusinessCore core)
        {
            base.Init(core);

            PriceListCollection allItems = new PriceListCollection(core, "PriceLists");
            OriginalCount = allItems.Count;
        }

        protected override async Task InitAsync(BusinessCore core)
        {
            await base.InitAsync(core);
            
            PriceListCollection allItems = new PriceListCollection(core, "PriceLists");
            OriginalCount = await allItems.GetCountAsync();
        }

        protected MaxPriceListCountRestrictionValidator() : base("pricelist_count") { }

        public static async Task<MaxPriceListCountRestrictionValidator> CreateAsync(BusinessCore core)
        {
            MaxPriceListCountRestrictionValidator validator = new MaxPriceListCountRestrictionValidator();
            await validator.InitAsync(core);
            return validator;
        }

        public override void IncAddedCount(BaseBusinessObject obj)
        {
            base.IncAddedCount(obj);

            if (!IsValid())
                throw new EDisabledByRestriction($"Překročen max. povolený počet ceníků. Nyní: {CurrentCount}, povoleno: {MaxAllowedCount}");
        }
    }

    /// <summary>
    /// Limits account groups under "accountgroup_count", leaving access groups and built-in groups
    /// out of the count.
    /// </summary>
    public class MaxAccountGroupCountRestrictionValidator : MaxCountRestrictionValidator
    {
        public MaxAccountGroupCountRestrictionValidator(BusinessCore core) : base(core, "accountgroup_count") { }

        protected override void Init(BusinessCore core)
        {
            base.Init(core);
            // The collection excludes access groups and the loop skips built-in ones; for example,
            // 7 groups with 2 built-in give an OriginalCount of 5.
            AccountGroupCollection allItems = new AccountGroupCollection(core, "AccountGroups");
            allItems.ExcludeType = AccountGroup.EnumAccountGroupType.ACCESSGROUP;
            for (int index = 0; index < allItems.Count; index++)
            {
                AccountGroup ag = allItems[index];
                if (!ag.ISObject.BuiltIn)
                    OriginalCount++;
            }
        }

        protected override async Task InitAsync(BusinessCore core)
        {
            await base.InitAsync(core);

            AccountGroupCollection allItems = new AccountGroupCollection(core, "AccountGroups");
            allItems.ExcludeType = AccountGroup.EnumAccountGroupType.ACCESSGROUP;
            // The count is awaited again on each pass of the loop.
            for (int index = 0; index < await allItems.GetCountAsync(); index++)
            {
                AccountGroup ag = (AccountGroup)await allItems.GetObjectAsync(index);
                if (!ag.ISObject.BuiltIn)
                    OriginalCount++;
            }
        }

        protected MaxAccountGroupCountRestrictionValidator() : base("accountgroup_count") { }

        public static async Task<MaxAccountGroupCountRestrictionValidator> CreateAsync(BusinessCore core)
        {
            MaxAccountGroupCountRestrictionValidator validator = new MaxAccountGroupCountRestrictionValidator();
            await validator.InitAsync(core);
            return validator;
        }

        /// <summary>
        /// New access groups and objects that are not account groups are neither counted nor
        /// checked.
        /// </summary>
        public override void IncAddedCount(BaseBusinessObject obj)
        {
            AccountGroup ag = obj as AccountGroup;
            if (ag != null)
                if (ag.Type != AccountGroup.EnumAccountGroupType.ACCESSGROUP)
                {
                    base.IncAddedCount(obj);

                    if (!IsValid())
                        throw new EDisabledByRestriction($"Překročen max. povolený počet zákaznických skupin. Nyní: {CurrentCount}, povoleno: {MaxAllowedCount}");
                }
        }
    }

}
