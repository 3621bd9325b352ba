using System;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Settings of one level of a setting holder, found by name.
    /// </summary>
    public abstract class SettingAttrsCollection : BasicCollection
    {
        protected SettingAttrsCollection(BusinessCore inpBussinessCore, string inpName, SettingHolder owner)
            : base(inpBussinessCore, inpName, owner)
        {
        }

        protected SettingAttrsCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }

        public new SettingAttrs this[int index]
        {
            get { return (SettingAttrs)GetObject(index); }
        }

        /// <summary>
        /// The setting with the name (letter case ignored), or null.
        /// </summary>
        public SettingAttrs FindByName(string name)
        {
            for (int i = 0; i < Count; i++)
                if (string.Equals(this[i].Name, name, StringComparison.InvariantCultureIgnoreCase))
                    return this[i];
            return null;
        }
    }
}
