using System;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.Scheduling.PlanTasks.ViewModel
{
    /// <summary>
    /// 计划任务和其子资源信息
    /// </summary>
    public class PlanTaskAndSubResourceInfo 
    {
        /// <summary>
        /// 任务主键
        /// </summary>
        public string PlanTaskId { get; set; }
        /// <summary>
        /// 任务计划开工时间
        /// </summary>
        public DateTime PlanStartTime { get; set; }
        /// <summary>
        /// 任务计划完成时间
        /// </summary>
        public DateTime PlanEndTime { get; set; }
        /// <summary>
        /// 子资源Id
        /// </summary>
        public double SubResourceId { get; set; }
        /// <summary>
        /// 子资源编号
        /// </summary>
        public string SubResourceCode { get; set; }
        /// <summary>
        /// 算法标记
        /// </summary>
        public AlgorithmMarking AlgorithmMarking { get; set; }
        /// <summary>
        /// 子资源名称
        /// </summary>
        public string SubResourceName { get; set; }
        /// <summary>
        /// 子资源状态
        /// </summary>
        public State SubResourceState { get; set; }
        /// <summary>
        /// 子资源类型Id
        /// </summary>
        public double SubResourceTypeId { get; set; }
        /// <summary>
        /// 子资源类型名称
        /// </summary>
        public string SubResourceTypeName { get; set; }
        /// <summary>
        /// 子资源类型的排产策略
        /// </summary>
        public double SubResStrategysId { get; set; }
        /// <summary>
        /// 排机以外的时间段Id
        /// </summary>
        public double SubResourceBarId { get; set; }
    }
}
