/*
 * Log files a MessageLogRequest can name; INSHOP_FATAL_ERROR is the only one.
 */
namespace Quaretix.InShop.Misc.Logging
{
    public enum LogFileIdentifier
    {
        INSHOP_FATAL_ERROR
    }
}
