namespace Quaretix.InShop.Misc.General
{
    /// <summary>
    /// A lock object for one kind of run; callers lock on the instance.
    /// </summary>
    public class RunLock
    {
    }
}
