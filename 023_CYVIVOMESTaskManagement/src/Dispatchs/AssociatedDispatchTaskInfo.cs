using System;
using System.Collections.Generic;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 所选任务单关联出的任务单：非组合（直接关联）、组合（合批）任务单，组合任务单关联的主任务单及其指派明细
    /// </summary>
    [Serializable]
    public class AssociatedDispatchTaskInfo
    {
        /// <summary>
        /// 所选任务单Id → 直接关联的（非组合）任务单
        /// </summary>
        public Dictionary<double, List<DispatchTask>> DicNotSyntypeDispatchTasks { get; set; } = new Dictionary<double, List<DispatchTask>>();

        /// <summary>
        /// 所选任务单Id → 关联的组合（合批）任务单
        /// </summary>
        public Dictionary<double, List<DispatchTask>> DicSyntypeDispatchTasks { get; set; } = new Dictionary<double, List<DispatchTask>>();

        /// <summary>
        /// 组合任务单Id → 组合进该任务单的主任务单
        /// </summary>
        public Dictionary<double, List<DispatchTask>> DicSyntypeMainDispatchTasks { get; set; } = new Dictionary<double, List<DispatchTask>>();

        /// <summary>
        /// 组合任务单Id → 该任务单的指派明细
        /// </summary>
        public Dictionary<double, List<DispatchTaskDetail>> DicSyntypeDispatchTaskDetails { get; set; } = new Dictionary<double, List<DispatchTaskDetail>>();
    }
}
