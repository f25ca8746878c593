using System;
using System.Collections.Concurrent;

namespace CYVIVO.Services
{
    /// <summary>
    /// 服务的生命周期
    /// </summary>
    public enum ServiceLifeStyle
    {
        Transient,
        Singleton
    }

    /// <summary>
    /// 服务容器：注册接口或类型的实现，按类型解析
    /// </summary>
    public class ServiceContainer : IServiceResolver
    {
        private readonly ConcurrentDictionary<Type, Registration> _registrations = new ConcurrentDictionary<Type, Registration>();

        private class Registration
        {
            public Type Implementation;
            public ServiceLifeStyle LifeStyle;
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

        public T Resolve<T>() => (T)this.Resolve(typeof(T));

        /// <summary>
        /// 解析服务；未注册的具体类型直接创建
        /// </summary>
        public object Resolve(Type type)
        {
            if (!_registrations.TryGetValue(type, out var registration))
            {
                if (ServiceActivator.TryGetFallback(type, out var fallback, out var lifeStyle))
                {
                    _registrations.TryAdd(type, new Registration { Implementation = fallback, LifeStyle = lifeStyle });
                    return this.Resolve(type);
                }
                if (type.IsAbstract || type.IsInterface)
                    throw new InvalidOperationException($"服务 {type.FullName} 没有注册实现");
                return ServiceActivator.CreateInstance(type, this.Resolve);
            }

            if (registration.Instance != null) return registration.Instance;
            if (registration.Implementation != type && _registrations.ContainsKey(registration.Implementation))
                return this.Resolve(registration.Implementation);
            if (registration.LifeStyle == ServiceLifeStyle.Transient)
                return ServiceActivator.CreateInstance(registration.Implementation, this.Resolve);
            lock (registration)
            {
                return registration.Instance ??= ServiceActivator.CreateInstance(registration.Implementation, this.Resolve);
            }
        }
    }
}
