/*
 * Holds a collection's business objects as a typed list.
 */
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    public class BaseBusinessObjectList : List<BaseBusinessObject>
    {
    }
}
