namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// What a module reads for one object: its row and the attributes it belongs to.
    /// </summary>
    public class BaseData
    {
        public ObjectData Data;
        public BaseAttributes Attributes;
        public int IDLanguage = -1;
    }
}
