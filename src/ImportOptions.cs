namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Options of an import run.
    /// </summary>
    public class ImportOptions
    {
    }
}
