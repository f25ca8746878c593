/*
 * Progress states of a trace detail row, in order from not created to finished.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.DataTrace.TraceMainDtls
{
    /// <summary>
    /// 追溯明细状态
    /// </summary>
    public enum TraceMainDtlState
    {
        [Label("未创建")]
        NotCreated = 0,

        [Label("未填写")]
        NotWorte = 1,

        [Label("已完成")]
        Pass = 2,
    }
}
