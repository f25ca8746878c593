/*
 * Declares the cross-process event bus contract and two ways to give a message a lifetime: an
 * interface or an attribute. It also provides an implementation that forwards every call to one
 * EventBus inside this process. With the local version, events reach only subscribers in this
 * process. Publish runs handlers on the caller's thread, and PublishAsync runs them on the thread
 * pool.
 */
using System;
using System.Threading.Tasks;
using CYVIVO.Events;

namespace CYVIVO.Event.Remoting
{
    /// <summary>
    /// 跨进程的事件总线（AppRuntime.RemotingEventBus）。消息队列模块注册自己的实现；
    /// 未注册时使用 <see cref="LocalRemotingEventBus"/>，在本进程内分发。
    /// </summary>
    public interface IRemotingEventBus
    {
        void Publish<TEvent>(TEvent eventModel) where TEvent : class;

        Task PublishAsync<TEvent>(TEvent eventModel) where TEvent : class;

        void Subscribe<TEvent>(object owner, Action<TEvent> handler) where TEvent : class;

        Task SubscribeAsync<TEvent>(object owner, Action<TEvent> handler) where TEvent : class;

        void Unsubscribe<TEvent>(object owner) where TEvent : class;
    }

    /// <summary>
    /// 带有效期的消息：过期未消费即丢弃
    /// </summary>
    public interface ITimeoutMessage
    {
        /// <summary>
        /// 有效期（毫秒）
        /// </summary>
        int TimeoutMilliseconds { get; }
    }

    /// <summary>
    /// 事件类型的消息在队列中的有效期
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TTLMessageAttribute : Attribute
    {
        /// <summary>
        /// Stores the lifetime in milliseconds. The usage settings allow one instance per class and
        /// let subclasses inherit it.
        /// </summary>
        public TTLMessageAttribute(int timeoutMilliseconds)
        {
            this.TimeoutMilliseconds = timeoutMilliseconds;
        }

        /// <summary>
        /// 有效期（毫秒）
        /// </summary>
        public int TimeoutMilliseconds { get; }
    }

    /// <summary>
    /// 进程内的 <see cref="IRemotingEventBus"/>：用一个 <see cref="EventBus"/> 分发
    /// </summary>
    public class LocalRemotingEventBus : IRemotingEventBus
    {
        private readonly EventBus _bus;

        /// <summary>
        /// The parameterless form uses its own new EventBus, separate from AppRuntime.EventBus.
        /// </summary>
        public LocalRemotingEventBus() : this(new EventBus()) { }

        public LocalRemotingEventBus(EventBus bus)
        {
            _bus = bus ?? throw new ArgumentNullException(nameof(bus));
        }

        public void Publish<TEvent>(TEvent eventModel) where TEvent : class => _bus.Publish(eventModel);

        public Task PublishAsync<TEvent>(TEvent eventModel) where TEvent : class => _bus.PublishAsync(eventModel);

        public void Subscribe<TEvent>(object owner, Action<TEvent> handler) where TEvent : class => _bus.Subscribe(owner, handler);

        public Task SubscribeAsync<TEvent>(object owner, Action<TEvent> handler) where TEvent : class
        {
            // Subscription completes synchronously, so the returned task is already finished.
            _bus.Subscribe(owner, handler);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes all of owner's handlers for exactly TEvent. The same owner's subscriptions to
        /// other types stay.
        /// </summary>
        public void Unsubscribe<TEvent>(object owner) where TEvent : class => _bus.Unsubscribe<TEvent>(owner);
    }
}
