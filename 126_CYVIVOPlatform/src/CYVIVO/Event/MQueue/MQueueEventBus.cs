/*
 * Defines a message-queue event bus in which each message is handled by one subscriber, plus an
 * implementation that runs inside this process. Publishing adds an envelope to a blocking queue
 * kept per message type. Each subscription starts a long-running task that takes envelopes off
 * that queue, counts the delivery and calls the handler. An envelope that is not acknowledged is
 * added back until the delivery limit is reached. Subscribers of one type share the same queue, so
 * they compete for messages. Subscribing returns at once, and a consumer loop ends only when its
 * cancellation token fires.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CYVIVO.Event.MQueue
{
    /// <summary>
    /// 订阅消息队列的选项
    /// </summary>
    public class SubscribeOptions
    {
        /// <summary>
        /// 收到即确认；为 false 时由处理函数设置 <see cref="SubscribeEventArgs{T}.Ack"/>，未确认的消息重新投递
        /// </summary>
        public bool AutoAck { get; set; } = true;

        /// <summary>
        /// 未确认的消息最多投递的次数
        /// </summary>
        public int MaxDeliveries { get; set; } = 3;
    }

    /// <summary>
    /// 收到的一条消息
    /// </summary>
    public class SubscribeEventArgs<T>
    {
        public SubscribeEventArgs(T body, int deliveryCount)
        {
            this.Body = body;
            this.DeliveryCount = deliveryCount;
        }

        /// <summary>
        /// 消息内容
        /// </summary>
        public T Body { get; }

        /// <summary>
        /// 第几次投递（从 1 开始）
        /// </summary>
        public int DeliveryCount { get; }

        /// <summary>
        /// 处理函数确认消息已处理
        /// </summary>
        public bool Ack { get; set; }
    }

    /// <summary>
    /// 消息队列事件总线（AppRuntime.MQueueEventBus）：每个消息只交给一个订阅者处理
    /// </summary>
    public interface IMQueueEventBus
    {
        Task PublishAsync<T>(T message) where T : class;

        Task SubscribeAsync<T>(Action<SubscribeEventArgs<T>> handler, CancellationTokenSource cancellation, SubscribeOptions options = null) where T : class;

        Task SubscribeAsync<T>(Action<SubscribeEventArgs<T>> handler, CancellationToken cancellation, SubscribeOptions options = null) where T : class;
    }

    /// <summary>
    /// 进程内的消息队列：按消息类型排队，没有订阅者时消息留在队列里；订阅者轮流取消息，
    /// 未确认的消息重新排队，最多投递 <see cref="SubscribeOptions.MaxDeliveries"/> 次。
    /// </summary>
    public class LocalMQueueEventBus : IMQueueEventBus
    {
        /// <summary>
        /// Holds one TypedQueue&lt;T&gt; per message type. Entries are stored as object because the
        /// generic argument differs per entry, and Queue&lt;T&gt; casts them back.
        /// </summary>
        private readonly ConcurrentDictionary<Type, object> _queues = new ConcurrentDictionary<Type, object>();

        private sealed class Envelope<T>
        {
            public T Body;
            /// <summary>
            /// How many times this message has been handed to a handler. The count travels with the
            /// envelope when it is re-queued.
            /// </summary>
            public int Deliveries;
        }

        private sealed class TypedQueue<T>
        {
            public readonly BlockingCollection<Envelope<T>> Items = new BlockingCollection<Envelope<T>>(new ConcurrentQueue<Envelope<T>>());
        }

        /// <summary>
        /// GetOrAdd makes publishers and subscribers of the same T share one queue, so messages
        /// published before any subscription wait there.
        /// </summary>
        private TypedQueue<T> Queue<T>() => (TypedQueue<T>)_queues.GetOrAdd(typeof(T), _ => new TypedQueue<T>());

        /// <summary>
        /// 排队中的消息数
        /// </summary>
        public int Count<T>() => this.Queue<T>().Items.Count;

        public Task PublishAsync<T>(T message) where T : class
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            // The collection was created without a bound, so Add does not wait for room.
            this.Queue<T>().Items.Add(new Envelope<T> { Body = message });
            return Task.CompletedTask;
        }

        /// <summary>
        /// A null source becomes CancellationToken.None, and the consumer loop then has no way to
        /// be cancelled.
        /// </summary>
        public Task SubscribeAsync<T>(Action<SubscribeEventArgs<T>> handler, CancellationTokenSource cancellation, SubscribeOptions options = null) where T : class
            => this.SubscribeAsync(handler, cancellation?.Token ?? CancellationToken.None, options);

        public Task SubscribeAsync<T>(Action<SubscribeEventArgs<T>> handler, CancellationToken cancellation, SubscribeOptions options = null) where T : class
        {
            if (handler == null) throw new ArgumentNullException(nameof(handler));
            options = options ?? new SubscribeOptions();
            var queue = this.Queue<T>();
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // GetConsumingEnumerable blocks until an item arrives. When the token is
                    // cancelled it throws OperationCanceledException, and the outer catch absorbs
                    // that to end the task.
                    foreach (var envelope in queue.Items.GetConsumingEnumerable(cancellation))
                    {
                        envelope.Deliveries++;
                        var args = new SubscribeEventArgs<T>(envelope.Body, envelope.Deliveries);
                        try
                        {
                            handler(args);
                            // With AutoAck, a handler that returns normally acknowledges the
                            // message. If the handler throws, this line is skipped and the message
                            // stays unacknowledged unless the handler set Ack itself.
                            if (options.AutoAck) args.Ack = true;
                        }
                        catch (Exception exc)
                        {
                            AppRuntime.Logger.Error($"处理消息 {typeof(T).Name} 失败", exc);
                        }
                        // Re-queue rule, for example with MaxDeliveries 3: after deliveries 1 and
                        // 2 the envelope goes back to the tail of the queue, and after delivery 3
                        // it is dropped. A limit of 0 or less acts as 1.
                        if (!args.Ack && envelope.Deliveries < Math.Max(1, options.MaxDeliveries))
                            queue.Items.Add(envelope);
                    }
                }
                catch (OperationCanceledException)
                {
                }
            }, cancellation, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            // Returns once the consumer task has been started, not when consumption ends.
            return Task.CompletedTask;
        }
    }
}
