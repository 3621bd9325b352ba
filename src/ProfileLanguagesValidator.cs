/*
 * Limits the number of items in a collection under the "language_count" restriction, read once in
 * the constructor with -1 meaning no limit. A count equal to the limit passes; for example, with a
 * limit of 3, four items make Validate throw.
 */
using Quaretix.InShop.Global;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    public class ProfileLanguagesValidator : ICollectionValidator
    {
        public int MaxAllowedCount { get; set; }

        public ProfileLanguagesValidator(BusinessCore core)
        {
            MaxAllowedCount = -1;
            if (!Restrictions.Loaded)
            {
                Restrictions.LoadData(core.DBEngineMod);
            }

            if (!Restrictions.IsDemo)
            {
                if (Restrictions.Table.ContainsKey("language_count"))
                    MaxAllowedCount = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToInt(Restrictions.Table["language_count"].Value, -1);
            }
        }

        public bool IsValid(BasicCollection coll)
        {
            // A limit of zero or less, including the default -1, allows any count.
            if (MaxAllowedCount <= 0)
                return true;

            if (coll.Count > MaxAllowedCount)
                return false;

            return true;
        }

        public void Validate(BasicCollection coll)
        {
            if (!IsValid(coll))
            {
                throw new EDisabledByRestriction($"Na prodejně je povoleno používat jen {MaxAllowedCount} jazyků.");
            }
        }

    }
}
