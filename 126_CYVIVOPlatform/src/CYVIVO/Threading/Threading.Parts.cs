/*
 * Runs an action or function while holding the SyncLocker lock for its key, waiting with no time
 * limit and releasing even when the delegate throws.
 */
using System;

namespace CYVIVO.Threading
{
    /// <summary>
    /// 并发检查：同一键的操作在进程内串行执行
    /// </summary>
    public class ConcurrenceChecker
    {
        public void ExecuteWithLock(string key, Action action)
        {
            using (SyncLocker.Lock(key))
            {
                action();
            }
        }

        public T ExecuteWithLock<T>(string key, Func<T> func)
        {
            using (SyncLocker.Lock(key))
            {
                return func();
            }
        }
    }
}
