/*
 * Tells how the members of a FilterBindOperator group are joined in SQL.
 */
namespace Quaretix.InShop.BusinessLayer.DynSql
{
    public enum EnumBindOperator
    {
        AND,
        OR
    }
}
