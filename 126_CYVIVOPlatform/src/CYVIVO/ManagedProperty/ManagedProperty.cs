/*
 * Describes managed properties and keeps the registry mapping each owner type to the properties
 * registered on it. Properties are added through Register, typically from a type's static
 * constructor. Readers call GetProperties or Find. For the type and each base type in turn, these
 * run its static constructor and those of every declarer class through EnsureInitialized, then
 * merge the registrations base-first. A version counter raised on every registration invalidates
 * the per-type cache of merged lists, and one lock guards all the dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CYVIVO.ManagedProperty
{
    /// <summary>
    /// 托管属性：以静态字段注册在实体类型上的属性描述，值保存在 <see cref="ManagedPropertyObject"/> 中。
    /// </summary>
    public interface IManagedProperty
    {
        /// <summary>属性名（与 CLR 属性同名）</summary>
        string Name { get; }
        /// <summary>属性值类型</summary>
        Type PropertyType { get; }
        /// <summary>拥有者类型（注册它的实体类型）</summary>
        Type OwnerType { get; }
        /// <summary>声明类型（扩展属性时为声明扩展的静态类）</summary>
        Type DeclareType { get; }
        /// <summary>默认值</summary>
        object DefaultValue { get; }
        /// <summary>是否只读（只读属性、视图属性）</summary>
        bool IsReadOnly { get; }
        /// <summary>是否为扩展属性</summary>
        bool IsExtension { get; }
        /// <summary>全局注册序号</summary>
        int GlobalIndex { get; }
        /// <summary>取默认值</summary>
        object GetDefaultValue(object owner);
    }

    /// <summary>
    /// 属性变更的来源
    /// </summary>
    public enum ManagedPropertyChangedSource
    {
        FromProperty,
        FromUIOperating,
        FromApplicationLogic,
        FromBackend,
        FromInternal,
        FromInternalMethod,
        FromLocal,
        FromUIOrDataPortal,
        FromPersistence,
        Internal,
        LocalSetValue,
        PropertySetter,
        SetMethod,
        UserCode,
        UserSetValue,
        ExtensionSeter,
    }

    /// <summary>
    /// 托管属性值变更事件参数
    /// </summary>
    public class ManagedPropertyChangedEventArgs : EventArgs
    {
        public ManagedPropertyChangedEventArgs(IManagedProperty property, object oldValue, object newValue, ManagedPropertyChangedSource source)
        {
            this.Property = property;
            this.OldValue = oldValue;
            this.NewValue = newValue;
            this.Source = source;
        }

        /// <summary>变更的属性</summary>
        public IManagedProperty Property { get; private set; }
        /// <summary>旧值</summary>
        public object OldValue { get; private set; }
        /// <summary>新值</summary>
        public object NewValue { get; private set; }
        /// <summary>变更来源</summary>
        public ManagedPropertyChangedSource Source { get; private set; }
        /// <summary>新值（同 NewValue）</summary>
        public object Value { get { return this.NewValue; } }
    }

    /// <summary>
    /// 标记一个声明扩展属性的类：其中的静态属性字段会在拥有者类型的属性被列举时注册。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class CompiledPropertyDeclarerAttribute : Attribute
    {
    }

    /// <summary>
    /// 托管属性的注册表：按拥有者类型保存已注册的属性。
    /// </summary>
    public static class ManagedPropertyRepository
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// Per owner type, the properties registered directly on it in registration order.
        /// </summary>
        private static readonly Dictionary<Type, List<IManagedProperty>> _byOwner = new Dictionary<Type, List<IManagedProperty>>();
        /// <summary>
        /// Declarer classes are all stored under typeof(object), the only key this dictionary is
        /// given.
        /// </summary>
        private static readonly Dictionary<Type, List<Type>> _declarersByOwner = new Dictionary<Type, List<Type>>();
        /// <summary>
        /// Set once the loaded assemblies have been scanned; assemblies loaded afterwards are not
        /// scanned.
        /// </summary>
        private static bool _declarersScanned;
        /// <summary>
        /// Source of the global indexes; the first NextIndex call returns 1.
        /// </summary>
        private static int _index;
        /// <summary>
        /// Raised by each Register; a cached list is valid only while its stored version equals
        /// this.
        /// </summary>
        private static int _version;
        /// <summary>
        /// Merged list per type paired with the version it was built at; -1 marks an entry to
        /// rebuild.
        /// </summary>
        private static readonly Dictionary<Type, KeyValuePair<int, IReadOnlyList<IManagedProperty>>> _cache = new Dictionary<Type, KeyValuePair<int, IReadOnlyList<IManagedProperty>>>();
        /// <summary>
        /// Types whose static constructors EnsureInitialized has already run or attempted.
        /// </summary>
        private static readonly HashSet<Type> _initialized = new HashSet<Type>();

        internal static int NextIndex()
        {
            // Interlocked keeps indexes unique across threads without taking the registry lock.
            return System.Threading.Interlocked.Increment(ref _index);
        }

        /// <summary>
        /// 注册一个属性（由 P&lt;T&gt;.Register* 调用）。
        /// </summary>
        public static void Register(IManagedProperty property)
        {
            lock (_lock)
            {
                List<IManagedProperty> list;
                if (!_byOwner.TryGetValue(property.OwnerType, out list))
                {
                    list = new List<IManagedProperty>();
                    _byOwner[property.OwnerType] = list;
                }
                // Names are matched exactly within one owner, so registering a name twice keeps
                // the first entry's position but the last property object.
                var old = list.FindIndex(p => p.Name == property.Name);
                if (old >= 0) list[old] = property; else list.Add(property);
                // Any registration on any type invalidates every cached merged list.
                _version++;
            }
        }

        /// <summary>
        /// 类型本身（不含基类）注册的属性。
        /// </summary>
        public static IReadOnlyList<IManagedProperty> GetOwnProperties(Type ownerType)
        {
            // Runs static constructors first so that properties they register appear in the list
            // returned below.
            EnsureInitialized(ownerType);
            lock (_lock)
            {
                List<IManagedProperty> list;
                // Returns a copy, so later registrations do not show up in it and callers cannot
                // alter the registry.
                return _byOwner.TryGetValue(ownerType, out list) ? list.ToArray() : new IManagedProperty[0];
            }
        }

        /// <summary>
        /// 类型及其所有基类上注册的属性（基类的在前）。
        /// </summary>
        public static IReadOnlyList<IManagedProperty> GetProperties(Type ownerType)
        {
            KeyValuePair<int, IReadOnlyList<IManagedProperty>> cached;
            lock (_lock)
            {
                // A hit needs the current version; entries stored as -1 cannot match, since the
                // version counts up from 0.
                if (_cache.TryGetValue(ownerType, out cached) && cached.Key == _version) return cached.Value;
            }
            // Read before building so a registration made during the build is detected by
            // comparing afterwards.
            var version = _version;
            var result = BuildProperties(ownerType);
            lock (_lock)
            {
                // 构建期间有新的注册（静态构造中注册）时，下次重新构建
                _cache[ownerType] = new KeyValuePair<int, IReadOnlyList<IManagedProperty>>(version == _version ? version : -1, result);
            }
            return result;
        }

        private static IReadOnlyList<IManagedProperty> BuildProperties(Type ownerType)
        {
            var chain = new List<Type>();
            // Walks from the type up to, but not including, object, inserting at the front: for C
            // : B : A the chain is A, B, C.
            for (var t = ownerType; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            var result = new List<IManagedProperty>();
            foreach (var t in chain)
            {
                foreach (var p in GetOwnProperties(t))
                {
                    // A derived property with a base property's name takes over the base's slot,
                    // so B overriding Name keeps A's position but holds B's property.
                    var i = result.FindIndex(x => x.Name == p.Name);
                    if (i >= 0) result[i] = p; else result.Add(p);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// 按名称查找属性（含基类）。
        /// </summary>
        public static IManagedProperty Find(Type ownerType, string name)
        {
            // Name matching is case-sensitive; the result is null when nothing matches.
            return GetProperties(ownerType).FirstOrDefault(p => p.Name == name);
        }

        /// <summary>
        /// 运行类型及其基类的静态构造，使静态属性字段完成注册；同时运行为其声明扩展属性的类。
        /// </summary>
        public static void EnsureInitialized(Type ownerType)
        {
            // Null and open generic types are ignored.
            if (ownerType == null || ownerType.ContainsGenericParameters) return;
            lock (_lock)
            {
                // Marked before the constructors run, so any later call returns at once, even
                // while the first is still running them.
                if (!_initialized.Add(ownerType)) return;
            }
            // An exception from a static constructor is swallowed, the type is not retried, and
            // whatever it registered before failing stays registered.
            try { RuntimeHelpers.RunClassConstructor(ownerType.TypeHandle); } catch (TypeInitializationException) { }
            // Every declarer found is run for every owner type, because a declarer's owner is
            // known only after its own static constructor registers properties.
            foreach (var declarer in GetDeclarers(ownerType))
            {
                try { RuntimeHelpers.RunClassConstructor(declarer.TypeHandle); } catch (TypeInitializationException) { }
            }
        }

        private static IEnumerable<Type> GetDeclarers(Type ownerType)
        {
            lock (_lock)
            {
                if (!_declarersScanned)
                {
                    // Set before scanning so the scan happens once.
                    _declarersScanned = true;
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (asm.IsDynamic) continue;
                        Type[] types;
                        // If some types fail to load, the ones that loaded are still scanned; any
                        // other failure skips the assembly.
                        try { types = asm.GetTypes(); }
                        catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                        catch { continue; }
                        foreach (var t in types)
                        {
                            // Only the attribute placed directly on the class counts, in line with
                            // Inherited = false.
                            if (!t.IsDefined(typeof(CompiledPropertyDeclarerAttribute), false)) continue;
                            // 扩展属性的拥有者要等运行静态构造后才知道，这里先按“未知拥有者”记下。
                            List<Type> list;
                            if (!_declarersByOwner.TryGetValue(typeof(object), out list)) _declarersByOwner[typeof(object)] = list = new List<Type>();
                            list.Add(t);
                        }
                    }
                }
                List<Type> all;
                // Returns a copy so callers iterate it outside the lock.
                return _declarersByOwner.TryGetValue(typeof(object), out all) ? all.ToArray() : new Type[0];
            }
        }
    }
}

namespace CYVIVO.ManagedProperty
{
    /// <summary>
    /// 具体属性：一个托管属性与实际使用它的实体类型（属性声明在基类、用在子类时）。
    /// </summary>
    public class ConcreteProperty
    {
        public ConcreteProperty(IManagedProperty property, Type owner = null)
        {
            // The owner defaults to the property's registering type.
            if (property == null) throw new ArgumentNullException("property");
            this.Property = property;
            this.Owner = owner ?? property.OwnerType;
        }

        /// <summary>托管属性</summary>
        public IManagedProperty Property { get; private set; }

        /// <summary>实际使用该属性的实体类型</summary>
        public Type Owner { get; private set; }

        /// <summary>属性名</summary>
        public string Name { get { return this.Property.Name; } }

        /// <summary>
        /// For example, Name declared on A and used on B prints B.Name.
        /// </summary>
        public override string ToString() { return this.Owner.Name + "." + this.Property.Name; }
    }
}
