/*
 * The forced level of a setting holder's settings. Its constructors only forward to
 * SettingAttrsCollection, which supplies the indexer and the case-insensitive FindByName.
 */
namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The forced settings of a setting holder.
    /// </summary>
    public class SettingForcedAttrsCollection : SettingAttrsCollection
    {
        public SettingForcedAttrsCollection(BusinessCore inpBussinessCore, string inpName, SettingHolder owner)
            : base(inpBussinessCore, inpName, owner)
        {
        }

        public SettingForcedAttrsCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }
    }
}
