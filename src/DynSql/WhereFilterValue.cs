using System.Collections.Generic;
using System.Data.SqlClient;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// One condition of a filter tree: a constraint's column compared with a value.
    /// </summary>
    public class WhereFilterValue
    {
        public WhereFilterValue(FilterBindOperator parent, ConstraintDef constraint)
        {
            Parent = parent;
            ConstraintConfig = constraint;
        }

        public FilterBindOperator Parent { get; private set; }
        public ConstraintDef ConstraintConfig { get; private set; }
        public EnumCompareOperator CompareOperator = EnumCompareOperator.EQ;
        public object Value;

        private static readonly string[] _Operators = { "=", "<>", "<", "<=", ">", ">=" };

        /// <summary>
        /// The condition as T-SQL with its value as a parameter; a null value tests IS NULL / IS NOT NULL.
        /// </summary>
        internal string ToSql(List<SqlParameter> pars)
        {
            string column = ConstraintConfig.Column;
            if (Value == null)
                return column + (CompareOperator == EnumCompareOperator.NE ? " IS NOT NULL" : " IS NULL");
            string name = "@f" + pars.Count;
            pars.Add(new SqlParameter(name, Value));
            return column + " " + _Operators[(int)CompareOperator] + " " + name;
        }
    }
}
