/*
 * A List<SaveInfo> with no members of its own.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    public class SaveInfos : List<SaveInfo>
    {
    }
}
