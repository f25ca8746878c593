using System;

namespace CYVIVO.EventMessages.MES.Panels
{
    /// <summary>
    /// 拼板报废消息：拼板报废时，其上绑定的产品条码随之报废
    /// </summary>
    [Serializable]
    public class PanelScrapEvent
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 拼板码
        /// </summary>
        public string PanelCode { get; set; }
    }
}
