namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Levels (catalogue sections) loaded by a named query.
    /// </summary>
    public class LevelCollection : BasicCollection
    {
        public LevelCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public LevelCollection(BasicCollection inpCollection)
            : base(inpCollection)
        {
        }
    }
}
