using System;

namespace CYVIVO.Diagnostics
{
    /// <summary>
    /// 缓存查找：实体类型、Id 与是否命中；作为事件追踪段的对象交给监听者
    /// </summary>
    public class CacheEvent
    {
        public CacheEvent(Type type, object id, bool isCached)
        {
            this.Type = type;
            this.Id = id;
            this.IsCached = isCached;
        }

        /// <summary>
        /// 实体类型
        /// </summary>
        public Type Type { get; }

        /// <summary>
        /// 实体 Id
        /// </summary>
        public object Id { get; }

        /// <summary>
        /// 是否在缓存中找到
        /// </summary>
        public bool IsCached { get; }
    }
}
