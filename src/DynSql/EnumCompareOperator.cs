/*
 * WhereFilterValue indexes its operator table by these ints, so EQ maps to "=" and GE to ">=", and
 * the order must stay.
 */
namespace Quaretix.InShop.BusinessLayer.DynSql
{
    public enum EnumCompareOperator
    {
        EQ,
        NE,
        LT,
        LE,
        GT,
        GE
    }
}
