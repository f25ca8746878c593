using System;
using System.Collections;
using System.Threading.Tasks;

namespace CYVIVO.Threading
{
    /// <summary>
    /// 异步与线程上下文帮助方法
    /// </summary>
    public static class AsyncHelper
    {
        /// <summary>
        /// 在限定的毫秒数内执行，超时抛出 TimeoutException
        /// </summary>
        public static void CallWithTimeout(Action action, int timeoutMilliseconds)
        {
            var task = Task.Run(action);
            if (!task.Wait(timeoutMilliseconds))
                throw new TimeoutException($"调用超过 {timeoutMilliseconds} 毫秒未完成");
        }

        /// <summary>
        /// 把源上下文的键值复制到目标上下文
        /// </summary>
        public static void SyncContext(IDictionary source, IDictionary target)
        {
            if (source == null || target == null) return;
            foreach (DictionaryEntry entry in source)
                target[entry.Key] = entry.Value;
        }
    }
}
