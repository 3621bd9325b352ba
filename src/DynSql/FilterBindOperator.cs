using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// A group of conditions and subgroups joined by AND or OR.
    /// </summary>
    public class FilterBindOperator
    {
        private readonly List<object> _Items = new List<object>();

        public FilterBindOperator(EnumBindOperator bindOperator)
        {
            BindOperator = bindOperator;
        }

        public EnumBindOperator BindOperator { get; private set; }

        public FilterBindOperator AddFilterOperator(EnumBindOperator bindOperator)
        {
            FilterBindOperator res = new FilterBindOperator(bindOperator);
            _Items.Add(res);
            return res;
        }

        public WhereFilterValue AddFilterValue(ConstraintDef constraint)
        {
            WhereFilterValue res = new WhereFilterValue(this, constraint);
            _Items.Add(res);
            return res;
        }

        /// <summary>
        /// Removes the group from this tree, wherever it stands in it.
        /// </summary>
        public void RemoveFilterOperator(FilterBindOperator group)
        {
            if (_Items.Remove(group)) return;
            foreach (FilterBindOperator sub in _Items.OfType<FilterBindOperator>())
                sub.RemoveFilterOperator(group);
        }

        internal void RemoveValue(WhereFilterValue value)
        {
            _Items.Remove(value);
        }

        /// <summary>
        /// Every condition of the tree.
        /// </summary>
        internal IEnumerable<WhereFilterValue> AllValues()
        {
            foreach (object item in _Items)
            {
                if (item is WhereFilterValue)
                    yield return (WhereFilterValue)item;
                else
                    foreach (WhereFilterValue v in ((FilterBindOperator)item).AllValues())
                        yield return v;
            }
        }

        /// <summary>
        /// The first condition on the constraint with the operator, in this tree; null when there is none.
        /// </summary>
        public WhereFilterValue IsAppliedConstr(string constraintName, EnumCompareOperator op)
        {
            foreach (object item in _Items)
            {
                WhereFilterValue v = item as WhereFilterValue;
                if (v != null && v.CompareOperator == op && string.Equals(v.ConstraintConfig.Name, constraintName, System.StringComparison.OrdinalIgnoreCase))
                    return v;
                FilterBindOperator sub = item as FilterBindOperator;
                if (sub != null && (v = sub.IsAppliedConstr(constraintName, op)) != null)
                    return v;
            }
            return null;
        }

        /// <summary>
        /// The group as T-SQL; an empty group is no condition (empty text).
        /// </summary>
        internal string ToSql(List<SqlParameter> pars)
        {
            List<string> parts = new List<string>();
            foreach (object item in _Items)
            {
                string s = item is WhereFilterValue ? ((WhereFilterValue)item).ToSql(pars) : ((FilterBindOperator)item).ToSql(pars);
                if (s.Length > 0) parts.Add(s);
            }
            if (parts.Count == 0) return string.Empty;
            return "(" + string.Join(BindOperator == EnumBindOperator.OR ? " OR " : " AND ", parts) + ")";
        }
    }
}
