/*
 * Delegate that applies hidden, empty, where and ordering settings to a level collection and
 * returns a collection.
 */
using Quaretix.Debugging;
using Quaretix.Util;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
  public delegate LevelCollection SetLevelCollectionConstraintsDelegate(LevelCollection coll, bool showhidden, bool showempty, string whereparams, string levelordering);
}
