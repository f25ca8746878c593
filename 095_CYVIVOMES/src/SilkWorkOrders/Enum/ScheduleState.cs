using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SilkWorkOrders.Enum
{
    /// <summary>
    /// 排产状态
    /// </summary>
    public enum ScheduleState
    {
        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
        New = 0,

        /// <summary>
        /// 计划取消
        /// </summary>
        [Label("计划取消")]
        PlanCancel = 1,
    }
}
