/*
 * Provides reflection lookups for entity types and a way to load an entity's child lists from a
 * lambda. FindProperty walks from the given type up through its base types and then, for
 * interfaces, through their inherited interfaces. It keeps every answer in a process-wide cache,
 * including "not found" answers. GetLabelAttribute and ConvertTo are thin helpers over attribute
 * lookup and ManagedPropertyObject.CoerceValue. GetAllChildData resolves a managed list property
 * through ManagedPropertyRepository using the entity's runtime type, then hands the actual loading
 * to the entity's LoadChildData.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体类型上的反射查找，不因“new 隐藏”的同名属性抛出 AmbiguousMatchException。
    /// <para>
    /// 例如 <see cref="Entity{TKey}.Id"/> 以 new 隐藏了 <see cref="Entity.Id"/>：
    /// <c>typeof(X).GetProperty("Id")</c> 会找到两个同名属性而抛出异常；这里从最派生的类型
    /// 往基类逐层找（DeclaredOnly），取第一个，即 C# 代码中 <c>x.Id</c> 所指的那一个。
    /// </para>
    /// </summary>
    public static class EntityReflection
    {
        /// <summary>
        /// Cache keyed by (type, name, ignoreCase), so case-sensitive and case-insensitive lookups
        /// are cached separately. GetOrAdd also stores a null result, so a miss is computed only
        /// once per key.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Type, string, bool>, PropertyInfo> _cache =
            new ConcurrentDictionary<Tuple<Type, string, bool>, PropertyInfo>();

        /// <summary>
        /// 类型上名为 name 的公共实例属性（含继承的）；派生类以 new 隐藏的同名属性优先。找不到时为 null。
        /// </summary>
        public static PropertyInfo FindProperty(Type type, string name)
        {
            return FindProperty(type, name, false);
        }

        /// <summary>
        /// 类型上名为 name 的公共实例属性；ignoreCase 为真时不区分大小写。找不到时为 null。
        /// </summary>
        public static PropertyInfo FindProperty(Type type, string name, bool ignoreCase)
        {
            // A null type or an empty name returns null before the cache is touched, so such calls
            // are never cached.
            if (type == null || string.IsNullOrEmpty(name)) return null;
            return _cache.GetOrAdd(Tuple.Create(type, name, ignoreCase), k =>
            {
                // Public and Instance exclude static and non-public properties. DeclaredOnly
                // limits each pass to properties declared on that exact type, which is what lets
                // the walk stop at the most derived declaration.
                var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                if (k.Item3) flags |= BindingFlags.IgnoreCase;
                for (var t = k.Item1; t != null; t = t.BaseType)
                {
                    // 同一类型内按名只有一个（索引器除外），逐个比较以避开带参数的索引器
                    foreach (var p in t.GetProperties(flags))
                    {
                        // Indexers surface as properties (usually named "Item") with index
                        // parameters; skipping them keeps a lookup of "Item" from returning an
                        // indexer.
                        if (p.GetIndexParameters().Length > 0) continue;
                        if (string.Equals(p.Name, k.Item2, k.Item3 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return p;
                    }
                }
                // An interface's BaseType is null, so the walk above only sees members declared on
                // the interface itself. Inherited interface members are reached here instead.
                if (k.Item1.IsInterface)
                {
                    // GetInterfaces returns the whole inherited set, and each one goes through the
                    // cached lookup. The first match in the order GetInterfaces yields is
                    // returned.
                    foreach (var i in k.Item1.GetInterfaces())
                    {
                        var p = FindProperty(i, k.Item2, k.Item3);
                        if (p != null) return p;
                    }
                }
                return null;
            });
        }

        /// <summary>
        /// 成员上的 Label（成员本身的优先于继承来的）；没有时为 null。
        /// 不像 GetCustomAttribute&lt;LabelAttribute&gt;() 那样在有多个 Label 时抛出异常。
        /// </summary>
        public static LabelAttribute GetLabelAttribute(MemberInfo member)
        {
            if (member == null) return null;
            // Looks only at attributes declared directly on the member (inherit false); if several
            // are present, the first is taken instead of throwing.
            var own = Attribute.GetCustomAttributes(member, typeof(LabelAttribute), false);
            if (own.Length > 0) return (LabelAttribute)own[0];
            // Only reached when the member declares none itself, so this effectively returns the
            // first Label found on an overridden base member.
            var all = Attribute.GetCustomAttributes(member, typeof(LabelAttribute), true);
            return all.Length > 0 ? (LabelAttribute)all[0] : null;
        }

        /// <summary>
        /// 把值转为目标类型（数值之间、可空、枚举、字符串）；转不了时原样返回。
        /// </summary>
        public static object ConvertTo(object value, Type type)
        {
            // CoerceValue takes its arguments as (type, value), the reverse of this method's
            // order.
            return ManagedPropertyObject.CoerceValue(type, value);
        }
    }
}

namespace CYVIVO
{
    using System.Linq.Expressions;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;

    /// <summary>
    /// 按 e => e.XxxList 加载实体的一个子列表
    /// </summary>
    public static class EntityChildDataExtension
    {
        /// <summary>
        /// 加载 listExp 所指的子列表；recursive 为真时也加载其中子实体的全部子列表。
        /// </summary>
        public static void GetAllChildData<TEntity>(this TEntity entity, Expression<Func<TEntity, object>> listExp, bool recursive = true)
            where TEntity : Entity
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            if (listExp == null) throw new ArgumentNullException(nameof(listExp));
            // A lambda typed to return object wraps the list access in a Convert node. Every unary
            // node is peeled off so that the underlying member access is reached.
            var body = listExp.Body;
            while (body is UnaryExpression) body = ((UnaryExpression)body).Operand;
            var member = body as MemberExpression;
            if (member == null) throw new ArgumentException("表达式必须是列表属性访问，例如 e => e.Lines", nameof(listExp));
            // The lookup uses the entity's runtime type rather than TEntity, so list properties
            // registered on a derived class are found even when the static type is a base class.
            // The match is by the CLR member name.
            var property = ManagedPropertyRepository.Find(entity.GetType(), member.Member.Name) as IListProperty;
            if (property == null) throw new ArgumentException("类型 " + entity.GetType().FullName + " 没有列表属性 " + member.Member.Name, nameof(listExp));
            entity.LoadChildData(property, recursive);
        }

        /// <summary>
        /// 加载实体中子实体类型为 TChild 的子列表；recursive 为真时也加载其中子实体的全部子列表。
        /// </summary>
        public static void GetAllChildData<TEntity, TChild>(this TEntity entity, bool recursive = true)
            where TEntity : Entity
            where TChild : class
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            // Every managed property of the runtime type is examined, including base and extension
            // properties if the repository returns them.
            foreach (var p in ManagedPropertyRepository.GetProperties(entity.GetType()))
            {
                var list = p as IListProperty;
                // Every list whose item type is TChild or derives from it is loaded, so one call
                // can load several lists. If none match, nothing happens and no exception is
                // raised.
                if (list == null || list.ItemType == null || !typeof(TChild).IsAssignableFrom(list.ItemType)) continue;
                entity.LoadChildData(list, recursive);
            }
        }
    }
}
