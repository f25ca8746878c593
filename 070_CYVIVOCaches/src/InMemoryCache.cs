/*
 * Keeps values in a process-local Microsoft MemoryCache and serves as the local cache and as the
 * fallback distributed cache. GetOrAdd checks, locks, checks again and then calls Add, and each
 * GetOrAdd overload pairs with the matching Add: a DateTime gives an absolute deadline, a TimeSpan
 * a sliding one. Expire rewrites an existing entry, and Exists is a plain lookup.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Caching.Memory;

namespace CYVIVO.Caches {
    public class InMemoryCache : IMemoryCache, IDistributedCache {

        private Microsoft.Extensions.Caching.Memory.IMemoryCache _memoryCache;

        public bool IsEnableDistributedCache => false;

        public InMemoryCache() {
            var option = new MemoryCacheOptions();
            _memoryCache = new MemoryCache(option);
        }

        /// <summary>
        /// Static, so one lock is shared by every instance and every key, and factories for
        /// unrelated keys run one at a time.
        /// </summary>
        private static object Lock = new object();

        public T GetOrAdd<T>(string key, Func<T> orAdd, DateTime absoluteExpiration) {
            Check.NotNullOrEmpty(key, nameof(key));
            if (_memoryCache.TryGetValue(key, out T entry)) return entry;
            lock (Lock) {
                // Checked again under the lock, so a caller that waited while another stored the
                // key returns that value instead of running orAdd a second time.
                if (_memoryCache.TryGetValue(key, out entry)) return entry;
                entry = orAdd();
                Add(key, entry, absoluteExpiration);
            }
            return entry;
        }

        public T GetOrAdd<T>(string key, Func<T> orAdd, TimeSpan expiration) {
            Check.NotNullOrEmpty(key, nameof(key));
            if (_memoryCache.TryGetValue(key, out T entry)) return entry;
            lock(Lock) {
                if(_memoryCache.TryGetValue(key,out entry)) return entry;
                entry = orAdd();
                Add(key, entry, expiration);
            }
            return entry;
        }

        public void Add<T>(string key, T value, DateTime absoluteExpiration) {
            Check.NotNullOrEmpty(key, nameof(key));
            // The entry is committed to the cache when the using block disposes it, so the expiry
            // and the value must be set inside the block.
            using (var entry = _memoryCache.CreateEntry(key)) {
                entry.SetAbsoluteExpiration(absoluteExpiration);
                entry.Value = value;
            }
        }

        public void Add<T>(string key, T value, TimeSpan expiration) {
            Check.NotNullOrEmpty(key, nameof(key));
            using(var entry = _memoryCache.CreateEntry(key)) {
                // Sliding expiry: each read restarts the span, so an entry read every minute with
                // a five-minute span never expires.
                entry.SetSlidingExpiration(expiration);
                entry.Value = value;
            }
        }

        public void Remove(string key) {
            Check.NotNullOrEmpty(key, nameof(key));
            _memoryCache.Remove(key);
        }

        public bool TryGet<T>(string key, out T value) {
            Check.NotNullOrEmpty(key, nameof(key));
            return _memoryCache.TryGetValue(key, out value);
        }

        /// <summary>
        /// Expiry is changed by writing the entry again with a sliding span. A missing key is
        /// left absent and the result is then false.
        /// </summary>
        public bool Expire(string key, TimeSpan expire) {
            if (!_memoryCache.TryGetValue(key, out object current)) return false;
            using (var entry = _memoryCache.CreateEntry(key)) {
                entry.SetSlidingExpiration(expire);
                entry.Value = current;
            }
            return true;
        }

        /// <summary>
        /// 指定的Key是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Exists(string key) {
            return _memoryCache.TryGetValue(key, out _);
        }
    }

}
