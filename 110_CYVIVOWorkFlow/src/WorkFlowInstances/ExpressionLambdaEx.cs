/*
 * Combines two boolean lambda predicates into one OrElse predicate, so a query filter can be built
 * up step by step. Before merging, a nested ExpressionVisitor rewrites the right lambda's
 * parameters to the left lambda's. The merged body then refers to a single parameter list, which
 * the resulting lambda declares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.WorkFlow.WorkFlowInstances {
    public static class ExpressionLambdaEx {

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right) {
            // A null accumulator yields the right predicate unchanged, so a loop can start from
            // null: null.Or(a) gives a, then a.Or(b) gives a || b.
            if (left == null) {
                return right;
            }
            return left.Compose(right, Expression.OrElse);
        }

        private static Expression<T> Compose<T>(this Expression<T> left, Expression<T> right, Func<Expression, Expression, Expression> merge) {
            // Parameters are paired by position; both lambdas share the delegate type T, so their
            // parameter counts match.
            Expression body = ParameterRebinder.ReplaceParameters(left.Parameters.Select((f, i) => new { f, s = right.Parameters[i] }).ToDictionary(p => p.s, p => p.f), right.Body);
            return Expression.Lambda<T>(merge(left.Body, body), left.Parameters);
        }


        public class ParameterRebinder : ExpressionVisitor {
            private readonly Dictionary<ParameterExpression, ParameterExpression> dicMap;

            private ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map) {
                dicMap = map ?? new Dictionary<ParameterExpression, ParameterExpression>();
            }

            public static Expression ReplaceParameters(Dictionary<ParameterExpression, ParameterExpression> map, Expression exp) {
                return new ParameterRebinder(map).Visit(exp);
            }

            /// <summary>
            /// Parameters absent from the map are kept as they are, so only the right lambda's own
            /// parameters are swapped.
            /// </summary>
            protected override Expression VisitParameter(ParameterExpression node) {
                if (dicMap.TryGetValue(node, out var item)) {
                    node = item;
                }
                return base.VisitParameter(node);
            }
        }

    }
}
