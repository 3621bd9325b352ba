/*
 * The basic level of a setting holder's settings. It adds nothing to SettingAttrsCollection,
 * passing its constructor arguments on unchanged, so FindByName and the typed indexer come from
 * there.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The basic settings of a setting holder.
    /// </summary>
    public class SettingBasicAttrsCollection : SettingAttrsCollection
    {
        public SettingBasicAttrsCollection(BusinessCore inpBussinessCore, string inpName, SettingHolder owner)
            : base(inpBussinessCore, inpName, owner)
        {
        }

        public SettingBasicAttrsCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }
    }
}
