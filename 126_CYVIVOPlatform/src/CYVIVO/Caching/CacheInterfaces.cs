/*
 * Contracts for caching. ICache is a key-value store whose entries carry an absolute expiry.
 * IMemoryCache adds overloads with relative expiry, and IDistributedCache only marks the shared
 * kind. IRedis adds Redis-style hashes, lists and expiring locks, with LocalRedis as the
 * in-process implementation.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO
{
    /// <summary>
    /// 缓存：按键存取值，值带过期时间
    /// </summary>
    public interface ICache
    {
        /// <summary>是否为分布式缓存（多台服务器共用）</summary>
        bool IsEnableDistributedCache { get; }

        /// <summary>取值；没有时用 orAdd 生成并存入</summary>
        T GetOrAdd<T>(string key, Func<T> orAdd, DateTime absoluteExpiration);

        /// <summary>存入值，到 absoluteExpiration 过期</summary>
        void Add<T>(string key, T value, DateTime absoluteExpiration);

        /// <summary>移除</summary>
        void Remove(string key);

        /// <summary>取值；没有时返回 false</summary>
        bool TryGet<T>(string key, out T value);

        /// <summary>重设过期时间（从现在起）</summary>
        bool Expire(string key, TimeSpan expire);

        /// <summary>键是否存在</summary>
        bool Exists(string key);
    }

    /// <summary>
    /// 本进程内的缓存
    /// </summary>
    public interface IMemoryCache : ICache
    {
        /// <summary>取值；没有时用 orAdd 生成并存入，expiration 后过期</summary>
        T GetOrAdd<T>(string key, Func<T> orAdd, TimeSpan expiration);

        /// <summary>存入值，expiration 后过期</summary>
        void Add<T>(string key, T value, TimeSpan expiration);
    }

    /// <summary>
    /// 分布式缓存（如 Redis）；没有配置时由进程内缓存充当
    /// </summary>
    public interface IDistributedCache : ICache
    {
    }

    /// <summary>
    /// Redis 的哈希、列表与锁操作（AppRuntime.Redis）
    /// </summary>
    public interface IRedis
    {
        /// <summary>是否连接了真正的分布式 Redis（进程内实现为 false）</summary>
        bool IsEnableDistributedCache { get; }

        /// <summary>
        /// Key-level operations that apply to any value, whether it is a hash, a list or a lock.
        /// </summary>
        bool Exists(string key);
        bool Expire(string key, TimeSpan expire);
        void Remove(string key);

        /// <summary>
        /// Hash operations address one field inside the value stored under key. In LocalRedis, HGet
        /// gives default for a missing key or field, and HSet returns true only when the field is
        /// new.
        /// </summary>
        T HGet<T>(string key, string field);
        bool HSet<T>(string key, string field, T value);
        long HDel(string key, params string[] fields);
        Dictionary<string, T> HGetAll<T>(string key);

        /// <summary>加锁：成功时返回 true 与锁标识，expireSeconds 秒后自动释放</summary>
        bool Lock(string key, out string lockId, int expireSeconds = 30);

        /// <summary>用加锁时得到的标识释放锁</summary>
        bool UnLock(string key, string lockId);

        /// <summary>
        /// List operations on the value under key. Push returns the new length, Pop removes and
        /// returns an end item, and negative indexes count from the end.
        /// </summary>
        long RPush<T>(string key, params T[] value);
        long LPush<T>(string key, params T[] value);
        T RPop<T>(string key);
        T LPop<T>(string key);
        T LIndex<T>(string key, long index);
        T[] LRange<T>(string key, long start, long stop);
    }
}
