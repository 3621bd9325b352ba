using System.Threading;
using Quaretix.InShop.MicroCore.BaseElements;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Readable names of stored states, from the Czech or English text table.
    /// </summary>
    public partial class BusinessCore
    {
        /// <summary>
        /// The name of the delivery state in Czech when the UI culture is Czech, else in English; null for an
        /// unknown state.
        /// </summary>
        public string getDeliveryStateName(EnumDeliveryState state)
        {
            return GetTextTable().GetText("DeliveryState." + state.ToString());
        }

        private static TextTable GetTextTable()
        {
            return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "cs" ? CZTextTable.GetInstance() : ENTextTable.GetInstance();
        }
    }
}
