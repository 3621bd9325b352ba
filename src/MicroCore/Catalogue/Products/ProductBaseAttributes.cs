/*
 * Holds the stored fields of one base product, with IDProductBase as the key that the
 * GetPrimaryKey and SetPrimaryKey overrides read and write.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
    /// <summary>
    /// Stored fields of a base product, shared by the products of one product line.
    /// </summary>
    public class ProductBaseAttributes : BaseAttributes
    {
        public int IDProductBase = INT_NULL_KEY;
        public string CatalogueNumber = String.Empty;
        public short Type = 0;
        public short Kind = 0;
        public double Guarantee = 0;
        public double DeliveryTime = 0;
        public double PiecesInPackage = 0;
        public bool AlwaysSeparatePack = false;
        public bool AllInOnePack = false;
        /// <summary>
        /// Dates start at DBEngine.DATETIME_NULL_VALUE instead of default(DateTime), so an unset
        /// date carries the engine's null value.
        /// </summary>
        public DateTime Date1 = DBEngine.DATETIME_NULL_VALUE;
        public DateTime Date2 = DBEngine.DATETIME_NULL_VALUE;
        public DateTime Date3 = DBEngine.DATETIME_NULL_VALUE;
        public double Number1 = 0;
        public double Number2 = 0;
        public double Number3 = 0;
        public double Number4 = 0;
        public double Number5 = 0;

        /// <summary>
        /// Long-key calls fall back to this method: GetLongPrimaryKey widens the int, and
        /// SetPrimaryKey(long) casts down to the setter below.
        /// </summary>
        public override int GetPrimaryKey()
        {
            return IDProductBase;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDProductBase = Value;
        }
    }
}
