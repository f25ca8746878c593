using System;
using CYVIVO.Core.WorkOrders;
using CYVIVO.MES.TaskManagement.Dispatchs;

namespace CYVIVO.MES.TaskManagement.ShowBoards.ViewModels
{
    /// <summary>
    /// 看板的计划任务行：调度任务单与其工单、产品及一个指派对象
    /// </summary>
    [Serializable]
    public class PlanTaskInfo
    {
        /// <summary>
        /// 调度任务单Id
        /// </summary>
        public double DispatchTaskId { get; set; }

        /// <summary>
        /// 任务单号
        /// </summary>
        public string DispatchTaskNo { get; set; }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public DateTime? PlanBeginTime { get; set; }

        /// <summary>
        /// 计划完成时间
        /// </summary>
        public DateTime? PlanEndTime { get; set; }

        /// <summary>
        /// 任务数量
        /// </summary>
        public decimal DispatchQty { get; set; }

        /// <summary>
        /// 已报工数量
        /// </summary>
        public decimal ReportQty { get; set; }

        /// <summary>
        /// 任务单状态
        /// </summary>
        public DispatchTaskStatus TaskStatus { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 工单类型
        /// </summary>
        public WorkOrderType WorkOrderType { get; set; }

        /// <summary>
        /// 指派对象Id
        /// </summary>
        public double AdoId { get; set; }

        /// <summary>
        /// 指派类型
        /// </summary>
        public AdoType AdoType { get; set; }

        /// <summary>
        /// 指派对象所属分组
        /// </summary>
        public AdoGroup? AdoGroup { get; set; }
    }
}
