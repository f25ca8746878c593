/*
 * Decides which class backs a service type for ServiceContainer and builds instances by
 * constructor injection. TryGetFallback prefers an interface's lone concrete implementation, found
 * by scanning the interface's own assembly, and otherwise uses the [Service] FallbackType.
 * CreateInstance picks a constructor and resolves its parameters through the supplied callback,
 * usually the container's Resolve. It wraps the instance in a DataPortalProxy when ShouldProxy
 * says so. A thread-static set stops constructor cycles, and the per-assembly interface map is
 * built once and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.Services
{
    /// <summary>
    /// 服务的创建：[Service(FallbackType)] 的默认实现与构造函数注入。
    /// ServiceContainer 在找不到注册时用 <see cref="TryGetFallback"/>，创建实例时用 <see cref="CreateInstance"/>。
    /// </summary>
    public static class ServiceActivator
    {
        /// <summary>
        /// 类型上 [Service] 声明的默认实现；实现必须可赋给该类型
        /// </summary>
        public static bool TryGetFallback(Type serviceType, out Type implementation, out ServiceLifeStyle lifeStyle)
        {
            implementation = null;
            lifeStyle = ServiceLifeStyle.Transient;
            if (serviceType == null) return false;
            var attribute = serviceType.GetCustomAttribute<ServiceAttribute>(false);
            if (attribute == null) return false;

            lifeStyle = attribute.ServiceLifeStyle;
            // 程序中有默认实现以外的唯一实现（如实现接口的控制器）时用它；默认实现只在没有别的实现时顶上
            var single = FindSingleImplementation(serviceType, attribute.FallbackType);
            if (single != null)
            {
                implementation = single;
                return true;
            }
            var fallback = attribute.FallbackType ?? serviceType;
            // A missing FallbackType means the marked type itself, which only works for a concrete
            // class. A fallback that can't be assigned to the service type gives false.
            if (fallback.IsAbstract || fallback.IsInterface || !serviceType.IsAssignableFrom(fallback)) return false;
            implementation = fallback;
            return true;
        }

        /// <summary>
        /// 创建实现类型的实例：有无参构造函数时直接创建；否则选参数最多、且每个参数都能解析的构造函数，
        /// 参数用 <paramref name="resolve"/> 解析（有默认值的参数解析失败时用默认值）。
        /// </summary>
        public static object CreateInstance(Type implementation, Func<Type, object> resolve)
        {
            if (implementation == null) throw new ArgumentNullException(nameof(implementation));
            if (implementation.IsAbstract || implementation.IsInterface)
                throw new InvalidOperationException($"服务 {implementation.FullName} 是抽象类型，不能创建");

            // Private constructors are kept only when they take no parameters. Public constructors
            // are tried before protected or internal ones, and within each group the one with the
            // most parameters comes first.
            var constructors = implementation.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(c => !c.IsPrivate || c.GetParameters().Length == 0)
                .OrderBy(c => c.IsPublic ? 0 : 1)
                .ThenByDescending(c => c.GetParameters().Length)
                .ToList();
            if (constructors.Count == 0 || resolve == null)
                return CYVIVO.DataPortal.DataPortalProxy.ShouldProxy(implementation)
                    ? CYVIVO.DataPortal.DataPortalProxy.Create(implementation, null)
                    : Activator.CreateInstance(implementation, true);

            // 循环依赖（A 的构造函数要 B，B 的又要 A）时不再深入，改试下一个构造函数
            _creating ??= new HashSet<Type>();
            // Add returns false when this thread is already building the same type higher in the
            // call chain. The throw surfaces inside the outer Create's resolve call, where a
            // parameter default may stand in.
            if (!_creating.Add(implementation))
                throw new InvalidOperationException($"服务 {implementation.FullName} 的构造函数参数循环依赖");
            try
            {
                return Create(implementation, constructors, resolve);
            }
            finally
            {
                _creating.Remove(implementation);
            }
        }

        /// <summary>
        /// Kept per thread, because separate threads may build the same type at the same moment
        /// without forming a cycle. It is created lazily on each thread.
        /// </summary>
        [ThreadStatic]
        private static HashSet<Type> _creating;

        private static object Create(Type implementation, List<ConstructorInfo> constructors, Func<Type, object> resolve)
        {
            Exception lastError = null;
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                // 客户端的控制器与远程服务：创建转到数据门户的代理（DataPortalProxy）
                var proxy = CYVIVO.DataPortal.DataPortalProxy.ShouldProxy(implementation);
                // Given the ordering, a parameterless constructor is reached only after every
                // constructor ahead of it has failed to resolve. It is then taken immediately.
                if (parameters.Length == 0) return proxy ? CYVIVO.DataPortal.DataPortalProxy.Create(implementation, null) : constructor.Invoke(null);
                var arguments = new object[parameters.Length];
                var ok = true;
                for (int i = 0; i < parameters.Length && ok; i++)
                {
                    var p = parameters[i];
                    try
                    {
                        // Primitives, enums, strings, decimals and DateTime, and their nullable
                        // forms, are never resolved. Such a parameter works only through its
                        // default value.
                        if (IsSimple(p.ParameterType)) throw new InvalidOperationException($"不能注入 {p.ParameterType.Name} 类型的参数 {p.Name}");
                        arguments[i] = resolve(p.ParameterType);
                    }
                    catch (Exception exc)
                    {
                        // A parameter with a default falls back to it when resolution throws. Any
                        // other failure abandons this constructor and keeps the error as the inner
                        // exception of the final message.
                        if (p.HasDefaultValue) arguments[i] = p.DefaultValue;
                        else { ok = false; lastError = exc; }
                    }
                }
                if (ok) return proxy ? CYVIVO.DataPortal.DataPortalProxy.Create(implementation, arguments) : constructor.Invoke(arguments);
            }

            throw new InvalidOperationException($"无法创建服务 {implementation.FullName}：没有可以解析全部参数的构造函数", lastError);
        }

        private static bool IsSimple(Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);
        }

        /// <summary>
        /// 接口在其程序集中唯一的具体实现（<paramref name="except"/> 除外）；没有或不止一个时为 null
        /// </summary>
        public static Type FindSingleImplementation(Type serviceType, Type except = null)
        {
            // Only closed interfaces are looked up, and only classes in the interface's own
            // assembly count.
            if (serviceType == null || !serviceType.IsInterface || serviceType.ContainsGenericParameters) return null;
            if (!Implementations(serviceType.Assembly).TryGetValue(serviceType, out var list)) return null;
            var found = list.Where(t => t != except).ToList();
            return found.Count == 1 ? found[0] : null;
        }

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Assembly, Dictionary<Type, List<Type>>> _implementations
            = new System.Collections.Concurrent.ConcurrentDictionary<Assembly, Dictionary<Type, List<Type>>>();

        private static Dictionary<Type, List<Type>> Implementations(Assembly assembly) => _implementations.GetOrAdd(assembly, a =>
        {
            Type[] types;
            try { types = a.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            var result = new Dictionary<Type, List<Type>>();
            // Each concrete class is filed under every interface it implements, inherited ones
            // included, so one class can appear under many interfaces. Types that fail to load are
            // skipped.
            foreach (var t in types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters))
            {
                foreach (var i in t.GetInterfaces())
                {
                    if (!result.TryGetValue(i, out var list)) result[i] = list = new List<Type>();
                    list.Add(t);
                }
            }
            return result;
        });

        /// <summary>
        /// 把一组类型里标记了 [Service(FallbackType)] 的接口/类注册到容器（已注册的不覆盖）
        /// </summary>
        public static int RegisterFallbacks(this ServiceContainer container, IEnumerable<Type> types)
        {
            var count = 0;
            foreach (var type in types)
            {
                if (!TryGetFallback(type, out var implementation, out var lifeStyle)) continue;
                // An existing registration wins, so a module's own Register call is not replaced.
                // The return value counts only the registrations added here.
                if (IsRegistered(container, type)) continue;
                container.Register(type, implementation, lifeStyle);
                count++;
            }
            return count;
        }

        private static bool IsRegistered(ServiceContainer container, Type type)
        {
            var method = typeof(ServiceContainer).GetMethod(nameof(ServiceContainer.IsRegistered), Type.EmptyTypes)?.MakeGenericMethod(type);
            return method != null && (bool)method.Invoke(container, null);
        }
    }
}
