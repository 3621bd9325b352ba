namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// ISObject type codes as the int the ISObjectBase constructors take; the values are those of ISObjectTypeEnum.
    /// </summary>
    public static class EnumISObject
    {
        public const int ORDERDELIVERYMETHOD = (int)ISObjectTypeEnum.ORDERDELIVERYMETHOD;
    }
}
