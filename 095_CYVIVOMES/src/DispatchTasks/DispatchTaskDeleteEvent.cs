using System;
using WorkOrder = CYVIVO.MES.WorkOrders.WorkOrder;

namespace CYVIVO.Core.DispatchTasks
{
    /// <summary>
    /// 删除派工单事件：工单取消发放后发布，删除该工单的派工单
    /// </summary>
    [Serializable]
    public class DispatchTaskDeleteEvent
    {
        /// <summary>
        /// 取消发放的工单
        /// </summary>
        public WorkOrder WorkOrder { get; set; }
    }
}
