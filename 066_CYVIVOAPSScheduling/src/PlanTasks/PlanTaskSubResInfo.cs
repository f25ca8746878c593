namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System;
    using Domain;

    /// <summary>
    /// 计划副资源信息
    /// </summary>
    [Serializable]
    public class PlanTaskSubResInfo
    {
        /// <summary>
        /// 计划副资源ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 副资源ID
        /// </summary>
        public double SubResourceId { get; set; }

        /// <summary>
        /// 副资源条码ID
        /// </summary>
        public double SubResourceBarId { get; set; }
        
        /// <summary>
        /// 副资源条码
        /// </summary>
        public string SubResourceBarCode { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public State State { get; set; }

        /// <summary>
        /// 计划任务
        /// </summary>
        public string PlanTaskId { get; set; }      
    }
}
