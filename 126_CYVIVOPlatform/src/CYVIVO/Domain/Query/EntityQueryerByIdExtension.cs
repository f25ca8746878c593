/*
 * Narrows an entity query to one primary key and returns the first match. ById hands the work to
 * IdEquals, which finds the type's public Id property and builds the predicate p => p.Id == value.
 * When a subclass hides Id with new, Depth ranks each declaring type by inheritance depth so that
 * the subclass's Id is chosen.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace CYVIVO.Domain
{
    /// <summary>
    /// query.ById(id)：在查询已有的条件上再加“主键 = id”，返回找到的实体或 null
    /// </summary>
    public static class EntityQueryerByIdExtension
    {
        public static T ById<T>(this IEntityQueryer<T> queryer, object id, EagerLoadOptions eagerLoadOptions = null) where T : Entity
        {
            if (queryer == null) throw new ArgumentNullException(nameof(queryer));
            // A null id returns null and never touches the query.
            if (id == null) return null;
            var predicate = IdEquals<T>(id);
            queryer.Where(predicate);
            return eagerLoadOptions == null ? queryer.FirstOrDefault() : queryer.FirstOrDefault(eagerLoadOptions);
        }

        /// <summary>p => p.Id == id（id 转换为 Id 属性的类型）</summary>
        internal static Expression<Func<T, bool>> IdEquals<T>(object id)
        {
            // 子类用 new 隐藏 Id 时取最派生的声明
            var property = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.Name == "Id" && p.GetIndexParameters().Length == 0)
                .OrderByDescending(p => Depth(p.DeclaringType))
                .FirstOrDefault()
                ?? throw new InvalidOperationException(typeof(T).Name + " 没有 Id 属性");
            var parameter = Expression.Parameter(typeof(T), "p");
            Expression left = Expression.Property(parameter, property);
            var type = property.PropertyType;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            object value = id;
            // The id is converted only when it is not already of the target type. For example, a
            // long 5 for an int Id becomes int 5 under invariant culture, and enum Ids go through
            // Enum.ToObject.
            if (target != typeof(object) && !target.IsInstanceOfType(id))
                value = target.IsEnum ? Enum.ToObject(target, id) : Convert.ChangeType(id, target, System.Globalization.CultureInfo.InvariantCulture);
            // The constant is typed as the declared property type, which may be nullable, so that
            // both operands of Expression.Equal match.
            Expression right = Expression.Constant(value, type);
            return Expression.Lambda<Func<T, bool>>(Expression.Equal(left, right), parameter);
        }

        private static int Depth(Type type)
        {
            var depth = 0;
            // This counts the class itself and every base type. For example, object gives 1 and a
            // direct subclass of object gives 2.
            for (var t = type; t != null; t = t.BaseType) depth++;
            return depth;
        }
    }
}
