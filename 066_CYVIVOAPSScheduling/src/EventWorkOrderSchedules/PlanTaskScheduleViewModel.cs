using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    /// <summary>
    /// 计划任务关键事件进度：按计划任务明细的工单关键事件进度行
    /// </summary>
    [Serializable]
    [Label("计划任务关键事件进度")]
    public class PlanTaskScheduleViewModel : EventWorkOrderScheduleViewModel
    {
    }
}
