namespace Quaretix.InShop.BusinessLayer.DataExchangeConfig
{
    /// <summary>
    /// One item of the data exchange configuration.
    /// </summary>
    public class ExchConfigItem
    {
        /// <summary>
        /// Default: items are selected by their keys; IgnoreMissing: all items are taken.
        /// </summary>
        public enum JSKeysMode
        {
            Default,
            IgnoreMissing
        }
    }
}
