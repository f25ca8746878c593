/*
 * Builds a LINQ predicate that matches an entity when it equals any one of a set of filter
 * objects. Each filter becomes an AND of property comparisons, the optional extra condition is
 * added to every group, and the groups are joined with OR. ExpressionReplacer rebinds the extra
 * condition to the shared parameter, so the whole result is one lambda.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CYVIVO.Util
{
    public static class ExpressionBuilder
    {
        /// <summary>
        /// 构建 OR 条件表达式
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <typeparam name="TFilter">过滤条件类型</typeparam>
        /// <param name="filters">过滤条件集合</param>
        /// <param name="propertySelectors">获取属性名和值的委托集合</param>
        /// <param name="additionalCondition">可选的附加条件（例如状态过滤）</param>
        /// <returns></returns>
        public static Expression<Func<T, bool>> BuildOrExpression<T, TFilter>(
            IEnumerable<TFilter> filters,
            List<Func<TFilter, (string propertyName, object propertyValue)>> propertySelectors,
            Expression<Func<T, bool>> additionalCondition = null,
            bool like = false
        ) where T : class
        {
            // With no filters or no selectors, the predicate accepts every row rather than none.
            if (filters == null || !filters.Any() || propertySelectors == null || !propertySelectors.Any())
                return x => true;

            var parameter = Expression.Parameter(typeof(T), "p");

            Expression? combinedExpression = null;

            foreach (var filter in filters)
            {
                Expression? andConditions = null;

                foreach (var selector in propertySelectors)
                {
                    // Example: filters {Code="A", Line=1} and {Code="B", Line=2} with selectors
                    // for Code and Line yield p => (p.Code == "A" && p.Line == 1) || (p.Code ==
                    // "B" && p.Line == 2).
                    var (propertyName, propertyValue) = selector(filter);

                    // Throws ArgumentException when T has no such property. The constant built
                    // next also throws when the value cannot be typed as the property, such as an
                    // int for a long property or null for a non-nullable one.
                    var propertyAccess = Expression.Property(parameter, propertyName);
                    if(like && propertyAccess.Type != typeof(string))
                    {
                        throw new ArgumentException(
                            $"Property '{propertyName}' must be string type when like mode is enabled");
                    }

                    // 创建 p == ExactValue 表达式（尝试按属性类型转换）
                    var valueConstant = Expression.Constant(propertyValue, propertyAccess.Type);

                    Expression equalExpression;

                    if (like)
                    {
                        var containsMethod = typeof(string)
                            .GetMethod("Contains", new[] { typeof(string) });
                        // In like mode the value becomes text through interpolation. A null value
                        // therefore becomes an empty string, which Contains matches on every
                        // non-null property.
                        var valueConstantLike = Expression.Constant(
                            $"{propertyValue}"
                            , typeof(string));
                        equalExpression = Expression.Call(propertyAccess, containsMethod!, valueConstantLike);
                    }
                    else
                    {
                        equalExpression = Expression.Equal(propertyAccess, valueConstant);

                    }

                    // 将每个属性条件通过 AND 连接
                    andConditions = andConditions == null
                        ? equalExpression
                        : Expression.AndAlso(andConditions, equalExpression);
                }

                // 加上附加条件（如果有）
                if (additionalCondition != null)
                {
                    // 替换附加条件表达式中的参数为当前参数
                    var replacedCondition = ExpressionReplacer.ReplaceParameter(
                        additionalCondition.Body,
                        additionalCondition.Parameters[0],
                        parameter);

                    // The extra condition is copied into each OR group rather than applied once
                    // outside.
                    andConditions = andConditions == null
                        ? replacedCondition
                        : Expression.AndAlso(andConditions, replacedCondition);
                }

                // 将每个过滤条件组（AND表达式）通过 OR 连接
                if (andConditions != null)
                {
                    combinedExpression = combinedExpression == null
                        ? andConditions
                        : Expression.OrElse(combinedExpression, andConditions);
                }
            }

            if (combinedExpression == null)
                combinedExpression = Expression.Constant(true);

            // All groups reference the same parameter instance, which the lambda needs in order to
            // compile.
            return Expression.Lambda<Func<T, bool>>(combinedExpression, parameter);
        }

        /// <summary>
        /// 替换表达式中的参数
        /// </summary>
        private class ExpressionReplacer : ExpressionVisitor
        {
            private readonly Expression _oldValue;
            private readonly Expression _newValue;

            private ExpressionReplacer(Expression oldValue, Expression newValue)
            {
                _oldValue = oldValue;
                _newValue = newValue;
            }

            public static Expression ReplaceParameter(Expression expression, Expression oldParameter, Expression newParameter)
            {
                return new ExpressionReplacer(oldParameter, newParameter).Visit(expression);
            }

            /// <summary>
            /// Swaps nodes by reference, so only the given parameter object is replaced and every
            /// other node is visited as usual.
            /// </summary>
            public override Expression Visit(Expression node)
            {
                return node == _oldValue ? _newValue : base.Visit(node);
            }
        }
    }
}
