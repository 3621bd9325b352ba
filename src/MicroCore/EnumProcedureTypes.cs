namespace Quaretix.InShop.MicroCore
{
    /// <summary>
    /// Kinds of stored procedures that a business object's config names.
    /// </summary>
    public enum EnumProcedureTypes
    {
        LoadBlob,
        SaveBlob
    }
}
