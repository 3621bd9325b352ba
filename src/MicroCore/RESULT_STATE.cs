namespace Quaretix.InShop.MicroCore
{
    public enum RESULT_STATE
    {
        OK,
        NOT_FOUND,
        ERROR
    }
}
