using System;


namespace CYVIVO.MES.SilkWorkOrders.Datas
{
    /// <summary>
    /// 提交指派任务参数对象
    /// </summary>
    [Serializable]
    public class SubmitAppointTaskData
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }
    }
}
