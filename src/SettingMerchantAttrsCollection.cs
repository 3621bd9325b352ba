/*
 * The merchant level of a setting holder's settings. It declares nothing beyond constructors that
 * forward to SettingAttrsCollection, which supplies lookup by name and by index.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The merchant settings of a setting holder.
    /// </summary>
    public class SettingMerchantAttrsCollection : SettingAttrsCollection
    {
        public SettingMerchantAttrsCollection(BusinessCore inpBussinessCore, string inpName, SettingHolder owner)
            : base(inpBussinessCore, inpName, owner)
        {
        }

        public SettingMerchantAttrsCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }
    }
}
