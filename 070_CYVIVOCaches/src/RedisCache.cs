using System;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace CYVIVO.Caches {
    public class RedisCache : IDistributedCache, IRedis {

        private ConnectionMultiplexer _redis;
        private IDatabase _db;

        /// <summary>
        /// Set by the connect below during construction; this exception guards against a missing
        /// database.
        /// </summary>
        private IDatabase DB => _db ?? throw new PlatformException("Redis未连接");

        public bool IsEnableDistributedCache => true;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="connection"></param>
        public RedisCache(string connection) {
            Check.NotNullOrEmpty(connection, nameof(connection));
            Init(connection);
        }

        /// <summary>
        /// Connects synchronously: the constructor returns with the connection open, and a connect
        /// failure is passed back to the caller.
        /// </summary>
        private void Init(string connection) {
            _redis = ConnectionMultiplexer.Connect(connection);
            _db = _redis.GetDatabase();
        }


        /// <summary>
        /// 添加缓存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="absoluteExpiration"></param>
        public void Add<T>(string key, T value, DateTime absoluteExpiration) {
            Check.NotNullOrEmpty(key, nameof(key));
            RedisValue cacheValue = RedisValue.Null;
            // Values are stored as JSON; a null value is stored as a Redis null instead of the
            // text "null".
            if(value != null) cacheValue = JsonConvert.SerializeObject(value);
            // Relative TTL from local time, as in CSRedisCache.
            DB.StringSet(key, cacheValue, absoluteExpiration - DateTime.Now);
        }

        /// <summary>
        /// 获取缓存
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="orAdd"></param>
        /// <param name="absoluteExpiration"></param>
        public T GetOrAdd<T>(string key, Func<T> orAdd, DateTime absoluteExpiration) {
            // Check and insert are not atomic, so concurrent misses may each run orAdd.
            Check.NotNullOrEmpty(key, nameof(key));
            if (TryGet<T>(key, out var entry)) return entry;
            entry = orAdd();
            Add(key, entry, absoluteExpiration);
            return entry;
        }

        public void Remove(string key) {
            Check.NotNullOrEmpty(key, nameof(key));
            DB.KeyDelete(key);
        }

        public bool TryGet<T>(string key, out T value) {
            Check.NotNullOrEmpty(key, nameof(key));
            // KeyExists and StringGet are two round trips, so the key can expire between them; the
            // empty-string check below also treats that case as a miss.
            if(!DB.KeyExists(key)) { value = default(T); return false; }
            var str = DB.StringGet(key).ToString();
            if (str.IsNullOrEmpty()) { value = default(T); return false; }
            value = JsonConvert.DeserializeObject<T>(str);
            return true;
        }

        public bool Expire(string key, TimeSpan expire) {
            return DB.KeyExpire(key, expire);
        }

        /// <summary>
        /// 指定的Key是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Exists(string key) {
            return DB.KeyExists(key);
        }

        /// <summary>
        /// 获取指定key的哈希值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        public T HGet<T>(string key, string field) {
            // Values are read as JSON written by HSet; a missing field gives default(T).
            var value = DB.HashGet(key, field);
            if (value.IsNull) return default(T);
            return JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// 为指定的key设置对应的哈希值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="field"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool HSet<T>(string key, string field, T value) {
            return DB.HashSet(key, field, JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// 删除指定key中fields的值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public long HDel(string key, params string[] fields) {
            // Copies the field names into RedisValue entries, which HashDelete needs; an empty
            // array deletes nothing.
            RedisValue[] temp = new RedisValue[fields.Length];
            for(var i = 0; i < fields.Length; i++) {
                temp[i] = fields[i];
            }
            return DB.HashDelete(key, temp);
        }

        /// <summary>
        /// 获取指定key的所有哈希值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public System.Collections.Generic.Dictionary<string, T> HGetAll<T>(string key) {
            // A missing key returns null, not an empty dictionary, so callers must check for null.
            if(!DB.KeyExists(key)) return null;
            var dict = new System.Collections.Generic.Dictionary<string, T>();
            DB.HashGetAll(key).ForEach(item => {
                // Dictionary.Add throws on a duplicate name; Redis hash fields are unique, so this
                // does not happen for one key.
                dict.Add(item.Name, JsonConvert.DeserializeObject<T>(item.Value));
            });
            return dict;
        }

        /// <summary>
        /// 设置锁，StackExchange.Redis暂未实现
        /// </summary>
        /// <param name="key"></param>
        /// <param name="lockId"></param>
        /// <param name="expireSeconds"></param>
        /// <returns></returns>
        public bool Lock(string key, out string lockId, int expireSeconds = 30) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 取消锁，StackExchange.Redis暂未实现
        /// </summary>
        /// <param name="key"></param>
        /// <param name="lockId"></param>
        /// <returns></returns>
        public bool UnLock(string key, string lockId) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 列表尾部添加，未实现
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public long RPush<T>(string key, params T[] value) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 列表头部添加，未实现
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public long LPush<T>(string key, params T[] value) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 移出并获取列表的最后一个元素，未实现
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T RPop<T>(string key) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 移出并获取列表的第一个元素，未实现
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        public T LPop<T>(string key) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 通过索引获取列表中的元素，未实现
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public T LIndex<T>(string key, long index) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 获取列表指定范围内的元素，未实现
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="start">开始位置, 0 是开始位置</param>
        /// <param name="stop">结束位置, -1 返回所有</param>
        /// <returns></returns>
        public T[] LRange<T>(string key, long start, long stop) {
            throw new NotSupportedException();
        }
    }
}
