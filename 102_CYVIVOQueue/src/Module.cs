/*
 * When a queue connection string is configured, switches queue events and the remoting and
 * message-queue event buses over to RabbitMQ.
 */
using EasyNetQ;
using CYVIVO.Common.Queues;
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.Queue
{
    class Module : DomainModule
    {
        protected override int SetupLevel
        {
            get
            {
                //需要确保在所有组件构建之后执行
                return -1;
            }
        }

        public override void Initialize(IApp app)
        {
            // 未配置消息队列（CyvivoQueueConnectionString）时不启用：两个事件总线留在进程内，事件队列不收发
            if (AppRuntime.Config.Get<string>("CyvivoQueueConnectionString", null).IsNullOrWhiteSpace()) return;
            // The adapter keeps 5 cached buses for publishing.
            EventQueue.SetAdapter(new RabbitMqQueueAdapter(5));
            // A new remoting event bus is made for each resolve, while one RabbitMqEventBus
            // instance serves every request.
            AppRuntime.Service.Register<Event.Remoting.IRemotingEventBus, RemotingEventBus>(ServiceLifeStyle.Transient);
            AppRuntime.Service.Register<Event.MQueue.IMQueueEventBus>(new RabbitMqEventBus());
        }
    }
}
