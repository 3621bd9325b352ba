/*
 * Typed collection of LevelLangAttrs items with lookups by language. The indexer casts each stored
 * object to LevelLangAttrs, and both finders scan linearly and return the first match or null.
 */
using System;

using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
	public class LevelLangAttrsCollection : BasicCollection
	{
		internal LevelLangAttrsCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name)
		{
		}

		public LevelLangAttrsCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
		{
		}

        public LevelLangAttrsCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        /// <summary>
        /// Compares lower-cased codes, so "EN" finds "en"; a null code throws.
        /// </summary>
        public LevelLangAttrs FindByLangCode(string code)
        {
             for (int i = 0; i < this.Count; i++)
                if (this[i].Language.Code.ToLower() == code.ToLower())
                    return this[i];

            return null;
        }

		internal override BaseModule Get_Module()
		{
			return  _BusinessCore.MicroCore.Orders.PaymentMethod;
		}

		public new LevelLangAttrs this[int index]
		{
			get
			{
				return (LevelLangAttrs) this.GetObject(index);
			}
		}

        /// <summary>
        /// Matches on the id of each item's bound Language.
        /// </summary>
        public LevelLangAttrs FindValueByLanguage(int inIDLanguage)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Language.IDLanguage == inIDLanguage)
                    return this[i];
            }
            return null;
        }
    }
}
