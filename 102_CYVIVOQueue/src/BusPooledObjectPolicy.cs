/*
 * Creates EasyNetQ buses, both for an object pool and for direct callers. Each bus gets its own
 * service container built from a connection string. The bus is wrapped so that disposing it also
 * disposes that container. The pool always keeps any bus handed back to it.
 */
using System;
using System.Collections.Generic;
using EasyNetQ;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.ObjectPool;

namespace CYVIVO.Queue
{
    /// <summary>
    /// Pool policy that builds an IBus from the "CyvivoQueueConnectionString" setting, falling
    /// back to host=localhost.
    /// </summary>
    public class BusPooledObjectPolicy : IPooledObjectPolicy<IBus>
    {
        public IBus Create()
        {
            //使用config的机制读取，否则无法判断是否为配置参数异常，抛异常提示
            var connStr = AppRuntime.Config.Get<string>("CyvivoQueueConnectionString", "host=localhost");

            // Each call builds a separate bus with its own container, so the pool's buses share no
            // services registered here.
            var result = CreateBus(connStr);
            
            return result;
        }

        public bool Return(IBus obj)
        {
            // Returning true lets the pool keep the bus for reuse; the bus is not checked before
            // it is kept.
            return true;
        }

        /// <summary>
        /// EasyNetQ 8 在服务集合中构建总线（连接字符串如 host=127.0.0.1;username=guest;password=guest）；
        /// 总线的连接属于该服务容器：释放（IDisposable）返回的总线即释放容器，关闭它的连接与订阅
        /// </summary>
        public static IBus CreateBus(string connectionString)
        {
            // A fresh ServiceCollection per call keeps each bus's connection apart from every
            // other bus made here.
            return new DisposableBus(RabbitHutch.AddEasyNetQ(new ServiceCollection(), connectionString).Services.BuildServiceProvider());
        }

        private sealed class DisposableBus : IBus, IDisposable
        {
            private readonly ServiceProvider _services;
            private readonly IBus _bus;

            public DisposableBus(ServiceProvider services)
            {
                _services = services;
                // Resolved once, so each forwarded IBus member below uses the same bus from this
                // container.
                _bus = services.GetRequiredService<IBus>();
            }

            public IPubSub PubSub => _bus.PubSub;
            public IRpc Rpc => _bus.Rpc;
            public ISendReceive SendReceive => _bus.SendReceive;
            public IScheduler Scheduler => _bus.Scheduler;
            public IAdvancedBus Advanced => _bus.Advanced;

            /// <summary>
            /// Blocks until the container's asynchronous disposal finishes, because
            /// IDisposable.Dispose is synchronous.
            /// </summary>
            public void Dispose() => _services.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        public static BusPooledObjectPolicy New()
        {
            return new BusPooledObjectPolicy();
        }
    }
}
