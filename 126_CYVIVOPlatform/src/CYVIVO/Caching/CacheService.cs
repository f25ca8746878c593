/*
 * Holds the process-wide cache choice in static fields and exposes it through a CacheAccessor.
 * SetCache overwrites both fields whichever instance it is called on. The static Cache reads them
 * through a delegate on every call, so caches set after startup are picked up without a new
 * accessor. The accessor prefers the distributed cache and falls back to the in-process one. With
 * neither set, reads return default and writes do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO
{
    /// <summary>
    /// 缓存服务：模块启动时用 SetCache 给出进程内缓存与分布式缓存；
    /// 静态的 <see cref="Cache"/> 供业务代码读写（优先用分布式缓存）。
    /// </summary>
    public class CacheService
    {
        private static IMemoryCache _memoryCache;
        private static IDistributedCache _distributedCache;

        /// <summary>给出进程内缓存与分布式缓存（分布式为 null 时都用进程内缓存）</summary>
        public void SetCache(IMemoryCache memoryCache, IDistributedCache distributedCache)
        {
            // A null distributedCache leaves the Cache delegate falling back to the in-process
            // cache.
            _memoryCache = memoryCache;
            _distributedCache = distributedCache;
        }

        /// <summary>进程内缓存（未设置时为 null）</summary>
        public IMemoryCache MemoryCache => _memoryCache;

        /// <summary>分布式缓存（未设置时为 null）</summary>
        public IDistributedCache DistributedCache => _distributedCache;

        /// <summary>业务代码使用的缓存</summary>
        public static CacheAccessor Cache { get; } = new CacheAccessor(() => (ICache)_distributedCache ?? _memoryCache);
    }

    /// <summary>
    /// 缓存的读写：键值与“键列表”（记下一组相关的键，便于一起移除）。
    /// 没有设置缓存时 IsEnable 为 false，读不到值，写入被忽略。
    /// </summary>
    public class CacheAccessor
    {
        private readonly Func<ICache> _cache;

        /// <summary>
        /// The delegate is called on each operation instead of being captured once, so its result
        /// may change between calls.
        /// </summary>
        public CacheAccessor(Func<ICache> cache) { _cache = cache ?? throw new ArgumentNullException(nameof(cache)); }

        /// <summary>值与键列表的默认保留时间</summary>
        public TimeSpan DefaultExpiration { get; set; } = TimeSpan.FromHours(24);

        /// <summary>是否有可用的缓存</summary>
        public bool IsEnable => _cache() != null;

        /// <summary>取值；没有时为 default</summary>
        public T Get<T>(string key)
        {
            var cache = _cache();
            // A missing key gives default, so Get<int> on a missing key returns 0 and cannot be
            // told apart from a stored 0.
            return cache != null && cache.TryGet<T>(key, out var value) ? value : default;
        }

        /// <summary>存入值（默认保留时间后过期）</summary>
        public void Set<T>(string key, T value) => this.Set(key, value, this.DefaultExpiration);

        /// <summary>存入值，expiration 后过期</summary>
        public void Set<T>(string key, T value, TimeSpan expiration) => _cache()?.Add(key, value, DateTime.Now + expiration);

        /// <summary>移除一个键</summary>
        public void Remove(string key) => _cache()?.Remove(key);

        /// <summary>移除多个键</summary>
        public void RemoveAll(IEnumerable<string> keys)
        {
            var cache = _cache();
            if (cache == null || keys == null) return;
            // Null or empty keys and duplicates are dropped before removal.
            foreach (var key in keys.Where(k => !string.IsNullOrEmpty(k)).Distinct().ToList()) cache.Remove(key);
        }

        /// <summary>键列表中的各项（没有时为空列表）</summary>
        public List<string> GetList(string listKey) => this.Get<List<string>>(listKey) ?? new List<string>();

        /// <summary>把一项加入键列表（已有时不重复加入）</summary>
        public void AddToList(string listKey, string item)
        {
            var cache = _cache();
            if (cache == null || item == null) return;
            // Reading, extending and writing back the whole list is one step. The lock stops two
            // concurrent AddToList calls on this accessor from losing each other's item.
            lock (this)
            {
                var list = this.GetList(listKey);
                if (list.Contains(item)) return;
                list.Add(item);
                // Every addition rewrites the list and restarts its expiry from now, 24 hours by
                // default.
                cache.Add(listKey, list, DateTime.Now + this.DefaultExpiration);
            }
        }

        /// <summary>移除键列表本身</summary>
        public void RemoveList(string listKey) => this.Remove(listKey);
    }
}
