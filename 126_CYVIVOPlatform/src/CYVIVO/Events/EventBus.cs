/*
 * Publish/subscribe inside this process, keyed by event type, with a subscription list that is
 * replaced rather than changed in place. Subscribe and every unsubscribe method build a new list
 * under a lock. A publish therefore works on a snapshot, and a handler may subscribe or
 * unsubscribe while it runs without disturbing the current delivery. Matching uses type
 * assignability, so a handler for a base type or interface also receives derived events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CYVIVO.Events
{
    /// <summary>
    /// 进程内事件总线（AppRuntime.EventBus）：按事件类型发布、订阅与退订。
    /// 订阅者按 owner 分组，退订时去掉该 owner 对该事件类型的全部处理函数。
    /// 发布时，订阅了事件类型本身或其基类/接口的处理函数按订阅顺序同步执行；
    /// 处理函数抛出的异常传回发布者（其后的处理函数不再执行）。
    /// </summary>
    public class EventBus
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Never changed in place. Each change assigns a new list, and Match reads the field under
        /// the same lock.
        /// </summary>
        private List<Subscription> _subscriptions = new List<Subscription>();

        private sealed class Subscription
        {
            public object Owner;
            public Type EventType;
            public Delegate Handler;
            /// <summary>
            /// Invoke wraps the typed handler so that Publish can call it with an object. Handler
            /// keeps the original delegate so Unsubscribe can find it by handler.
            /// </summary>
            public Action<object> Invoke;
        }

        /// <summary>
        /// 订阅事件
        /// </summary>
        /// <param name="owner">订阅者，退订时使用</param>
        /// <param name="handler">处理函数</param>
        public void Subscribe<TEvent>(object owner, Action<TEvent> handler)
        {
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            // Duplicates are not checked: subscribing the same handler twice makes it run twice
            // for each event.
            var subscription = new Subscription
            {
                Owner = owner,
                EventType = typeof(TEvent),
                Handler = handler,
                Invoke = e => handler((TEvent)e)
            };
            lock (_lock)
            {
                // 复制后替换，发布时遍历的列表不会被修改
                _subscriptions = new List<Subscription>(_subscriptions) { subscription };
            }
        }

        /// <summary>
        /// 订阅事件（订阅者为处理函数本身）
        /// </summary>
        public void Subscribe<TEvent>(Action<TEvent> handler) => this.Subscribe(handler, handler);

        /// <summary>
        /// 退订 owner 对该事件类型的全部订阅
        /// </summary>
        public void Unsubscribe<TEvent>(object owner)
        {
            lock (_lock)
            {
                // Requires the exact TEvent, so a subscription made for a base type is kept even
                // when its owner matches.
                _subscriptions = _subscriptions
                    .Where(s => !(s.EventType == typeof(TEvent) && Equals(s.Owner, owner)))
                    .ToList();
            }
        }

        /// <summary>
        /// 退订一个处理函数
        /// </summary>
        public void Unsubscribe<TEvent>(Action<TEvent> handler)
        {
            lock (_lock)
            {
                // Delegate equality compares target and method, so pass a delegate with the same
                // method and target as the one that was subscribed.
                _subscriptions = _subscriptions
                    .Where(s => !(s.EventType == typeof(TEvent) && Equals(s.Handler, handler)))
                    .ToList();
            }
        }

        /// <summary>
        /// 退订 owner 的全部订阅
        /// </summary>
        public void UnsubscribeAll(object owner)
        {
            lock (_lock)
            {
                // Covers every event type, unlike Unsubscribe<TEvent>(owner).
                _subscriptions = _subscriptions.Where(s => !Equals(s.Owner, owner)).ToList();
            }
        }

        /// <summary>
        /// 是否有该事件类型（或其基类型）的订阅者
        /// </summary>
        public bool HasSubscribers<TEvent>() => this.Match(typeof(TEvent)).Any();

        /// <summary>
        /// 同步发布事件：依次调用订阅了该事件类型（或其基类/接口）的处理函数
        /// </summary>
        public void Publish<TEvent>(TEvent eventModel)
        {
            if (eventModel == null) throw new ArgumentNullException(nameof(eventModel));
            // Matches on the runtime type, so an object of a Derived type published through a Base
            // variable still reaches Derived subscribers. An exception from a handler ends the
            // loop and reaches the caller.
            foreach (var subscription in this.Match(eventModel.GetType()))
                subscription.Invoke(eventModel);
        }

        /// <summary>
        /// 在线程池中发布事件
        /// </summary>
        public Task PublishAsync<TEvent>(TEvent eventModel)
        {
            if (eventModel == null) throw new ArgumentNullException(nameof(eventModel));
            // The principal and InvOrg are read on the caller's thread and set again inside the
            // pool task, so handlers see the publisher's values.
            var principal = AppRuntime.Principal;
            var invOrg = AppRuntime.InvOrg;
            return Task.Run(() =>
            {
                AppRuntime.Principal = principal;
                AppRuntime.InvOrg = invOrg;
                this.Publish(eventModel);
            });
        }

        private IEnumerable<Subscription> Match(Type eventType)
        {
            List<Subscription> snapshot;
            lock (_lock) snapshot = _subscriptions;
            // ToList turns the matches into a fixed list, so later subscription changes cannot
            // affect the handlers already selected.
            return snapshot.Where(s => s.EventType.IsAssignableFrom(eventType)).ToList();
        }
    }
}
