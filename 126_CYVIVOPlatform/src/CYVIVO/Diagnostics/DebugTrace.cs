using System;

namespace CYVIVO.Diagnostics
{
    /// <summary>
    /// 调试计时：<c>using (DebugTrace.Start("名称")) { ... }</c>，同 EventTrace 的一段（无对象）
    /// </summary>
    public static class DebugTrace
    {
        /// <summary>
        /// 开始一段计时，Dispose 时结束并交给事件追踪的监听者
        /// </summary>
        public static IDisposable Start(string target)
        {
            return EventTrace.Start(target, null);
        }
    }
}
