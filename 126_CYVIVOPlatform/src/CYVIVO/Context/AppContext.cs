/*
 * Static facade over the runtime for the current principal, the identity id and the service
 * container, plus one process-wide, thread-safe key/value store. Principal reads and writes pass
 * straight through to the runtime, so both names always see the same value.
 */
using System.Collections.Concurrent;
using System.Security.Principal;
using CYVIVO.Services;

namespace CYVIVO.Context
{
    /// <summary>
    /// 应用上下文：当前用户与应用范围内共享的数据项
    /// </summary>
    public static class AppContext
    {
        /// <summary>
        /// 当前请求的用户（与 <see cref="AppRuntime.Principal"/> 相同）
        /// </summary>
        public static IPrincipal CurrentPrincipal
        {
            get => AppRuntime.Principal;
            set => AppRuntime.Principal = value;
        }

        /// <summary>
        /// 当前身份的Id
        /// </summary>
        public static double IdentityId => AppRuntime.IdentityId;

        /// <summary>
        /// 服务容器
        /// </summary>
        public static ServiceContainer Service => AppRuntime.Service;

        /// <summary>
        /// 应用范围内共享的数据项（进程内所有调用可见）
        /// </summary>
        public static AppContextItems Items { get; } = new AppContextItems();
    }

    /// <summary>
    /// 应用上下文的数据项
    /// </summary>
    public class AppContextItems : ConcurrentDictionary<string, object>
    {
        /// <summary>
        /// 取得指定类型的数据项；没有或类型不符时返回 false
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            // Returns false both when the key is absent and when the stored object is not a T, so
            // callers cannot tell the two cases apart. A stored null never matches, because the
            // type test fails on null. A null key returns false instead of throwing as the base
            // lookup would.
            if (key != null && base.TryGetValue(key, out var item) && item is T typed)
            {
                value = typed;
                return true;
            }
            value = default;
            return false;
        }
    }
}
