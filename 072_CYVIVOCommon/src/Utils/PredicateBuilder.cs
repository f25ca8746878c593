/*
 * Builds single-parameter boolean lambdas step by step for use as query filters. And and Or return
 * the other operand when one side is the constant identity (true for And, false for Or). Otherwise
 * they join the bodies with short-circuit AndAlso or OrElse. Before joining, Rebind uses
 * ParameterReplacer to swap the right lambda's parameter for the left one, so the result declares
 * and references only left.Parameters.
 */
using System;
using System.Linq.Expressions;

namespace CYVIVO.Common.Utils
{
    /// <summary>
    /// 逐步拼接查询条件：从 True / False 开始，用 And / Or 追加条件。
    /// 拼接时把右侧条件的参数换成左侧的参数，结果仍是单参数的普通 Lambda，可直接交给查询。
    /// </summary>
    public static class PredicateBuilder
    {
        /// <summary>
        /// 恒真条件（常作 And 拼接的起点）
        /// </summary>
        public static Expression<Func<T, bool>> True<T>()
        {
            return p => true;
        }

        /// <summary>
        /// 恒假条件（常作 Or 拼接的起点）
        /// </summary>
        public static Expression<Func<T, bool>> False<T>()
        {
            return p => false;
        }

        /// <summary>
        /// 两个条件都满足
        /// </summary>
        public static Expression<Func<T, bool>> And<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            // Starting from True<T>() adds nothing to the query, because And(True<T>(), x) returns
            // x unchanged and no "true && ..." is built.
            if (IsConstant(left, true)) return right;
            if (IsConstant(right, true)) return left;
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(left.Body, Rebind(right, left)), left.Parameters);
        }

        /// <summary>
        /// 满足任一条件
        /// </summary>
        public static Expression<Func<T, bool>> Or<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            // This mirrors And: false is the identity for Or, so Or(False<T>(), x) returns x
            // itself.
            if (IsConstant(left, false)) return right;
            if (IsConstant(right, false)) return left;
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(left.Body, Rebind(right, left)), left.Parameters);
        }

        /// <summary>
        /// Only a body that is literally a bool constant is recognised, such as the ones from True
        /// and False; p =&gt; 1 == 1 is not treated as constant.
        /// </summary>
        private static bool IsConstant<T>(Expression<Func<T, bool>> expr, bool value)
        {
            return expr.Body is ConstantExpression c && c.Value is bool b && b == value;
        }

        private static Expression Rebind<T>(Expression<Func<T, bool>> expr, Expression<Func<T, bool>> target)
        {
            // Without this swap, the combined body would use a parameter that the new lambda does
            // not declare, and compiling it would fail.
            return new ParameterReplacer(expr.Parameters[0], target.Parameters[0]).Visit(expr.Body);
        }

        private class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression from;
            private readonly ParameterExpression to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                this.from = from;
                this.to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // The match is by reference, so only the right lambda's own parameter instance is
                // replaced and every other node is visited normally.
                return node == this.from ? this.to : base.VisitParameter(node);
            }
        }
    }
}
