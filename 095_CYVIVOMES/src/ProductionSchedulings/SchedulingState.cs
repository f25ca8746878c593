using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 排产状态
    /// </summary>
    public enum SchedulingState
    {
        /// <summary>
        /// 启用
        /// </summary>
        [Label("启用")]
        Enable = 0,

        /// <summary>
        /// 停用
        /// </summary>
        [Label("停用")]
        Disable = 1,

        /// <summary>
        /// 未排产
        /// </summary>
        [Label("未排产")]
        UnSchedule = 2,
    }
}
