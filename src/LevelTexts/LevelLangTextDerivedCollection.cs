/*
 * Holds LevelLangTextDerived objects and finds one by its five identifying values. The indexer
 * casts each element returned by GetObject. One search method scans synchronously through Count
 * and the indexer, and the other awaits GetCountAsync and then GetObjectAsync for each position.
 */
using System.Data.SqlClient;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.Users;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.LevelTexts
{
    public class LevelLangTextDerivedCollection : BasicCollection
    {
        internal LevelLangTextDerivedCollection(BusinessCore inpBusinessCore, string inpName)
            : base(inpBusinessCore, inpName)
		{

        }

        public LevelLangTextDerivedCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {

        }

        public LevelLangTextDerivedCollection(BasicCollection inParentCollection) : base(inParentCollection)
        {

        }

        public LevelLangTextDerivedCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList)
        {

        }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        /// <summary>
        /// Hides the base indexer with new. An element of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public new LevelLangTextDerived this[int index]
        {
            get
            {
                return (LevelLangTextDerived)GetObject(index);
            }
        }

        /// <summary>
        /// Reads Count once and scans linearly. The first element matching all five values is
        /// returned, so later duplicates are never reached, and null means no match or an empty
        /// collection.
        /// </summary>
        public LevelLangTextDerived FindFieldText(int IDLanguage, long IDLevelTextVariant, int IDLevel, EnumLevelTextDerivate derivateType, EnumLevelTextField idTextField)
        {
            int count = Count;
            for (int i=0; i<count; i++)
            {
                LevelLangTextDerived ftItem = this[i];
                if (ftItem.IDLanguage == IDLanguage && ftItem.IDLevelTextVariant == IDLevelTextVariant && ftItem.IDLevel == IDLevel
                    && ftItem.DerivateType == derivateType && ftItem.IDTextField == idTextField)
                    return ftItem;
            }
            return null;
        }

        /// <summary>
        /// Uses the same match rule as FindFieldText, but awaits each element in turn, so the scan
        /// makes one asynchronous fetch per position until it finds a match.
        /// </summary>
        public async Task<LevelLangTextDerived> FindFieldTextAsync(int IDLanguage, long IDLevelTextVariant, int IDLevel, EnumLevelTextDerivate derivateType, EnumLevelTextField idTextField)
        {
            int cnt = await GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                LevelLangTextDerived ftItem = (await GetObjectAsync(i)) as LevelLangTextDerived;
                if (ftItem.IDLanguage == IDLanguage && ftItem.IDLevelTextVariant == IDLevelTextVariant && ftItem.IDLevel == IDLevel
                    && ftItem.DerivateType == derivateType && ftItem.IDTextField == idTextField)
                    return ftItem;
            }
            return null;
        }
    }
}
