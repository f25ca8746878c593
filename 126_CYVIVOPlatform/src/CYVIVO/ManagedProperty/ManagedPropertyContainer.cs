/*
 * Gives per-type views over ManagedPropertyRepository and resolves a property's display label.
 * Each container is created once per type and holds only the type, so every query goes to the
 * repository and reflects registrations made since. The display extension finds the static field
 * whose value is the property object and reads that field's Label attribute. The label is cached
 * per property and localized on every Display call. The list extension narrows an entity's
 * metadata property list to writable properties.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.ObjectModel;

namespace CYVIVO.ManagedProperty
{
    /// <summary>
    /// 一个类型上注册的全部托管属性（含基类与扩展属性），由 <see cref="ManagedPropertyObject.PropertyContainer"/> 给出。
    /// </summary>
    public class ManagedPropertyContainer
    {
        private static readonly ConcurrentDictionary<Type, ManagedPropertyContainer> _containers =
            new ConcurrentDictionary<Type, ManagedPropertyContainer>();

        /// <summary>
        /// Private so that For is the only way to get one, keeping a single instance per type.
        /// </summary>
        private ManagedPropertyContainer(Type ownerType) { this.OwnerType = ownerType; }

        /// <summary>类型的属性容器</summary>
        public static ManagedPropertyContainer For(Type ownerType)
        {
            if (ownerType == null) throw new ArgumentNullException(nameof(ownerType));
            // Under contention GetOrAdd may build a spare instance, but only one is stored and
            // returned to every caller.
            return _containers.GetOrAdd(ownerType, t => new ManagedPropertyContainer(t));
        }

        /// <summary>所属类型</summary>
        public Type OwnerType { get; private set; }

        /// <summary>全部托管属性（基类的在前）</summary>
        public IReadOnlyList<IManagedProperty> GetProperties()
        {
            return ManagedPropertyRepository.GetProperties(this.OwnerType);
        }

        /// <summary>可写的托管属性（不含只读属性、视图属性）</summary>
        public IReadOnlyList<IManagedProperty> GetNonReadOnlyProperties()
        {
            // Filtered again on each call from the current merged list; nothing is cached here.
            return this.GetProperties().Where(p => !p.IsReadOnly).ToList();
        }

        /// <summary>扩展属性</summary>
        public IReadOnlyList<IManagedProperty> GetExtensionProperties()
        {
            return this.GetProperties().Where(p => p.IsExtension).ToList();
        }

        /// <summary>按名称找托管属性；找不到时为 null</summary>
        public IManagedProperty Find(string name)
        {
            return ManagedPropertyRepository.Find(this.OwnerType, name);
        }
    }

    /// <summary>
    /// 托管属性的显示名
    /// </summary>
    public static class ManagedPropertyDisplayExtension
    {
        private static readonly ConcurrentDictionary<IManagedProperty, string> _labels =
            new ConcurrentDictionary<IManagedProperty, string>();

        /// <summary>
        /// 属性的显示名：注册它的静态字段上的 Label（经本地化）；没有时为属性名。
        /// </summary>
        public static string Display(this IManagedProperty property)
        {
            if (property == null) return string.Empty;
            var label = GetLabel(property);
            // Localized through L10N on every call, so the current culture applies; with no label,
            // the plain property name is shown untranslated.
            return label == null ? property.Name : label.L10N();
        }

        /// <summary>
        /// 注册该属性的静态字段上的 Label（未经本地化）；没有时为 null。
        /// </summary>
        public static string GetLabel(IManagedProperty property)
        {
            if (property == null) return null;
            // Reflection runs once per property object; a missing label is cached as null as well.
            return _labels.GetOrAdd(property, p =>
            {
                var field = FindDeclaringField(p);
                return field == null ? null : LabelAttribute.GetLabel(field);
            });
        }

        /// <summary>
        /// 保存该托管属性的公共静态字段（在声明类型、拥有者类型及其基类中找值为它的字段）。
        /// </summary>
        public static FieldInfo FindDeclaringField(IManagedProperty property)
        {
            var types = new List<Type>();
            // The declaring type is searched first, then the owner type unless it is the same one.
            if (property.DeclareType != null) types.Add(property.DeclareType);
            if (property.OwnerType != null && property.OwnerType != property.DeclareType) types.Add(property.OwnerType);
            foreach (var start in types)
            {
                for (var t = start; t != null && t != typeof(object); t = t.BaseType)
                {
                    // With DeclaredOnly and the walk up the base types, each type's own static
                    // fields, non-public ones included, are visited once.
                    foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    {
                        // Only fields whose type is or implements IManagedProperty are read.
                        if (!typeof(IManagedProperty).IsAssignableFrom(f.FieldType)) continue;
                        object value;
                        // A field whose read throws TargetInvocationException is skipped; other
                        // exceptions propagate.
                        try { value = f.GetValue(null); }
                        catch (TargetInvocationException) { continue; }
                        // Matched by reference, so a distinct property object with the same name
                        // does not count.
                        if (ReferenceEquals(value, property)) return f;
                    }
                }
            }
            // Null when no static field holds this exact object, which GetLabel turns into no
            // label.
            return null;
        }
    }
}

namespace CYVIVO.ManagedProperty
{
    /// <summary>
    /// 实体元数据中托管属性列表的扩展
    /// </summary>
    public static class ManagedPropertyListExtension
    {
        /// <summary>可写的托管属性（不含只读属性、视图属性）</summary>
        public static IReadOnlyList<IManagedProperty> GetNonReadOnlyProperties(this CYVIVO.MetaModel.ManagedPropertyList list)
        {
            // A null list throws here, rather than yielding an empty result.
            if (list == null) throw new ArgumentNullException(nameof(list));
            // Builds a new list each call and leaves the metadata list unchanged.
            return list.Where(p => !p.IsReadOnly).ToList();
        }
    }
}
