/*
 * Narrows the derived-text collection to one whose owner is typed as Level and passes that owner
 * to the base collection. The parent-collection constructor forwards its argument unchanged.
 */
using System.Data.SqlClient;

namespace Quaretix.InShop.BusinessLayer.LevelTexts
{
    public class LevelLangTextDerivedCollectionForLevel : LevelLangTextDerivedCollection
    {
        public LevelLangTextDerivedCollectionForLevel(BusinessCore inpBusinessCore, string inpName, Level Owner)
            : base(inpBusinessCore, inpName, Owner)
        {

        }

        public LevelLangTextDerivedCollectionForLevel(BasicCollection inParentCollection)
            : base(inParentCollection)
        {

        }
    }
}
