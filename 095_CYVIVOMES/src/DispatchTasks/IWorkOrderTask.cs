using System;
using System.Collections.Generic;

namespace CYVIVO.Core.DispatchTasks
{
    /// <summary>
    /// 工单的派工任务单查询（由任务管理模块实现）
    /// </summary>
    public interface IWorkOrderTask
    {
        /// <summary>
        /// 取给定工单的派工任务单
        /// </summary>
        IReadOnlyList<DispatchTaskInfo> WorkOrderTask(IReadOnlyList<WorkOrderInfo> workOrderInfos);
    }

    /// <summary>
    /// 工单信息（工单变更消息，也作派工任务查询的条件）
    /// </summary>
    [Serializable]
    public class WorkOrderInfo
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public string MsgType { get; set; }
    }

    /// <summary>
    /// 派工任务单信息
    /// </summary>
    [Serializable]
    public class DispatchTaskInfo
    {
        /// <summary>
        /// 任务单号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 合并状态
        /// </summary>
        public int MergedStatus { get; set; }
    }
}
