using System;

namespace Quaretix.InShop.Modules.PriceModule
{
    /// <summary>
    /// Price arithmetic shared by the business objects.
    /// </summary>
    public static class CalcPrice
    {
        public enum EnumRoundType
        {
            ROUND
        }

        /// <summary>
        /// Rounds a price to the decimal places of the currency (halves away from zero); without
        /// roundToCurrency the value is returned as it is.
        /// </summary>
        public static double RoundPrice(bool roundToCurrency, EnumRoundType roundType, BusinessLayer.Currency currency, double value)
        {
            if (!roundToCurrency) return value;
            return Math.Round(value, currency.Decimals, MidpointRounding.AwayFromZero);
        }
    }
}
