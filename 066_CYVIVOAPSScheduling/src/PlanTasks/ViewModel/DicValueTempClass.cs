using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Scheduling.PlanTasks.ViewModel
{
    using CYVIVO.APS.Common.Schedulings;

    /// <summary>
    /// 工序Id和排程信息字典的Value数据容器
    /// </summary>
    [Serializable]
    public class DicValueTempClass
    {
        /// <summary>
        /// 排产数
        /// </summary>
        public decimal PlanQty { get; set; }
        /// <summary>
        /// 排产任务Id
        /// </summary>
        public List<string> PlanTaskIds { get; set; }
        /// <summary>
        /// 排程开始时间
        /// </summary>
        public List<DateTime> PlanStartTimes { get; set; }
        /// <summary>
        /// 排程结束时间
        /// </summary>
        public List<DateTime> PlanEndTimes { get; set; }
        /// <summary>
        /// 排产状态
        /// </summary>
        public List<TaskPlanStatus> Statuses { get; set; }
        /// <summary>
        /// 工厂Id
        /// </summary>
        public double? FactoryId { get; set; }
        /// <summary>
        /// /工厂名称
        /// </summary>
        public string FactoryName { get; set; }
        /// <summary>
        /// 车间名
        /// </summary>
        public string WorkShopName { get; set; }
        /// <summary>
        /// 资源名称
        /// </summary>
        public string WipResourceName { get; set; }
    }
}
