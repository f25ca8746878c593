/*
 * Publishes and subscribes to events over RabbitMQ through EasyNetQ's advanced API, using one
 * durable fanout exchange and one queue per event type, both named by the type's full name. Buses
 * come from an object pool sized to twice the processor count. Publishing borrows a bus and
 * returns it after sending. Subscribing keeps its bus inside a ConsumerSession stored in
 * _subscribes until Unsubscribe disposes it or returns it to the pool. Subscribe and Unsubscribe
 * serialize on syncLock so the session list is never changed by two threads at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using EasyNetQ;
using EasyNetQ.Topology;
using EasyNetQ.Persistent;

namespace CYVIVO.Queue
{
    public class RemotingEventBus : Event.Remoting.IRemotingEventBus
    {
        /// <summary>
        /// bus连接池
        /// </summary>
        private Microsoft.Extensions.ObjectPool.DefaultObjectPool<IBus> busPool;
        /// <summary>
        /// Sessions created by Subscribe; Unsubscribe selects entries by Owner and Topic, and all
        /// access happens under syncLock.
        /// </summary>
        private List<ConsumerSession> _subscribes = new List<ConsumerSession>();
        private object syncLock = new object();
        public RemotingEventBus()
        {
            //创建连接池
            busPool = new Microsoft.Extensions.ObjectPool.DefaultObjectPool<IBus>(BusPooledObjectPolicy.New(), Environment.ProcessorCount * 2);
        }

        /// <summary>
        /// 发布异步
        /// </summary>
        /// <typeparam name="TEvent"></typeparam>
        /// <param name="eventModel"></param>
        /// <returns></returns>
        public async Task PublishAsync<TEvent>(TEvent eventModel) where TEvent : class
        {
            var bus = busPool.Get();
            var advancedBus = bus.Advanced;
            var message = new Message<TEvent>(eventModel);
            //设置活动时间
            if (eventModel is Event.Remoting.ITimeoutMessage expiresMessage)
            {
                // A timeout message of 5000 ms is dropped by the broker if it sits unconsumed in a
                // queue for more than 5 seconds.
                message = new Message<TEvent>(eventModel, new MessageProperties { Expiration = TimeSpan.FromMilliseconds(expiresMessage.TimeoutMilliseconds) });
            }

            await advancedBus.ExchangeDeclareAsync(typeof(TEvent).FullName, ExchangeType.Fanout, true, false, null);
            // Fanout exchanges ignore the routing key, so the empty key still delivers a copy to
            // every bound queue.
            await advancedBus.PublishAsync(AutoExchangeCreate<TEvent>(advancedBus), "", false, null, message);
            busPool.Return(bus);
        }

        /// <summary>
        /// 订阅异步
        /// </summary>
        /// <typeparam name="TEvent"></typeparam>
        /// <param name="handler"></param>
        /// <returns></returns>
        public Task SubscribeAsync<TEvent>(object owner, Action<TEvent> handler) where TEvent : class
        {
            // Exceptions are logged rather than rethrown, so the returned task completes normally
            // even if the subscription failed.
            return Task.Run(() =>
            {
                try
                {
                    Subscribe(owner, handler);
                }
                catch (Exception ex)
                {
                    AppRuntime.Logger.Error(ex);
                }
            });
        }

        #region 发布事件
        /// <summary>
        /// 发布事件
        /// </summary>
        /// <typeparam name="TEvent"></typeparam>
        /// <param name="eventModel"></param>
        public void Publish<TEvent>(TEvent eventModel) where TEvent : class
        {
            var bus = busPool.Get();
            var advancedBus = bus.Advanced;
            var message = new Message<TEvent>(eventModel);
            //设置活动时间
            if (eventModel is Event.Remoting.ITimeoutMessage expiresMessage)
            {
                message = new Message<TEvent>(eventModel, new MessageProperties { Expiration = TimeSpan.FromMilliseconds(expiresMessage.TimeoutMilliseconds) });
            }
            //发布消息到交换器
            advancedBus.PublishAsync(AutoExchangeCreate<TEvent>(advancedBus), "", false, null, message).GetAwaiter().GetResult();
            busPool.Return(bus);
        }
        #endregion

        #region 订阅
        /// <summary>
        /// 自动创建交换器
        /// </summary>
        /// <typeparam name="TEvent"></typeparam>
        /// <param name="bus"></param>
        /// <returns></returns>
        private EasyNetQ.Topology.Exchange AutoExchangeCreate<TEvent>(IAdvancedBus bus)
        {
            // The exchange is declared durable and not auto-deleted; RabbitMQ accepts repeated
            // declarations with identical arguments, so each publish can call this.
            return bus.ExchangeDeclareAsync(typeof(TEvent).FullName, ExchangeType.Fanout, true, false, null).GetAwaiter().GetResult();
        }

        /// <summary>
        /// 自动创建队列
        /// </summary>
        /// <typeparam name="TEvent"></typeparam>
        /// <param name="bus"></param>
        /// <returns></returns>
        private EasyNetQ.Topology.Queue AutoQueueCreate<TEvent>(IAdvancedBus bus)
        {
            // Default per-message TTL is 300000 ms (5 minutes), used when the event type has no
            // TTLMessageAttribute.
            int queueTtl = 300000;
            //自动销毁队列
            var attribute = typeof(TEvent).GetCustomAttribute<Event.Remoting.TTLMessageAttribute>();
            if (attribute != null)
            {
                queueTtl = attribute.TimeoutMilliseconds;
            }
            //创建队列
            var queue = bus.QueueDeclareAsync(typeof(TEvent).FullName, c =>
                {
                    // This sets a per-message TTL on the queue. RabbitMQ rejects redeclaring an
                    // existing queue with a different TTL, so changing the attribute value
                    // conflicts with a queue that already exists.
                    c.WithMessageTtl(TimeSpan.FromMilliseconds(queueTtl));
                }).GetAwaiter().GetResult();

            var exchange = AutoExchangeCreate<TEvent>(bus);
            //绑定交换器与队列的关系
            bus.BindAsync(exchange, queue, "").GetAwaiter().GetResult();
            return queue;
        }

        /// <summary>
        /// 订阅
        /// </summary>
        /// <typeparam name="TEvent"></typeparam>
        /// <param name="handler"></param>
        public void Subscribe<TEvent>(object owner, Action<TEvent> handler) where TEvent : class
        {
            lock (syncLock)
            {
                var session = new ConsumerSession();
                session.Owner = owner;
                var bus = busPool.Get();
                var advancedBus = bus.Advanced;
                var queue = AutoQueueCreate<TEvent>(advancedBus);
                // Waits for the consumer to be registered before the session is recorded.
                advancedBus.ConsumeAsync(queue, (body, properties, info) =>
                {
                    // The handler runs on a separate task, and deserialization or handler errors
                    // are only logged, so one bad message does not break the consumer.
                    return Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            //反序列化成对象
                            var eventModel = Newtonsoft.Json.JsonConvert.DeserializeObject<TEvent>(Encoding.UTF8.GetString(body.ToArray()));
                            //订阅者模型
                            handler.Invoke(eventModel);
                        }
                        catch (Exception ex)
                        {
                            AppRuntime.Logger.Error(ex);
                        };
                    });
                }).GetAwaiter().GetResult();
                // The bus is kept in the session instead of being returned, because closing or
                // reusing it would stop the consumer.
                session.BusClient = bus;
                _subscribes.Add(session);
            }
        }

        /// <summary>
        /// 退订
        /// </summary>
        /// <typeparam name="TEvent"></typeparam>
        public void Unsubscribe<TEvent>(object owner) where TEvent : class
        {
            lock (syncLock)
            {
                // The predicate disposes each matching session's bus as a side effect before the
                // entry is removed.
                _subscribes.RemoveAll(p =>
                {
                    if (p.Owner == owner && p.Topic == typeof(TEvent).Name)
                    {
                        try
                        {
                            if (p.BusClient != null)
                            {
                                // Dispose is called only while the consumer connection reports
                                // Connected.
                                if (p.BusClient.Advanced.GetConnectionStatus(PersistentConnectionType.Consumer).State == PersistentConnectionState.Connected)//避免断连后 重复释放
                                {
                                    ((IDisposable)p.BusClient).Dispose();
                                }
                                busPool.Return(p.BusClient);
                            }
                        }
                        catch (Exception ex)
                        {
                            AppRuntime.Logger.Error(ex);
                        }
                        // The session is removed even if releasing its bus threw.
                        return true;
                    }
                    return false;
                });
            }
        }
        #endregion
        ~RemotingEventBus()
        {
        }

    }
}
