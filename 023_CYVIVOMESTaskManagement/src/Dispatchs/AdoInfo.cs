using System;
using System.Collections.Generic;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 派工可选的执行对象（员工、员工组、班组）及其在任务单上的指派状态
    /// </summary>
    [Serializable]
    public class AdoInfo
    {
        /// <summary>
        /// 调度任务单Id
        /// </summary>
        public double DispatchTaskId { get; set; }

        /// <summary>
        /// 任务单状态
        /// </summary>
        public DispatchTaskStatus TaskStatus { get; set; }

        /// <summary>
        /// 执行对象Id
        /// </summary>
        public double AdoId { get; set; }

        /// <summary>
        /// 执行对象名称
        /// </summary>
        public string AdoName { get; set; }

        /// <summary>
        /// 指派类型（显示名）
        /// </summary>
        public string AdoType { get; set; }

        /// <summary>
        /// 所属分组（显示名：班组、员工组）
        /// </summary>
        public string AdoGroup { get; set; }

        /// <summary>
        /// 已派工数
        /// </summary>
        public int SendQty { get; set; }

        /// <summary>
        /// 是否已指派（true 时再次提交为取消指派）
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 工序匹配度
        /// </summary>
        public decimal MatchDegree { get; set; }

        /// <summary>
        /// 同时派工的任务单Id
        /// </summary>
        public List<double> SelectedTaskIds { get; set; }
    }
}
