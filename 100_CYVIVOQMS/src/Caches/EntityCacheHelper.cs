/*
 * Keeps one process-wide, thread-safe map from (entity type, id text) to a cached object. Entries
 * stay until DeleteCacheEntity removes them; this code sets no size limit or expiry.
 */
using System;
using System.Collections.Concurrent;

namespace CYVIVO.Core.Caches
{
    /// <summary>
    /// 按实体类型和Id缓存实体（进程内），保存/删除后由各实体的提交事件清除
    /// </summary>
    public static class EntityCacheHelper
    {
        private static readonly ConcurrentDictionary<(Type, string), object> _cache = new ConcurrentDictionary<(Type, string), object>();

        /// <summary>
        /// The id becomes invariant-culture text, so an int 5 and a double 5.0 both give "5" and
        /// share an entry. T is matched exactly, so the same id cached under a base type and under
        /// a derived type makes two separate entries.
        /// </summary>
        private static (Type, string) Key<T>(object id) => (typeof(T), Convert.ToString(id, System.Globalization.CultureInfo.InvariantCulture));

        /// <summary>
        /// 取缓存的实体，没有时为空
        /// </summary>
        public static T GetCacheEntity<T>(object id) where T : class
        {
            if (id == null) return null;
            return _cache.TryGetValue(Key<T>(id), out var value) ? value as T : null;
        }

        /// <summary>
        /// 缓存实体
        /// </summary>
        public static void SetCacheEntity<T>(object id, T entity) where T : class
        {
            // Null ids and null entities are ignored, so null is never stored as a value.
            if (id == null || entity == null) return;
            _cache[Key<T>(id)] = entity;
        }

        /// <summary>
        /// 清除缓存的实体
        /// </summary>
        public static void DeleteCacheEntity<T>(object id) where T : class
        {
            if (id == null) return;
            _cache.TryRemove(Key<T>(id), out _);
        }
    }
}
