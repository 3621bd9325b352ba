using System.Diagnostics;

namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// Writes log requests to the trace listeners of the process.
    /// </summary>
    public class LogModule
    {
        public void WriteMessage(MessageLogRequest request)
        {
            Trace.WriteLine(string.Format("{0} [{1}] user {2}: {3}", request.LogFileID, request.Priority, request.UserID, request.Message));
        }
    }
}
