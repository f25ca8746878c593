using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechs
{
    /// <summary>
    /// 制程工艺处理状态
    /// </summary>
    public enum ProcessState
    {
        /// <summary>
        /// 新增
        /// </summary>
        [Label("新增")]
        New = 0,

        /// <summary>
        /// 修改
        /// </summary>
        [Label("修改")]
        Modified = 1,

        /// <summary>
        /// 已删除
        /// </summary>
        [Label("已删除")]
        Deleted = 2,

        /// <summary>
        /// 未改动
        /// </summary>
        [Label("未改动")]
        Unchanged = 3
    }
}
