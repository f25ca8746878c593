/*
 * Keeps two per-call dictionaries in AsyncLocal slots, so each flows with the execution context
 * into awaited and spawned async work. The getters create an empty dictionary lazily. Replace
 * swaps in new instances, while Clear empties the instances already in place.
 */
using System.Collections.Specialized;
using System.Threading;

namespace CYVIVO.Context
{
    /// <summary>
    /// 随调用分布的上下文：客户端上下文随请求往返，全局上下文在本次调用中共享
    /// </summary>
    public static class DistributionContext
    {
        private static readonly AsyncLocal<HybridDictionary> _clientContext = new AsyncLocal<HybridDictionary>();
        private static readonly AsyncLocal<HybridDictionary> _globalContext = new AsyncLocal<HybridDictionary>();

        /// <summary>
        /// The lazily created dictionary is stored only in the current flow's AsyncLocal, so a
        /// dictionary first created inside a child async flow is not seen by the parent.
        /// </summary>
        public static HybridDictionary ClientContext => _clientContext.Value ??= new HybridDictionary();

        public static HybridDictionary GlobalContext => _globalContext.Value ??= new HybridDictionary();

        /// <summary>
        /// 以新的字典作为当前调用（及其后续异步流程）的上下文，不影响原来的字典
        /// </summary>
        public static void Replace(HybridDictionary clientContext, HybridDictionary globalContext)
        {
            _clientContext.Value = clientContext ?? new HybridDictionary();
            _globalContext.Value = globalContext ?? new HybridDictionary();
        }

        /// <summary>
        /// 清空当前调用的上下文
        /// </summary>
        public static void Clear()
        {
            // Clear empties the same instance that child flows inherited, so they see it emptied
            // too; Replace, by contrast, leaves other flows' references untouched.
            _clientContext.Value?.Clear();
            _globalContext.Value?.Clear();
        }
    }
}
