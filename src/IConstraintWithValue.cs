/*
 * One filter condition: constraint text and value, the property compared, the value, and the
 * comparison operator.
 */
using Quaretix.InShop.BusinessLayer.DynSql;
using System;

namespace Quaretix.InShop.BusinessLayer
{
  public interface IConstraintWithValue
  {
    string Constraint { get; }
    string ConstraintValue { get; }
    string Property { get; }
    Object Value { get; }
    EnumCompareOperator Operator { get; }
  }
}
