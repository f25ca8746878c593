/*
 * Gives named, process-wide mutual exclusion by keeping one single-slot semaphore per key in a
 * shared table. Each caller counts itself into the key's entry before waiting and out again after
 * releasing or giving up; the entry is dropped when the count reaches zero, so the table holds
 * only keys that are held or awaited.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace CYVIVO.Threading
{
    /// <summary>
    /// 按名称加锁：同名的锁在进程内同一时间只有一个持有者，释放返回的对象即解锁
    /// </summary>
    public static class SyncLocker
    {
        private static readonly Dictionary<string, Entry> _locks = new Dictionary<string, Entry>(StringComparer.Ordinal);

        private sealed class Entry
        {
            public readonly SemaphoreSlim Semaphore = new SemaphoreSlim(1, 1);
            /// <summary>
            /// Number of callers holding or waiting on this entry; changed only under the table
            /// lock.
            /// </summary>
            public int References;
        }

        /// <summary>
        /// 获取名称对应的锁，等到其它持有者释放为止
        /// </summary>
        public static IDisposable Lock(string key) => Lock(key, Timeout.InfiniteTimeSpan);

        /// <summary>
        /// 获取名称对应的锁，超过等待时间仍未得到时抛出 TimeoutException
        /// </summary>
        public static IDisposable Lock(string key, TimeSpan timeout)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            Entry entry;
            lock (_locks)
            {
                if (!_locks.TryGetValue(key, out entry))
                    _locks[key] = entry = new Entry();
                // Counted before waiting, so a concurrent release cannot remove the entry this
                // caller is about to wait on.
                entry.References++;
            }

            bool acquired = false;
            try
            {
                // The semaphore is not reentrant: a holder that asks again for the same key waits
                // on itself until the timeout.
                acquired = entry.Semaphore.Wait(timeout);
            }
            finally
            {
                // Runs even if Wait throws, so a failed attempt gives back its count without
                // releasing a slot it never got.
                if (!acquired) Release(key, entry, false);
            }
            if (!acquired) throw new TimeoutException($"等待锁 [{key}] 超时");
            return new Holder(key, entry);
        }

        /// <summary>
        /// 名称对应的锁是否正被持有
        /// </summary>
        public static bool IsLocked(string key)
        {
            lock (_locks)
            {
                // A count of 0 means a holder has the slot; an unknown key counts as not locked.
                return _locks.TryGetValue(key, out var entry) && entry.Semaphore.CurrentCount == 0;
            }
        }

        private static void Release(string key, Entry entry, bool held)
        {
            if (held) entry.Semaphore.Release();
            lock (_locks)
            {
                // The last caller out removes the key, and the next Lock on it creates a fresh
                // entry.
                if (--entry.References == 0) _locks.Remove(key);
            }
        }

        private sealed class Holder : IDisposable
        {
            private readonly string _key;
            private Entry _entry;

            public Holder(string key, Entry entry)
            {
                _key = key;
                _entry = entry;
            }

            public void Dispose()
            {
                // Exchange makes Dispose release at most once, even on repeated or concurrent
                // calls.
                var entry = Interlocked.Exchange(ref _entry, null);
                if (entry != null) Release(_key, entry, true);
            }
        }
    }
}
