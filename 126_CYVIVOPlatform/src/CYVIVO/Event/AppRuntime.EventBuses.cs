/*
 * Chooses the message-queue and cross-process event buses that AppRuntime exposes. A bus
 * registered in the service container wins on every read. Otherwise a fallback that runs inside
 * this process is created once and kept in a static field.
 */
using CYVIVO.Event.MQueue;
using CYVIVO.Event.Remoting;

namespace CYVIVO
{
    public static partial class AppRuntime
    {
        private static IMQueueEventBus _mqueueEventBus;
        /// <summary>
        /// Fallback cross-process bus. It wraps AppRuntime.EventBus, so events published through it
        /// reach that bus's local subscribers.
        /// </summary>
        private static IRemotingEventBus _localRemotingEventBus;

        /// <summary>
        /// 消息队列事件总线：服务容器中注册了 IMQueueEventBus 时用它，否则用进程内的队列
        /// </summary>
        public static IMQueueEventBus MQueueEventBus
        {
            get
            {
                if (Service.IsRegistered<IMQueueEventBus>()) return Service.Resolve<IMQueueEventBus>();
                // Created on first read and reused after that. A value assigned through the setter
                // is returned here, but it never overrides a container registration.
                return _mqueueEventBus ??= new LocalMQueueEventBus();
            }
            set => _mqueueEventBus = value;
        }

        /// <summary>
        /// 跨进程事件总线：服务容器中注册了 IRemotingEventBus（消息队列模块）时用它，否则在本进程内分发
        /// </summary>
        public static IRemotingEventBus RemotingEventBus
            => Service.IsRegistered<IRemotingEventBus>() ? Service.Resolve<IRemotingEventBus>() : (_localRemotingEventBus ??= new LocalRemotingEventBus(EventBus));
    }
}
