namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A picture of a shop object: its file, its id and where it belongs.
    /// </summary>
    public class PictureInfo
    {
        public string Path;
        public string PictureID;
        public string Property;
        public string ObjectDef;
        public string ExternalID;
        public int IDISObjectType;
    }
}
