/*
 * Keeps type-to-implementation registrations and resolves them by lifestyle. Transient creates a
 * new instance each time, Singleton keeps one instance in its registration, and Scoped keeps one
 * per ServiceScope held in an AsyncLocal. An unregistered type that ServiceActivator can map is
 * added as a registration, so later lookups skip the search. Scoped services need an open
 * BeginScope, and disposing the outermost scope disposes what it created.
 */
using System;
using System.Collections.Concurrent;

namespace CYVIVO.Services
{
    /// <summary>
    /// 服务的生命周期
    /// </summary>
    public enum ServiceLifeStyle
    {
        /// <summary>每次解析都创建新实例</summary>
        Transient = 0,
        /// <summary>整个应用共用一个实例</summary>
        Singleton = 1,
        /// <summary>同一个服务范围（<see cref="ServiceContainer.BeginScope"/>，如一次请求）内共用一个实例；不在范围内时同 Transient</summary>
        Scoped = 2,

        // 调用方使用的同义名
        PerScope = Scoped, Scope = Scoped, PerLifetimeScope = Scoped, PerRequest = Scoped,
        /// <summary>
        /// Each alias is equal to Scoped or Transient, so code that checks the lifestyle only sees
        /// those values or Singleton; PerRequest, for example, behaves exactly like Scoped.
        /// </summary>
        PerOperationContext = Scoped, Wcf = Scoped, Hybrid = Scoped,
        PerResolve = Transient, EachDependency = Transient, Dependency = Transient, OneTime = Transient,
        Self = Transient, Instance = Transient, InHouse = Transient,
    }

    /// <summary>
    /// 可注册服务实现的容器（模块初始化时由 AppRuntime.Service 得到）
    /// </summary>
    public interface IServiceRegistrar
    {
        void Register(Type from, Type to, ServiceLifeStyle lifeStyle = ServiceLifeStyle.Transient);
    }

    /// <summary>
    /// 服务容器：注册接口或类型的实现，按类型解析
    /// </summary>
    public class ServiceContainer : IServiceResolver, IServiceRegistrar, IServiceProvider
    {
        /// <summary>
        /// Holds one registration per service type. A later Register for the same type replaces the
        /// earlier one, together with any singleton it held.
        /// </summary>
        private readonly ConcurrentDictionary<Type, Registration> _registrations = new ConcurrentDictionary<Type, Registration>();

        private class Registration
        {
            public Type Implementation;
            public ServiceLifeStyle LifeStyle;
            /// <summary>
            /// Filled by Register(instance), or on the first Resolve of a Singleton. Resolve
            /// returns it whenever it is set, whatever LifeStyle says.
            /// </summary>
            public object Instance;
        }

        public void Register<TFrom, TTo>(ServiceLifeStyle lifeStyle = ServiceLifeStyle.Transient) where TTo : TFrom
            => this.Register(typeof(TFrom), typeof(TTo), lifeStyle);

        public void Register<T>(ServiceLifeStyle lifeStyle = ServiceLifeStyle.Transient)
            => this.Register(typeof(T), typeof(T), lifeStyle);

        public void Register<T>(T instance)
            => _registrations[typeof(T)] = new Registration { Implementation = instance.GetType(), LifeStyle = ServiceLifeStyle.Singleton, Instance = instance };

        public void Register(Type from, Type to, ServiceLifeStyle lifeStyle = ServiceLifeStyle.Transient)
            => _registrations[from] = new Registration { Implementation = to, LifeStyle = lifeStyle };

        public bool IsRegistered<T>() => _registrations.ContainsKey(typeof(T));

        private readonly System.Threading.AsyncLocal<ServiceScope> _scope = new System.Threading.AsyncLocal<ServiceScope>();

        /// <summary>
        /// 开始一个服务范围（如一次数据门户调用）：范围内 Scoped 的服务只创建一次，
        /// 范围结束时释放其中实现了 IDisposable 的实例；嵌套调用时共用外层范围。
        /// </summary>
        public IDisposable BeginScope()
        {
            var current = _scope.Value;
            // An active outer scope is reused. The returned scope has no owner, so disposing it
            // ends nothing and the inner code shares the outer instances.
            if (current != null && !current.Disposed) return new ServiceScope(null, null);
            var scope = new ServiceScope(this, current);
            _scope.Value = scope;
            return scope;
        }

        private sealed class ServiceScope : IDisposable
        {
            private readonly ServiceContainer _owner;
            private readonly ServiceScope _previous;
            public readonly System.Collections.Generic.Dictionary<object, object> Instances = new System.Collections.Generic.Dictionary<object, object>();
            public bool Disposed;

            public ServiceScope(ServiceContainer owner, ServiceScope previous) { _owner = owner; _previous = previous; }

            public void Dispose()
            {
                if (Disposed) return;
                Disposed = true;
                if (_owner == null) return; // 嵌套的范围：由外层释放
                // Restores the previous scope only while this one is still current on this async
                // flow.
                if (_owner._scope.Value == this) _owner._scope.Value = _previous;
                object[] instances;
                // The instances are copied and cleared under the lock, then disposed after it is
                // released. Disposed is already true, so Resolve no longer adds to this scope.
                lock (Instances) { instances = new object[Instances.Count]; Instances.Values.CopyTo(instances, 0); Instances.Clear(); }
                foreach (var instance in instances) (instance as IDisposable)?.Dispose();
            }
        }

        public T Resolve<T>() => (T)this.Resolve(typeof(T));

        /// <summary>
        /// IServiceProvider：同 Resolve，没有注册也没有实现的接口或抽象类为 null
        /// </summary>
        public object GetService(Type serviceType)
        {
            // Returns null only for an abstract type or interface with no registration, no
            // fallback and no single implementation. IServiceProvider and concrete classes always
            // go on to Resolve.
            if ((serviceType.IsAbstract || serviceType.IsInterface) && !_registrations.ContainsKey(serviceType)
                && serviceType != typeof(IServiceProvider) && !ServiceActivator.TryGetFallback(serviceType, out _, out _)
                && ServiceActivator.FindSingleImplementation(serviceType) == null) return null;
            return this.Resolve(serviceType);
        }

        /// <summary>
        /// 解析服务；未注册的具体类型直接创建，未注册的接口用 [Service] 声明的实现或程序中它唯一的实现
        /// </summary>
        public object Resolve(Type type)
        {
            if (!_registrations.TryGetValue(type, out var registration))
            {
                // 构造函数要 IServiceProvider 的服务（如流程控制器）拿到容器本身
                if (type == typeof(IServiceProvider)) return this;
                if (ServiceActivator.TryGetFallback(type, out var fallback, out var lifeStyle))
                {
                    // TryAdd keeps a registration that another thread stored first; the recursive
                    // call then resolves through whichever registration is stored.
                    _registrations.TryAdd(type, new Registration { Implementation = fallback, LifeStyle = lifeStyle });
                    return this.Resolve(type);
                }
                var single = ServiceActivator.FindSingleImplementation(type);
                if (single != null)
                {
                    _registrations.TryAdd(type, new Registration { Implementation = single, LifeStyle = ServiceLifeStyle.Transient });
                    return this.Resolve(type);
                }
                if (type.IsAbstract || type.IsInterface)
                    throw new InvalidOperationException($"服务 {type.FullName} 没有注册实现");
                // An unregistered concrete class is never registered, so every Resolve builds a
                // new one.
                return ServiceActivator.CreateInstance(type, this.Resolve);
            }

            if (registration.Instance != null) return registration.Instance;
            // A registration that points at another registered type follows that type's
            // registration. For example, Register<IFoo, Foo>() plus Register<Foo>(Singleton) makes
            // IFoo return the Foo singleton.
            if (registration.Implementation != type && _registrations.ContainsKey(registration.Implementation))
                return this.Resolve(registration.Implementation);
            if (registration.LifeStyle == ServiceLifeStyle.Scoped)
            {
                var scope = _scope.Value;
                if (scope == null || scope.Disposed) return ServiceActivator.CreateInstance(registration.Implementation, this.Resolve);
                lock (scope.Instances)
                {
                    // Keyed by the Registration object, so registering the type again starts a
                    // fresh scoped instance.
                    if (scope.Instances.TryGetValue(registration, out var scoped)) return scoped;
                }
                // Creation runs outside the lock. If another caller stores an instance meanwhile,
                // the recheck returns that one instead.
                var created = ServiceActivator.CreateInstance(registration.Implementation, this.Resolve);
                lock (scope.Instances)
                {
                    if (scope.Instances.TryGetValue(registration, out var scoped)) return scoped;
                    scope.Instances[registration] = created;
                }
                return created;
            }
            if (registration.LifeStyle == ServiceLifeStyle.Transient)
                return ServiceActivator.CreateInstance(registration.Implementation, this.Resolve);
            lock (registration)
            {
                // Created under the registration's lock, so concurrent first calls build only one
                // singleton.
                return registration.Instance ??= ServiceActivator.CreateInstance(registration.Implementation, this.Resolve);
            }
        }
    }
}
