/*
 * Sends and receives queue events over RabbitMQ through EasyNetQ. Publishing spreads messages over
 * a fixed array of buses that are created lazily and chosen by the data's hash. Each subscription
 * gets its own bus, which the caller disposes to stop it. A TTL attribute on the type, or for
 * publishing a timeout on the message, sets an expiry.
 */
using EasyNetQ;
using CYVIVO.Common.Queues;
using System;
using System.Reflection;

namespace CYVIVO.Queue
{
    public class RabbitMqQueueAdapter : EventQueueAdapter
    {
        /// <summary>
        /// Slots start null and are filled on first use; the finalizer disposes whichever ones were
        /// filled.
        /// </summary>
        private IBus[] _buses;
        private int _cacheCount = 0;
        private object _locker = new object();
        private string myRabbitMQConnectionString = "host=localhost";

        public RabbitMqQueueAdapter(int cacheCount = 5)
        {
            myRabbitMQConnectionString = AppRuntime.Config.Get<string>("CyvivoQueueConnectionString", "host=localhost");
            _cacheCount = cacheCount;
            _buses = new IBus[cacheCount];
        }

        ~RabbitMqQueueAdapter()
        {
            foreach (var bus in _buses)
            {
                (bus as IDisposable)?.Dispose();
            }
        }

        public override void Publish<T>(string topic, string tag, T data)
        {
            var queueTtl = GetClassTTL<T>(0);
            // A class-level TTL wins; the message's own timeout is used only when the type has no
            // TTL attribute.
            if (queueTtl == 0 && data is Event.Remoting.ITimeoutMessage timeoutMessage)
            {
                queueTtl = timeoutMessage.TimeoutMilliseconds;
            }
            // Data must be non-null because its hash picks the slot. A hash of -7 with 5 slots
            // gives -7 % 5 = -2, and Abs turns that into slot 2, so the index stays within 0 to
            // cacheCount-1.
            var freeBusIndex = Math.Abs(data.GetHashCode() % _cacheCount);

            // 只有一个线程能执行
            if (_buses[freeBusIndex] == null)
            {
                lock (_locker)
                {
                    // Checked again inside the lock, so two threads that find the same slot empty
                    // create only one bus.
                    if (_buses[freeBusIndex] == null)
                    {
                        _buses[freeBusIndex] = BusPooledObjectPolicy.CreateBus(myRabbitMQConnectionString);
                    }
                }
            }

            // Blocks until the publish completes.
            _buses[freeBusIndex].PubSub.PublishAsync(data, cfg =>
            {
                cfg.WithTopic(topic);
                if (queueTtl > 0)
                {
                    cfg.WithExpires(TimeSpan.FromMilliseconds(queueTtl));
                }
            }).GetAwaiter().GetResult();
        }

        private int GetClassTTL<T>(int @default)
        {
            // Inherited attributes count, so a TTL on a base class also applies to derived types.
            var attr = typeof(T).GetCustomAttribute<Event.Remoting.TTLMessageAttribute>(true);
            if (attr != null)
            {
                return attr.TimeoutMilliseconds;
            }
            return @default;
        }

        public override IDisposable Subscribe<T>(string topic, string tag, Action<T> handler, string group)
        {
            var queueTtl = GetClassTTL<T>(0);
            var bus = BusPooledObjectPolicy.CreateBus(myRabbitMQConnectionString);
            // The group becomes part of the subscription id: topic orders with group g1 gives
            // orders@g1, so each group gets a distinct subscription.
            string realTopic = string.IsNullOrEmpty(group) ? topic : (topic + "@" + group);
            bus.PubSub.SubscribeAsync(realTopic, handler, cfg =>
            {
                if (queueTtl > 0)
                {
                    cfg.WithExpires(queueTtl);
                }
            }).GetAwaiter().GetResult();
            // Disposing the returned bus disposes its container, which ends the subscription.
            return (IDisposable)bus;
        }
    }
}
