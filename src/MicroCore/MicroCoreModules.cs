/*
 * Creates one module per slot over the same DBEngine: a LevelModule for levels and a plain
 * BaseModule everywhere else. The modules are grouped into nested holder classes, so callers reach
 * a module by path, such as Catalogue.Prices.Discount.
 */
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// The data modules of one BusinessCore, in the groups the business objects name them by.
    /// </summary>
    public class MicroCoreModules
    {
        public class BasesModules
        {
            public BaseModule BaseModule;
        }

        public class ProductsModules
        {
            public BaseModule ProductBase;
        }

        public class PricesModules
        {
            public BaseModule PriceList;
            public BaseModule Discount;
        }

        public class LevelsModules
        {
            public Catalogue.Levels.LevelModule Level;
        }

        public class CatalogueModules
        {
            /// <summary>
            /// The group objects are created at declaration, so only the leaf module fields are
            /// null until the outer constructor fills them.
            /// </summary>
            public ProductsModules Products = new ProductsModules();
            public PricesModules Prices = new PricesModules();
            public LevelsModules Levels = new LevelsModules();
        }

        public class OrdersModules
        {
            public BaseModule PaymentMethod;
        }

        /// <summary>
        /// Field initializers run before this body, so Bases, Catalogue and Orders already exist
        /// when their leaf fields are assigned here.
        /// </summary>
        public MicroCoreModules(DBEngine dbEngine)
        {
            Bases.BaseModule = new BaseModule(dbEngine);
            Catalogue.Products.ProductBase = new BaseModule(dbEngine);
            Catalogue.Prices.PriceList = new BaseModule(dbEngine);
            Catalogue.Prices.Discount = new BaseModule(dbEngine);
            Catalogue.Levels.Level = new Catalogue.Levels.LevelModule(dbEngine);
            Orders.PaymentMethod = new BaseModule(dbEngine);
        }

        public BasesModules Bases = new BasesModules();
        public CatalogueModules Catalogue = new CatalogueModules();
        public OrdersModules Orders = new OrdersModules();

        /// <summary>
        /// Delegates to Bases.BaseModule.WriteError, which writes the level and the exception to
        /// the trace.
        /// </summary>
        public void WriteError(System.Exception e, int level)
        {
            Bases.BaseModule.WriteError(e, level);
        }
    }
}
