using System.Collections;
using System.Linq.Expressions;
using CYVIVO.Core.Common;

namespace System
{
    /// <summary>
    /// 由取值集合构造“属性取值在集合中”的条件（见 <see cref="ExpressionEx.CreateContainsExpression{T}"/>）
    /// </summary>
    public static class ContainsExpressionExtension
    {
        /// <summary>
        /// 构造 <c>x =&gt; values.Contains(x.Property)</c>，查询时译为 IN；未给出属性名时为主键 Id
        /// </summary>
        public static Expression<Func<T, bool>> CreateContainsExpression<T>(this IEnumerable values, string parameterName = "x", string propertyName = "Id")
            => ExpressionEx.CreateContainsExpression<T>(values, parameterName, propertyName);
    }
}
