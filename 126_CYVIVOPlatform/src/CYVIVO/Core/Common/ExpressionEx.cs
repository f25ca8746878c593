/*
 * Builds a LINQ predicate equivalent to x => list.Contains(x.Path) for a property path on T, so a
 * set of loosely typed values can serve as an IN filter. The path is resolved one segment at a
 * time. The input values are then converted to the final property type and stored in a List of
 * exactly that type, and the generic Enumerable.Contains is bound to the same type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// 动态构造查询条件表达式（扩展方法形式见 System.ContainsExpressionExtension）
    /// </summary>
    public static class ExpressionEx
    {
        /// <summary>
        /// 构造 <c>x =&gt; values.Contains(x.Property)</c>：实体的某属性取值在给定集合中（查询时译为 IN）。
        /// 集合元素按属性类型转换（如 int 转 double、字符串转数值），空元素只在属性可为空时保留。
        /// </summary>
        /// <typeparam name="T">条件所针对的类型</typeparam>
        /// <param name="values">取值集合</param>
        /// <param name="parameterName">表达式参数名，如 "x"</param>
        /// <param name="propertyName">属性名，可用“.”连接多级属性；未给出时为主键 Id</param>
        public static Expression<Func<T, bool>> CreateContainsExpression<T>(IEnumerable values, string parameterName = "x", string propertyName = "Id")
        {
            // An empty property path is rejected, but an empty parameter name falls back to x.
            if (string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException(nameof(propertyName));
            var parameter = Expression.Parameter(typeof(T), string.IsNullOrEmpty(parameterName) ? "x" : parameterName);
            Expression member = parameter;
            foreach (var name in propertyName.Split('.'))
            {
                // Each segment is looked up on the type reached so far, so "Order.Customer.Id"
                // walks three properties. An unknown segment throws and names the type it was
                // looked up on.
                var property = CYVIVO.Domain.EntityReflection.FindProperty(member.Type, name);
                if (property == null) throw new ArgumentException($"类型 {member.Type.FullName} 没有属性 {name}", nameof(propertyName));
                member = Expression.Property(member, property);
            }

            var propertyType = member.Type;
            // The list must have the exact property type so that Contains<T> binds and the
            // constant compares without casts.
            var typedList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(propertyType));
            // A null collection leaves the list empty, so the predicate matches nothing.
            if (values != null)
            {
                foreach (var value in values)
                {
                    var converted = ConvertTo(value, propertyType, out var ok);
                    // Only a null that the property type cannot hold is skipped; any other
                    // conversion failure throws out of ConvertTo.
                    if (ok) typedList.Add(converted);
                }
            }

            var contains = ContainsMethod.MakeGenericMethod(propertyType);
            var body = Expression.Call(contains, Expression.Constant(typedList, typedList.GetType()), member);
            return Expression.Lambda<Func<T, bool>>(body, parameter);
        }

        /// <summary>
        /// Selects the two-parameter Enumerable.Contains(source, value), not the overload that also
        /// takes a comparer.
        /// </summary>
        private static readonly MethodInfo ContainsMethod = typeof(Enumerable).GetMethods()
            .First(m => m.Name == nameof(Enumerable.Contains) && m.GetParameters().Length == 2);

        private static object ConvertTo(object value, Type type, out bool ok)
        {
            ok = true;
            var underlying = Nullable.GetUnderlyingType(type);
            if (value == null)
            {
                // Null is kept for reference types and nullable types but reported as not
                // convertible for plain value types; for example, null is skipped for an int
                // property.
                ok = !type.IsValueType || underlying != null;
                return null;
            }
            if (type.IsInstanceOfType(value)) return value;
            // Nullable targets convert to their underlying type. For example, the int 5 for a
            // double? property passes through Convert.ChangeType and becomes 5.0.
            var target = underlying ?? type;
            if (target.IsEnum)
                return value is string s ? Enum.Parse(target, s) : Enum.ToObject(target, value);
            if (target == typeof(Guid)) return Guid.Parse(value.ToString());
            if (target == typeof(string)) return value.ToString();
            return Convert.ChangeType(value, target);
        }
    }
}
