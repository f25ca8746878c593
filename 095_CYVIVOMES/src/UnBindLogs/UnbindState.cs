/*
 * Records whether a link is currently unbound (0) or bound (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.UnBindLogs
{
    /// <summary>
    /// 解绑绑定状态
    /// </summary>
    public enum UnbindState
    {
        [Label("已解绑")]
        Unbind = 0,
        [Label("已绑定")]
        Binding = 1,
    }
}
