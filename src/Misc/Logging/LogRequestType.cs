/*
 * Kinds of log request; ADD_MESSAGE is the only kind defined.
 */
namespace Quaretix.InShop.Misc.Logging
{
    public enum LogRequestType
    {
        ADD_MESSAGE
    }
}
