namespace Quaretix.InShop.Misc.Logging
{
    /// <summary>
    /// One message for a log file, written by a LogModule.
    /// </summary>
    public class MessageLogRequest
    {
        public MessageLogRequest(int priority, string message)
        {
            Priority = priority;
            Message = message;
        }

        public int Priority { get; private set; }
        public string Message { get; private set; }
        public LogFileIdentifier LogFileID { get; set; }
        public LogRequestType RequestType { get; set; }
        public int UserID { get; set; }
    }
}
