/*
 * Routes typed or tagged messages between in-process subscribers and a pluggable broker adapter.
 * Subscribing keeps one adapter subscription per topic, type-or-tag and group key in a static
 * table shared by all queues, then appends the owner's handler. On delivery the key is looked up
 * again and every handler whose owner is still alive is called. Owners are held weakly: collected
 * ones are dropped during delivery, live ones by Unsubscribe, and the adapter subscription is
 * disposed once no live owner remains. Publishing stamps context events with IdentityId and
 * InvOrg, and typed handlers restore them before running.
 */
using CYVIVO.JDynamics;
using CYVIVO.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Common.Queues
{
    /// <summary>
    /// 事件队列
    /// 对象消亡，不一定会自动解除订阅，因此需要显式地解除订阅。
    /// </summary>
    public class EventQueue
    {
        /// <summary>
        /// 这个值用于共享给其它连接或客户端用。
        /// </summary>
        public string Topic { get; set; }

        /// <summary>
        /// Until SetAdapter runs, subscriptions get no-op disposables and publishes are dropped.
        /// Entries subscribed earlier keep the subscription made through whichever adapter was
        /// current at that time.
        /// </summary>
        private static EventQueueAdapter Adapter = new EmptyEventQueueAdapter();

        /// <summary>
        /// Keyed as Topic|name|group. For example, queue "WIP_", type OrderEvent and group
        /// "default" give "WIP_|OrderEvent|default"; the topic prefix keeps the static queues from
        /// sharing entries.
        /// </summary>
        private static Dictionary<string, QueueAction> EventActions = new Dictionary<string, QueueAction>();
        /// <summary>
        /// Guards EventActions and every QueueAction handler list across all queue instances.
        /// </summary>
        private static object syncObject = new object();

        public EventQueue(string topic)
        {
            Topic = topic;
        }

        /// <summary>
        /// 设置消息中间件适配器
        /// </summary>
        /// <param name="adapter"></param>
        public static void SetAdapter(EventQueueAdapter adapter)
        {
            Adapter = adapter;
        }

        /// <summary>
        /// 订阅一个类型，并注册对应的处理程序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="owner">事件消费者</param>
        /// <param name="handler">事件处理程序</param>
        /// <param name="group">分组</param>
        public void Subscribe<T>(object owner, Action<T> handler, string group = "default") where T : class
        {
            try
            {
                string key = Topic + "|" + typeof(T).Name + "|" + group;
                lock (syncObject)
                {
                    // The first subscriber for a key creates the broker subscription. Later
                    // subscribers only add handlers, so one broker message fans out to all of
                    // them.
                    if (!EventActions.TryGetValue(key, out QueueAction queueAction))
                    {
                        var pAction = CreateAction(key, handler);
                        queueAction = new QueueAction();
                        // The broker topic leaves out the separators and the group, using Topic
                        // plus the type name, e.g. "WIP_OrderEvent", and passes the group
                        // separately.
                        queueAction.Queue = Adapter.Subscribe(Topic + typeof(T).Name, null, pAction, group);
                        EventActions.Add(key, queueAction);
                    }

                    //添加事件动作
                    Enqueue(queueAction.EventActions, handler, owner);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller is not told when its handler
                // was not registered.
                LogManager.Logger.Error(ex);
            }
        }

        /// <summary>
        /// 取消订阅
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="owner"></param>
        public void Unsubscribe<T>(object owner, string group = "default")
        {
            //取消事件
            string key = Topic + "|" + typeof(T).Name + "|" + group;
            // With two arguments this call binds to the private key-based overload, because C#
            // prefers a candidate that needs no default parameter values.
            Unsubscribe(owner, key);
        }

        /// <summary>
        /// 取消订阅
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="tag">标记</param>
        public void Unsubscribe(object owner, string tag, string group = "default")
        {
            //取消事件
            string key = Topic + "|" + tag + "|" + group;
            Unsubscribe(owner, key);
        }

        /// <summary>
        /// 订阅某个标记的消息
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="tag"></param>
        /// <param name="handler"></param>
        public void Subscribe(object owner, string tag, Action<JDynamic> handler, string group = "default")
        {
            try
            {
                string key = Topic + "|" + tag + "|" + group;
                lock (syncObject)
                {
                    if (!EventActions.TryGetValue(key, out QueueAction queueAction))
                    {
                        var pAction = CreateAction(key, handler);
                        queueAction = new QueueAction();
                        queueAction.Queue = Adapter.Subscribe(Topic + tag, null, pAction, group);
                        EventActions.Add(key, queueAction);
                    }
                    //添加事件动作
                    queueAction.EventActions.Add(new EventAction<JDynamic>() { Owner = new WeakReference(owner), Action = handler });
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(ex);
            }
        }

        /// <summary>
        /// 发布一条消息
        /// </summary>
        /// <param name="data"></param>
        public void Publish<T>(T data) where T : class
        {
            // Only ContextEvent payloads are stamped, so that the wrapper built in Enqueue on the
            // receiving side can rebuild the sender's principal and InvOrg.
            if (data is ContextEvent)
            {
                var ce = data as ContextEvent;
                ce.Context["IdentityId"] = AppRuntime.IdentityId;
                ce.Context["InvOrgId"] = AppRuntime.InvOrg;
            }

            Adapter.Publish<T>(Topic + typeof(T).Name, null, data);
        }

        /// <summary>
        /// 发布一条消息
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="data"></param>
        public void Publish(string tag, string data)
        {
            // Targets the same Topic plus tag topic that Subscribe listens on for that tag.
            Adapter.Publish(Topic + tag, null, data);
        }

        /// <summary>
        /// 入队
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="actions"></param>
        /// <param name="handler"></param>
        /// <param name="owner"></param>
        private void Enqueue<T>(List<EventAction> actions, Action<T> handler, object owner) where T : class
        {
            Action<T> action = p =>
             {
                 if (p is ContextEvent)
                 {
                     var ce = p as ContextEvent;

                     // Publish<T> stamps IdentityId but not EmployeeId. The employee therefore
                     // comes from the event only when it carries one, and otherwise from
                     // Sys.EmployeeId in configuration.
                     var userId = ce.Context["IdentityId"].ConvertTo<double?>(null, true) ?? AppRuntime.Config.Get<double?>("Sys.UserId", null);
                     var employeeId = ce.Context["EmployeeId"].ConvertTo<double?>(null, true) ?? AppRuntime.Config.Get<double?>("Sys.EmployeeId", null);

                     //如果当前没有用户信息，则使用配置中的全局用户信息。
                     AppRuntime.Principal = new DataPortal.DataPortalPrincipal(employeeId.Value, userId.Value, "QUEUE");

                     // Unconvertible values become 0. For example, InvOrgId 12 sets InvOrg to 12,
                     // while 0 keeps the receiver's current InvOrg.
                     var mOrgId = ce.Context["InvOrgId"].ConvertTo<int>(0, true);
                     if (mOrgId != 0)//如果当前没有制造库存组织，则使用当前的制造组织
                     {
                         AppRuntime.InvOrg = mOrgId;
                     }
                 }

                 handler(p);
             };

            // The owner is held weakly so the subscription does not keep it alive. Its handler
            // stays until Unsubscribe removes it or a delivery finds the owner collected.
            actions.Add(new EventAction<T>() { Owner = new WeakReference(owner), Action = action });
        }

        /// <summary>
        /// 取消订阅
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="key"></param>
        private void Unsubscribe(object owner, string key)
        {
            lock (syncObject)
            if (EventActions.TryGetValue(key, out QueueAction queueAction))
            {
                // Iterates a copy because entries are removed from the live list. Owners are
                // compared by reference.
                foreach (var eventAction in queueAction.EventActions.ToList())
                {
                    if (eventAction.Owner.Target == owner)
                    {
                        queueAction.EventActions.Remove(eventAction);
                    }
                }
                //没有任何事件动作，释放消息队列订阅
                if (!queueAction.EventActions.ToList().Any(p => p.Owner.IsAlive))
                {
                    EventActions.Remove(key);
                    queueAction.Queue.Dispose();
                }
            }
        }

        /// <summary>
        /// 创建一个订阅动作
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        private Action<T> CreateAction<T>(string key, Action<T> handler)
        {
            // Handlers are resolved by key at delivery time, so handlers added after the broker
            // subscription was created still receive messages.
            return p =>
            {
                QueueAction queueAction;
                List<EventAction> actions = null;
                lock (syncObject)
                {
                    if (EventActions.TryGetValue(key, out queueAction))
                    {
                        // The list is copied under the lock and the handlers run outside it. A
                        // slow handler then does not block other queue calls, and Invoke can
                        // remove entries without disturbing this loop.
                        actions = queueAction.EventActions.ToList();
                    }
                }
                // Null when every owner has unsubscribed; a late broker message is then ignored.
                if (actions != null)
                {
                    foreach (EventAction<T> action in actions)
                    {
                        Invoke(queueAction, key, action, p);
                    }
                }
            };

        }

        private void Invoke<T>(QueueAction queue, string key, EventAction<T> action, T obj)
        {
            // A live owner's handler runs without the lock. A collected owner's entry is removed,
            // and if it was the last living one, the key and the broker subscription are released.
            if (action.Owner.IsAlive)
            {
                action.Action(obj);
            }
            else
            lock (syncObject)
            {
                queue.EventActions.Remove(action);
                //没有任何事件动作，释放消息队列订阅
                if (!queue.EventActions.ToList().Any(p => p.Owner.IsAlive))
                {
                    EventActions.Remove(key);
                    queue.Queue.Dispose();
                }
            }
        }

        #region SIE的队列
        /// <summary>
        /// 数据采集队列
        /// </summary>
        public static EventQueue SCADA { get; } = new EventQueue("SCADA_");
        /// <summary>
        /// 生产相关队列
        /// </summary>
        public static EventQueue Wip { get; } = new EventQueue("WIP_");
        /// <summary>
        /// 物料相关队列
        /// </summary>
        public static EventQueue Storage { get; } = new EventQueue("STORAGE_");
        /// <summary>
        /// SPC相关
        /// </summary>
        public static EventQueue Spc { get; } = new EventQueue("SPC_");
        #endregion
    }

    /// <summary>
    /// 消息队列订阅及其事件动作
    /// </summary>
    internal class QueueAction
    {
        /// <summary>
        /// 消息队列订阅
        /// </summary>
        public IDisposable Queue { get; set; }

        /// <summary>
        /// 事件动作
        /// </summary>
        public List<EventAction> EventActions { get; } = new List<EventAction>();
    }

    /// <summary>
    /// 事件动作
    /// </summary>
    internal class EventAction
    {
        /// <summary>
        /// 事件消费者
        /// </summary>
        public WeakReference Owner { get; set; }
    }

    /// <summary>
    /// 带处理程序的事件动作
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class EventAction<T> : EventAction
    {
        /// <summary>
        /// 事件处理程序
        /// </summary>
        public Action<T> Action { get; set; }
    }
}
