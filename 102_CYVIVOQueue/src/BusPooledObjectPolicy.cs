using System.Collections.Generic;
using EasyNetQ;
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

            var result = RabbitHutch.CreateBus(connStr);
            
            return result;
        }

        /// <summary>
        /// Always accepts the bus back, so returned buses are kept for reuse rather than discarded.
        /// </summary>
        public bool Return(IBus obj)
        {
            return true;
        }

        public static BusPooledObjectPolicy New()
        {
            return new BusPooledObjectPolicy();
        }
    }
}
