using System;
using System.Linq.Expressions;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 查询的扩展
    /// </summary>
    public static class EntityQueryerWhereIfExtension
    {
        /// <summary>
        /// 条件成立时才加上主表的条件（显式给出主表类型的写法）
        /// </summary>
        public static IEntityQueryer<T> WhereIf<T>(this IEntityQueryer<T> queryer, bool condition, Expression<Func<T, bool>> predicate)
            where T : Entity
            => queryer.WhereIf(condition, predicate);
    }

    /// <summary>
    /// 实体的通知扩展
    /// </summary>
    public static class EntityNotifyExtension
    {
        /// <summary>
        /// 对实体的每个托管属性发出变更通知（值不变），界面据此整体刷新
        /// </summary>
        public static void NotifyAllPropertiesChanged(this Entity entity)
        {
            foreach (var property in entity.GetProperties())
            {
                entity.NotifyPropertyChanged(property);
            }
        }
    }

    /// <summary>
    /// 标记子实体上指向父实体的外键属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ChildKeyAttribute : Attribute
    {
    }
}

namespace System
{
    /// <summary>
    /// 字符串的扩展
    /// </summary>
    public static class StringIsEmptyExtension
    {
        /// <summary>
        /// 是否为 null 或空串（同 IsNullOrEmpty）
        /// </summary>
        public static bool IsEmpty(this string value) => string.IsNullOrEmpty(value);
    }
}
