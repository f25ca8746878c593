/*
 * Turns a list of SelectCondition into a lambda x => ... . The conditions are chained left to
 * right with no precedence, so a AND b OR c becomes ((a && b) || c). Each clause resolves a
 * property path, then either tests text containment (INCLUDE/NOTINCLUDE) or converts the value to
 * the member type and compares.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CYVIVO.APS.Common.Expressions
{
    /// <summary>
    /// 由过滤条件列表生成过滤表达式
    /// </summary>
    public static class SelectExpression
    {
        /// <summary>
        /// 按顺序把条件连成 x =&gt; ...：每个条件按其 Logic（AND/OR）与前面的结果连接，Logic 为空时按 AND；
        /// 没有条件时返回恒真表达式。属性可用点号路径（如 A.B）。
        /// </summary>
        public static Expression<Func<T, bool>> GetFilterExpression<T>(this List<SelectCondition> conditions)
        {
            var parameter = Expression.Parameter(typeof(T), "x");
            Expression body = null;
            if (conditions != null)
            {
                foreach (var condition in conditions)
                {
                    // A condition with an empty Property is skipped together with its Logic. The
                    // Logic of the first kept condition is never used.
                    if (string.IsNullOrEmpty(condition.Property)) continue;
                    var clause = CreateClause(parameter, condition);
                    if (body == null)
                    {
                        body = clause;
                    }
                    else if (string.Equals(condition.Logic, LogicalType.OR.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        // Logic is matched to OR ignoring case. Null, AND or any other text falls
                        // through to AND.
                        body = Expression.OrElse(body, clause);
                    }
                    else
                    {
                        body = Expression.AndAlso(body, clause);
                    }
                }
            }
            // With no usable condition, the body is the constant true, so every row passes.
            return Expression.Lambda<Func<T, bool>>(body ?? Expression.Constant(true), parameter);
        }

        private static Expression CreateClause(ParameterExpression parameter, SelectCondition condition)
        {
            Expression member = parameter;
            // A path such as A.B is followed one segment at a time. An unknown name throws when
            // the expression is built.
            foreach (var name in condition.Property.Split('.'))
            {
                member = Expression.PropertyOrField(member, name);
            }
            var memberType = member.Type;
            if (condition.Action == OperatorType.INCLUDE || condition.Action == OperatorType.NOTINCLUDE)
            {
                // 包含：按文本包含比较
                Expression text = memberType == typeof(string) ? member : Expression.Call(member, typeof(object).GetMethod("ToString"));
                // A non-nullable value type cannot be null, so its guard is the constant true.
                // Other members are checked against null first.
                var notNull = memberType.IsValueType && Nullable.GetUnderlyingType(memberType) == null
                    ? (Expression)Expression.Constant(true)
                    : Expression.NotEqual(member, Expression.Constant(null, memberType));
                // A null Value becomes an empty string, which String.Contains finds in any text.
                // NOTINCLUDE negates the whole test, so a null member counts as not included.
                var contains = Expression.AndAlso(notNull, Expression.Call(text, typeof(string).GetMethod("Contains", new[] { typeof(string) }), Expression.Constant(Convert.ToString(condition.Value) ?? string.Empty)));
                return condition.Action == OperatorType.INCLUDE ? contains : Expression.Not(contains);
            }

            // The value is converted to the member's underlying type, then typed as the member
            // type, nullable included.
            var value = ConvertValue(condition.Value, memberType);
            Expression constant = Expression.Constant(value, memberType);
            Expression left = member;
            // Enums are compared by their int value, or int? for nullable enums.
            if (memberType.IsEnum || Nullable.GetUnderlyingType(memberType)?.IsEnum == true)
            {
                // 枚举按其整数值比较
                var intType = Nullable.GetUnderlyingType(memberType) != null ? typeof(int?) : typeof(int);
                left = Expression.Convert(member, intType);
                constant = Expression.Convert(constant, intType);
            }
            // Strings are ordered by an ordinal String.Compare against 0; for example, GREATER
            // with "b" against "a" gives Compare > 0, which is true.
            if (memberType == typeof(string) && condition.Action != OperatorType.EQUAL && condition.Action != OperatorType.NOTEQUAL)
            {
                // 文本按序比较
                var compare = Expression.Call(typeof(string).GetMethod("Compare", new[] { typeof(string), typeof(string), typeof(StringComparison) }),
                    left, constant, Expression.Constant(StringComparison.Ordinal));
                left = compare;
                constant = Expression.Constant(0);
            }
            switch (condition.Action)
            {
                case OperatorType.GREATER: return Expression.GreaterThan(left, constant);
                case OperatorType.GREATEREQUAL: return Expression.GreaterThanOrEqual(left, constant);
                case OperatorType.LESS: return Expression.LessThan(left, constant);
                case OperatorType.LESSEQUAL: return Expression.LessThanOrEqual(left, constant);
                case OperatorType.NOTEQUAL: return Expression.NotEqual(left, constant);
                // EQUAL and any other action end here as equality.
                default: return Expression.Equal(left, constant);
            }
        }

        private static object ConvertValue(object value, Type type)
        {
            if (value == null) return null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            // A string is parsed by enum name, which is case-sensitive. Other values are turned
            // into the enum from their number.
            if (target.IsEnum) return value is string s ? Enum.Parse(target, s) : Enum.ToObject(target, value);
            // For example, "5" becomes int 5, or a double becomes a decimal. A value that cannot
            // be converted throws.
            return Convert.ChangeType(value, target);
        }
    }
}
