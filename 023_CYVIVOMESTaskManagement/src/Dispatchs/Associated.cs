/*
 * Values stored on a dispatch task's Associated field; the dispatch code handles Syntype apart
 * from every other value.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 任务单关联方式
    /// </summary>
    [Label("关联方式")]
    public enum Associated
    {
        [Label("无")]
        None = 0,

        [Label("共模")]
        Syntype = 1,

        [Label("拆分")]
        Split = 2,

        [Label("拼单")]
        Merge = 3,
    }
}
