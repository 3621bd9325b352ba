/*
 * Outcome of a module call; RESULT_OK and RESULT_NOT_FOUND alias OK and NOT_FOUND.
 */
namespace Quaretix.InShop.MicroCore
{
    public enum RESULT_STATE
    {
        OK,
        NOT_FOUND,
        ERROR,
        RESULT_OK = OK,
        RESULT_NOT_FOUND = NOT_FOUND
    }
}
