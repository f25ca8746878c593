/*
 * Enumerates plan number types; production plan, value 0, is the only member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 计划单号类型
    /// </summary>
    public enum PlanNoType
    {
        [Label("生产计划")]
        生产计划 = 0,
    }
}
