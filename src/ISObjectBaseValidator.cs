/*
 * Checks whether an IS object may be used under a named restriction from the shared Restrictions
 * table. The constructor reads the restriction once: a missing entry or the value "all" allows
 * everything, and any other value becomes an upper-cased list of allowed unique IDs. IsValid lets
 * subclasses narrow which objects are checked through IsObjectEnabled. Validate turns a false
 * result into an EDisabledByRestriction that names the object.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Global;

namespace Quaretix.InShop.BusinessLayer
{
    public abstract class ISObjectBaseValidator : IObjectValidator
    {
        private string _RestrictionName;
        /// <summary>
        /// True in demo mode, where IsValid returns true for every object.
        /// </summary>
        private bool IsDemo;
        private bool _AllAllowed;
        /// <summary>
        /// Upper-cased unique IDs from the restriction value, split on commas and semicolons. It
        /// stays null when the value is empty or not a string, and a null list allows every object.
        /// </summary>
        private string[] _allowedItems = null;

        public ISObjectBaseValidator(BusinessCore core, string restrictionName)
        {
            _RestrictionName = restrictionName;
            if (!Restrictions.Loaded)
            {
                Restrictions.LoadData(core.DBEngineMod);
            }

            if (!Restrictions.IsDemo)
            {
                IsDemo = false;
                if (Restrictions.Table.ContainsKey(_RestrictionName))
                {
                    string v = Restrictions.Table[_RestrictionName].Value as string;
                    // For example, "a1;B2" becomes A1 and B2; entries are not trimmed, so "A1, B2"
                    // yields " B2" with a leading space.
                    if (v == "all")
                        _AllAllowed = true;
                    else if (!String.IsNullOrEmpty(v))
                        _allowedItems = v.ToUpper().Split(',', ';');
                }
                else
                    _AllAllowed = true;
            }
            else
                IsDemo = true;
        }

        /// <summary>
        /// Objects that are not IS objects, and objects for which IsObjectEnabled is false, pass;
        /// only enabled IS objects are checked against the list.
        /// </summary>
        public virtual bool IsValid(BaseBusinessObject obj)
        {
            if (_AllAllowed)
                return true;

            if (!IsDemo)
            {
                ISObjectBase isobject = obj as ISObjectBase;
                if (isobject != null)
                {
                    if (IsObjectEnabled(isobject))
                    {
                        return IsAllowed(isobject);
                    }
                }
            }

            return true;
        }

        protected virtual bool IsAllowed(ISObjectBase obj)
        {
            if (_AllAllowed)
                return true;
            else
                if (_allowedItems != null)
            {
                // Both sides are upper-cased, so UID "b2" matches list entry "B2".
                int index = Array.IndexOf(_allowedItems, obj.UniqueID.ToUpper());
                return !(index == -1);
            }
            return true;
        }

        protected virtual bool IsObjectEnabled(ISObjectBase obj)
        {
            return true;
        }

        public void Validate(BaseBusinessObject obj)
        {
            if (!IsValid(obj))
            {
                ISObjectBase isObj = obj as ISObjectBase;
                throw new EDisabledByRestriction($"Použití objektu {isObj.GetType().Name} je zakázáno restrikcemi. UID: '{isObj.UniqueID}', název: '{GetName(isObj)}'");
            }
        }

        /// <summary>
        /// Picks the first non-empty value of Name, TextID, Code and TextCode for the error
        /// message; it can return null.
        /// </summary>
        protected virtual string GetName(ISObjectBase obj)
        {
            string name = obj.GetValue("Name") as string;
            if (String.IsNullOrEmpty(name))
                name = obj.GetValue("TextID") as string;
            if (String.IsNullOrEmpty(name))
                name = obj.GetValue("Code") as string;
            if (String.IsNullOrEmpty(name))
                name = obj.GetValue("TextCode") as string;
            return name;
        }
    }
}
