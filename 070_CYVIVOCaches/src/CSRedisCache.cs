/*
 * Wraps a CSRedis client as the distributed cache and as the IRedis store for hashes, lists and
 * locks. The constructor builds one client from CSRedisCacheOptions, connecting either directly or
 * through sentinels. Every member reaches Redis through DB. The cache methods first check the key
 * with Check, while the hash, list, expiry and exists members pass straight to the client.
 * GetOrAdd combines TryGet and Add, and UnLock needs the id that Lock hands out.
 */
using System;
using System.Collections.Generic;
using CSRedis;

namespace CYVIVO.Caches {
    /// <summary>
    /// CSRedisCore
    /// </summary>
    public class CSRedisCache : IDistributedCache, IRedis {
        private CSRedisClient _redis;
        /// <summary>
        /// Every member goes through this getter, so a missing client raises PlatformException
        /// rather than a null reference.
        /// </summary>
        public CSRedisClient DB => _redis ?? throw new PlatformException("Redis未连接");

        public bool IsEnableDistributedCache => true;

        public CSRedisCache(CSRedisCacheOptions redisConfig) {
            // Without sentinels the Host goes first in the connection string. With sentinels the
            // MasterName takes its place and the sentinel addresses go as a separate argument.
            // Password, database, pool size, SSL and write buffer are set the same way in both.
            if (redisConfig.SentinelInfo == null) {
                _redis = new CSRedisClient($"{redisConfig.Host},password={redisConfig.Password}," +
                                           $"defaultDatabase={redisConfig.DbName},poolsize={redisConfig.Poolsize}," +
                                           $"ssl={redisConfig.SSL},writeBuffer={redisConfig.WriteBuffer}");


            } else {
                _redis = new CSRedisClient($"{redisConfig.SentinelInfo.MasterName},password={redisConfig.Password}," +
                                           $"defaultDatabase={redisConfig.DbName},poolsize={redisConfig.Poolsize}," +
                                           $"ssl={redisConfig.SSL},writeBuffer={redisConfig.WriteBuffer}", redisConfig.SentinelInfo.Sentinel);
            }
            // Hands the same client to CSRedis's static RedisHelper, so code that calls that
            // helper shares this connection.
            RedisHelper.Initialization(_redis);
        }

        public void Add<T>(string key, T value, DateTime absoluteExpiration) {
            Check.NotNullOrEmpty(key, nameof(key));
            // The expiry is a span counted from now: for example, a deadline ten minutes ahead
            // stores the value with a ten-minute time to live.
            DB.Set(key, value, absoluteExpiration - DateTime.Now);
        }

        public T GetOrAdd<T>(string key, Func<T> orAdd, DateTime absoluteExpiration) {
            Check.NotNullOrEmpty(key, nameof(key));
            // On a miss, orAdd runs and its result is stored with the same deadline before being
            // returned.
            if (TryGet<T>(key, out var entry)) return entry;
            entry = orAdd();
            Add(key, entry, absoluteExpiration);
            return entry;
        }

        public void Remove(string key) {
            Check.NotNullOrEmpty(key, nameof(key));
            DB.Del(key);
        }

        public bool TryGet<T>(string key, out T value) {
            Check.NotNullOrEmpty(key, nameof(key));
            // Exists and Get go in one pipeline, so result[0] holds the existence flag and
            // result[1] the value, and both are read in that order below.
            var result = DB.StartPipe(p=> {
                p.Exists(key)
                .Get<T>(key);
            });
            value = (T)result[1];
            return (bool)result[0];
        }

        public bool Expire(string key, TimeSpan expire) {
            return DB.Expire(key, expire);
        }

        public bool Exists(string key) {
            return DB.Exists(key);
        }

        public T HGet<T>(string key, string field) {
            return DB.HGet<T>(key, field);
        }

        public bool HSet<T>(string key, string field, T value) {
            return DB.HSet(key, field, value);
        }

        public long HDel(string key, params string[] fields) {
            return DB.HDel(key, fields);
        }

        public Dictionary<string, T> HGetAll<T>(string key) {
            return DB.HGetAll<T>(key);
        }

        public bool Lock(string key, out string lockId, int expireSeconds = 30) {
            lockId = Snowflakes.SnowflakeHelper.NextIdString();
            // NX sets the key only if it is absent, so true means this caller now holds the lock
            // for expireSeconds. The generated id is the token UnLock needs.
            return DB.Set(key, lockId, expireSeconds, RedisExistence.Nx);
        }

        public bool UnLock(string key, string lockId) {
            string useLockScript = @"
            local lockedValue = redis.call('GET',KEYS[1])
            if lockedValue == ARGV[1] then
               redis.call('DEL',KEYS[1])
            end
            return 1";
            // The script deletes the key only when its value still equals lockId, so one holder
            // cannot release another's lock. It returns 1 in both branches, so the result does not
            // report whether a delete happened.
            return (long)DB.Eval(useLockScript, key, lockId) == 1L;
        }

        /// <summary>
        /// 列表尾部添加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public long RPush<T>(string key, params T[] value) {
            return DB.RPush(key, value);
        }

        /// <summary>
        /// 列表头部添加
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public long LPush<T>(string key, params T[] value) {
            return DB.LPush(key, value);
        }

        /// <summary>
        /// 移出并获取列表的最后一个元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T RPop<T>(string key) {
            return DB.RPop<T>(key);
        }

        /// <summary>
        /// 移出并获取列表的第一个元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T LPop<T>(string key) {
            return DB.LPop<T>(key);
        }

        /// <summary>
        /// 通过索引获取列表中的元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public T LIndex<T>(string key, long index) {
            return DB.LIndex<T>(key, index);
        }

        /// <summary>
        /// 获取列表指定范围内的元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="start">开始位置, 0 是开始位置</param>
        /// <param name="stop">结束位置, -1 返回所有</param>
        /// <returns></returns>
        public T[] LRange<T>(string key, long start, long stop) {
            return DB.LRange<T>(key, start, stop);
        }
    }
}
