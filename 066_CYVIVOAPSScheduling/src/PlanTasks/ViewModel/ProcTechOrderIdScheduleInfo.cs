using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.Scheduling.PlanTasks.ViewModel
{
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO.APS.ProcessTechOrders;
    using CYVIVO.Resources;

    /// <summary>
    /// 存储工序Id，排产开工结束时间，完工时间，计划数，已经生产数信息类
    /// </summary>
    [Serializable]
    public class ProcTechOrderIdScheduleInfo
    {
        /// <summary>
        /// 工序id
        /// </summary>
        public double ProcessTechOrderId { get; set; }
        /// <summary>
        /// 排产开工时间
        /// </summary>
        public DateTime PlanStartTime { get; set; }
        /// <summary>
        /// 排产结束时间
        /// </summary>
        public DateTime PlanEndTime { get; set; }
        /// <summary>
        /// 实际开始时间
        /// </summary>
        public DateTime? ActualStartTime { get; set; }
        /// <summary>
        /// 实际结束时间
        /// </summary>
        public DateTime? ActualEndTime { get; set; }
        /// <summary>
        /// 计划总数
        /// </summary>
        public decimal PlanQty { get; set; }
        /// <summary>
        /// 已经生产总数
        /// </summary>
        public decimal DoneQty { get; set; }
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
