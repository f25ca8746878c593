/*
 * Builds query predicates from smaller lambdas. And and Or both go through Combine, which rewrites
 * the right lambda's parameter into the left one's with ParameterReplacer, so the merged body uses
 * a single parameter. Not wraps the body of one lambda.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace System
{
    /// <summary>
    /// 组合查询条件表达式：exp = exp.And(p => ...)，exp.Or(p => ...)。
    /// 两个表达式的参数统一为左边的参数，结果仍可由查询翻译为 SQL。
    /// 一边为 null 时返回另一边，便于从 null 开始逐个追加条件。
    /// </summary>
    public static class PredicateExtension
    {
        /// <summary>两个条件同时成立（AndAlso）</summary>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
            => Combine(left, right, Expression.AndAlso);

        /// <summary>任一条件成立（OrElse）</summary>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
            => Combine(left, right, Expression.OrElse);

        /// <summary>条件取反</summary>
        public static Expression<Func<T, bool>> Not<T>(this Expression<Func<T, bool>> expression)
            => expression == null ? null : Expression.Lambda<Func<T, bool>>(Expression.Not(expression.Body), expression.Parameters);

        private static Expression<Func<T, bool>> Combine<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right, Func<Expression, Expression, BinaryExpression> merge)
        {
            if (left == null) return right;
            if (right == null) return left;
            // Only the first parameter is mapped, which matches the single-parameter Func<T, bool>
            // shape.
            var map = new Dictionary<ParameterExpression, Expression> { [right.Parameters[0]] = left.Parameters[0] };
            // Without this rewrite, the merged body would refer to a parameter the new lambda does
            // not declare, and compiling or translating it would fail. For example, (p => p.A >
            // 1).And(q => q.B == 2) becomes p => p.A > 1 && p.B == 2.
            var rightBody = new ParameterReplacer(map).Visit(right.Body);
            // The left lambda's parameters are reused, so the result has the same signature as
            // both inputs.
            return Expression.Lambda<Func<T, bool>>(merge(left.Body, rightBody), left.Parameters);
        }

        private sealed class ParameterReplacer : ExpressionVisitor
        {
            private readonly Dictionary<ParameterExpression, Expression> _map;
            public ParameterReplacer(Dictionary<ParameterExpression, Expression> map) { _map = map; }
            /// <summary>
            /// Parameters not in the map, such as those of nested lambdas in Any(x =&gt; ...), pass
            /// through unchanged.
            /// </summary>
            protected override Expression VisitParameter(ParameterExpression node)
                => _map.TryGetValue(node, out var replacement) ? replacement : base.VisitParameter(node);
        }
    }
}
