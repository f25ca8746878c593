/*
 * Keeps Redis-style hashes, lists and locks in two dictionaries inside the process: _values holds
 * each key's object and _expiries its optional UTC deadline. Every member that touches them takes
 * _sync, and all lookups go through Find, which deletes an expired key when it is looked up, so
 * expiry is enforced lazily. GetOrCreate creates containers on the first write, and To converts
 * stored objects to the requested type on read. Locks are ordinary keys prefixed with "lock:"
 * whose value is a random id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CYVIVO
{
    /// <summary>
    /// 进程内的 Redis 操作：没有配置分布式 Redis 时 AppRuntime.Redis 用它，
    /// 哈希、列表与锁只在本进程内有效（IsEnableDistributedCache 为 false）。
    /// </summary>
    public class LocalRedis : IRedis
    {
        private readonly object _sync = new object();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly Dictionary<string, DateTime> _expiries = new Dictionary<string, DateTime>();

        public bool IsEnableDistributedCache => false;

        public bool Exists(string key) { lock (_sync) return this.Find(key) != null; }

        public bool Expire(string key, TimeSpan expire)
        {
            lock (_sync)
            {
                if (this.Find(key) == null) return false;
                // Replaces any previous deadline. A missing or already expired key returns false
                // and gets no deadline.
                _expiries[key] = DateTime.UtcNow + expire;
                return true;
            }
        }

        /// <summary>
        /// Re-entered from Pop while _sync is held, which Monitor allows on the same thread.
        /// </summary>
        public void Remove(string key) { lock (_sync) { _values.Remove(key); _expiries.Remove(key); } }

        public T HGet<T>(string key, string field)
        {
            // A key holding a list, or a missing field, gives default(T).
            lock (_sync) return this.Find(key) is Dictionary<string, object> hash && hash.TryGetValue(field, out var v) ? To<T>(v) : default;
        }

        public bool HSet<T>(string key, string field, T value)
        {
            lock (_sync)
            {
                // If the key currently holds a list, the type test in GetOrCreate fails and a new
                // hash replaces the list.
                var hash = this.GetOrCreate(key, () => new Dictionary<string, object>());
                var added = !hash.ContainsKey(field);
                hash[field] = value;
                return added;
            }
        }

        public long HDel(string key, params string[] fields)
        {
            lock (_sync)
            {
                if (!(this.Find(key) is Dictionary<string, object> hash) || fields == null) return 0;
                // Counts only the fields actually removed: fields a, b, a against a hash
                // containing only a returns 1. An emptied hash stays stored.
                return fields.Count(hash.Remove);
            }
        }

        public Dictionary<string, T> HGetAll<T>(string key)
        {
            lock (_sync)
                return this.Find(key) is Dictionary<string, object> hash
                    ? hash.ToDictionary(p => p.Key, p => To<T>(p.Value))
                    : new Dictionary<string, T>();
        }

        public bool Lock(string key, out string lockId, int expireSeconds = 30)
        {
            var lockKey = "lock:" + key;
            lock (_sync)
            {
                // An unexpired lock blocks the call, and lockId comes back null.
                if (this.Find(lockKey) != null) { lockId = null; return false; }
                lockId = Guid.NewGuid().ToString("N");
                _values[lockKey] = lockId;
                // An expireSeconds of zero or less is treated as 30.
                _expiries[lockKey] = DateTime.UtcNow.AddSeconds(expireSeconds <= 0 ? 30 : expireSeconds);
                return true;
            }
        }

        public bool UnLock(string key, string lockId)
        {
            var lockKey = "lock:" + key;
            lock (_sync)
            {
                // A wrong id, or a lock that has already expired, returns false and removes
                // nothing.
                if (!(this.Find(lockKey) is string held) || held != lockId) return false;
                _values.Remove(lockKey);
                _expiries.Remove(lockKey);
                return true;
            }
        }

        public long RPush<T>(string key, params T[] value)
        {
            lock (_sync)
            {
                var list = this.GetOrCreate(key, () => new List<object>());
                // Items are appended in argument order, and the return is the list length after
                // appending.
                if (value != null) foreach (var v in value) list.Add(v);
                return list.Count;
            }
        }

        public long LPush<T>(string key, params T[] value)
        {
            lock (_sync)
            {
                var list = this.GetOrCreate(key, () => new List<object>());
                // Each item goes to the front in turn, so LPush(k, a, b, c) leaves the list as c,
                // b, a.
                if (value != null) foreach (var v in value) list.Insert(0, v);
                return list.Count;
            }
        }

        public T RPop<T>(string key) => this.Pop<T>(key, fromLeft: false);

        public T LPop<T>(string key) => this.Pop<T>(key, fromLeft: true);

        public T LIndex<T>(string key, long index)
        {
            lock (_sync)
            {
                if (!(this.Find(key) is List<object> list)) return default;
                // Negative indexes count from the end: -1 on a 3-item list reads index 2. Anything
                // still out of range gives default.
                if (index < 0) index += list.Count;
                return index >= 0 && index < list.Count ? To<T>(list[(int)index]) : default;
            }
        }

        public T[] LRange<T>(string key, long start, long stop)
        {
            lock (_sync)
            {
                if (!(this.Find(key) is List<object> list) || list.Count == 0) return new T[0];
                // Trace for 5 items: start -2 and stop -1 become 3 and 4, and the result holds
                // items 3 and 4. Stop is clamped to 4, and start above stop gives an empty array.
                if (start < 0) start += list.Count;
                if (stop < 0) stop += list.Count;
                start = Math.Max(0, start);
                stop = Math.Min(list.Count - 1, stop);
                if (start > stop) return new T[0];
                return list.Skip((int)start).Take((int)(stop - start + 1)).Select(To<T>).ToArray();
            }
        }

        private T Pop<T>(string key, bool fromLeft)
        {
            lock (_sync)
            {
                if (!(this.Find(key) is List<object> list) || list.Count == 0) return default;
                var index = fromLeft ? 0 : list.Count - 1;
                var value = list[index];
                list.RemoveAt(index);
                // The key is dropped once the list is empty, so Exists then returns false, as it
                // does for an emptied list in Redis.
                if (list.Count == 0) this.Remove(key);
                return To<T>(value);
            }
        }

        /// <summary>
        /// Must be called with _sync held. An expired entry is removed from both dictionaries here
        /// and reported as absent.
        /// </summary>
        private object Find(string key)
        {
            if (key == null) return null;
            // A deadline equal to the current time already counts as expired.
            if (_expiries.TryGetValue(key, out var expiry) && expiry <= DateTime.UtcNow)
            {
                _values.Remove(key);
                _expiries.Remove(key);
                return null;
            }
            return _values.TryGetValue(key, out var value) ? value : null;
        }

        private TValue GetOrCreate<TValue>(string key, Func<TValue> create) where TValue : class
        {
            if (this.Find(key) is TValue existing) return existing;
            var created = create();
            _values[key] = created;
            // A newly created container has no deadline, even if an expired key of the same name
            // was just removed.
            _expiries.Remove(key);
            return created;
        }

        private static T To<T>(object value)
        {
            if (value == null) return default;
            // A value stored as T is returned as the same object, so changes to it are seen by
            // later reads.
            if (value is T t) return t;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Simple values convert directly, e.g. a stored 5 read as string gives "5", and read
            // as long? gives 5L.
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            // Other types go through a Json.NET round trip, e.g. a stored object read as a
            // different class with matching property names.
            return (T)(object)Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(value), typeof(T));
        }
    }
}
