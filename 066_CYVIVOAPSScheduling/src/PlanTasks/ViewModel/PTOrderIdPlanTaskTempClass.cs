using System;

namespace CYVIVO.APS.Scheduling.PlanTasks.ViewModel
{
    using CYVIVO.APS.Common.Schedulings;

    /// <summary>
    /// 工序Id和排程信息的中间类
    /// </summary>
    [Serializable]
    public class PTOrderIdPlanTaskTempClass
    {
        /// <summary>
        /// 工序Id
        /// </summary>
        public double ProcessTechOrderId { get; set; }
        /// <summary>
        /// 排产数
        /// </summary>
        public decimal PlanDetailQty { get; set; }
        /// <summary>
        /// 排产任务Id
        /// </summary>
        public string PlanTaskId { get; set; }
        /// <summary>
        /// 排程开始时间
        /// </summary>
        public DateTime PlanStartTime { get; set; }
        /// <summary>
        /// 排程结束时间
        /// </summary>
        public DateTime PlanEndTime { get; set; }
        /// <summary>
        /// 排产状态
        /// </summary>
        public TaskPlanStatus Status { get; set; }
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
