using System;
using System.Collections.Generic;
using CYVIVO.EventMessages.DataTrace.PushMsg.WorkOrder;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单创建消息（工单保存、维修改制新建工单时发布，追溯工作流订阅）
    /// </summary>
    [Serializable]
    public class WorkOrderCreateEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 处理类型（生产维修新建工单时为 1）
        /// </summary>
        public int HandleType { get; set; }

        /// <summary>
        /// 转入新工单的条码
        /// </summary>
        public List<string> SnList { get; set; }

        /// <summary>
        /// 维修记录
        /// </summary>
        public MaintenanceRecord MaintenanceRecord { get; set; }
    }

    /// <summary>
    /// 工单修改消息
    /// </summary>
    [Serializable]
    public class WorkOrderEditEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }
    }

    /// <summary>
    /// 工单完工消息
    /// </summary>
    [Serializable]
    public class WorkOrderFinishedEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }
    }
}
