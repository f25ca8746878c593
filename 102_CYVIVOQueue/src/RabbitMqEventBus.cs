/*
 * Publish declares the type's queue and sends the JSON bytes with a delivery count of 1. Each
 * subscriber's consumer deserializes the message, runs the handler, and republishes the same bytes
 * with the count raised while Ack is still false. One bus, created on first use, serves every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EasyNetQ;
using EasyNetQ.Topology;
using Newtonsoft.Json;
using CYVIVO.Event.MQueue;

namespace CYVIVO.Queue
{
    /// <summary>
    /// 消息队列事件总线（AppRuntime.MQueueEventBus）的 RabbitMQ 实现：每个消息类型一个持久队列，以类型全名命名，
    /// 消息以 JSON 经默认交换器发到队列，跨进程送达（如应用服务器发布、调度服务器订阅）。
    /// 订阅者轮流取消息；处理函数未确认的消息重新发布（头中记第几次投递），最多投递 <see cref="SubscribeOptions.MaxDeliveries"/> 次。
    /// </summary>
    public class RabbitMqEventBus : IMQueueEventBus
    {
        /// <summary>
        /// Header that carries the delivery count from one republish to the next.
        /// </summary>
        private const string DeliveriesHeader = "x-cyvivo-deliveries";

        private readonly Lazy<IBus> _bus = new Lazy<IBus>(() => BusPooledObjectPolicy.New().Create());

        private Task<EasyNetQ.Topology.Queue> DeclareAsync<T>() => _bus.Value.Advanced.QueueDeclareAsync(typeof(T).FullName);

        private Task PublishAsync(string queue, byte[] body, int deliveries)
        {
            // DeliveryMode 2 marks the message persistent, so it can survive a broker restart when
            // the queue is durable.
            var properties = new MessageProperties { DeliveryMode = 2, Headers = new Dictionary<string, object> { [DeliveriesHeader] = deliveries } };
            return _bus.Value.Advanced.PublishAsync(Exchange.Default, queue, false, properties, body);
        }

        public async Task PublishAsync<T>(T message) where T : class
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            var queue = await DeclareAsync<T>();
            await PublishAsync(queue.Name, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message)), 1);
        }

        public Task SubscribeAsync<T>(Action<SubscribeEventArgs<T>> handler, CancellationTokenSource cancellation, SubscribeOptions options = null) where T : class
            => this.SubscribeAsync(handler, cancellation?.Token ?? CancellationToken.None, options);

        public async Task SubscribeAsync<T>(Action<SubscribeEventArgs<T>> handler, CancellationToken cancellation, SubscribeOptions options = null) where T : class
        {
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            options = options ?? new SubscribeOptions();
            var queue = await DeclareAsync<T>();
            var consumer = await _bus.Value.Advanced.ConsumeAsync(queue, async (body, properties, info) =>
            {
                var bytes = body.ToArray();
                // A message without this header, such as one sent by another publisher, counts as
                // the first delivery.
                var deliveries = properties.Headers != null && properties.Headers.TryGetValue(DeliveriesHeader, out var count) ? Convert.ToInt32(count) : 1;
                var args = new SubscribeEventArgs<T>(JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes)), deliveries);
                try
                {
                    handler(args);
                    // With AutoAck, a handler that returns normally acknowledges the message,
                    // while a thrown exception leaves Ack unset so the message is retried.
                    if (options.AutoAck) args.Ack = true;
                }
                catch (Exception exc)
                {
                    AppRuntime.Logger.Error($"处理消息 {typeof(T).Name} 失败", exc);
                }
                // Math.Max treats a MaxDeliveries of zero or less as one, which means no retry.
                // With 3, a message that fails every time is sent at counts 1, 2 and 3 and then
                // dropped.
                if (!args.Ack && deliveries < Math.Max(1, options.MaxDeliveries))
                    await PublishAsync(queue.Name, bytes, deliveries + 1);
            });
            // Cancelling the token disposes the consumer and stops consumption, but the queue and
            // its waiting messages stay.
            cancellation.Register(() => consumer.DisposeAsync());
        }
    }
}
