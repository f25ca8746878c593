using System;

namespace CYVIVO.MES.WorkOrders.Events
{
    /// <summary>
    /// 工单恢复消息
    /// </summary>
    [Serializable]
    public class WorkOrderResumeEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }
    }

    /// <summary>
    /// 工单暂停消息
    /// </summary>
    [Serializable]
    public class WorkOrderPauseEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }
    }

    /// <summary>
    /// 工单取消消息
    /// </summary>
    [Serializable]
    public class WorkOrderCancelEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }
    }

    /// <summary>
    /// 工单关闭消息
    /// </summary>
    [Serializable]
    public class WorkOrderCloseEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }
    }

    /// <summary>
    /// 工单下达消息
    /// </summary>
    [Serializable]
    public class WorkOrderReleaseEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }
    }

    /// <summary>
    /// 工单取消下达消息
    /// </summary>
    [Serializable]
    public class WorkOrderCancelReleaseEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }
    }

    /// <summary>
    /// 工单工艺对象变更后更新派工任务的消息
    /// </summary>
    [Serializable]
    public class WorkOrderUpdateDispathTaskEvent
    {
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }

        /// <summary>
        /// 工序BOM是否已重新生成
        /// </summary>
        public bool ProcessBomDirty { get; set; }
    }
}
