namespace CYVIVO.MES.PanelBindings.Models
{
    using System;

    /// <summary>
    /// 工单拼板绑定信息
    /// </summary>
    [Serializable]
    public class WorkOrderPanleBindingInfo
    {
        /// <summary>
        /// 工单未绑定板数
        /// </summary>
        public int UnBindingPanelQty { get; set; }
        /// <summary>
        /// 绑定单板数
        /// </summary>
        public int BindingSnQty { get; set; }
        /// <summary>
        /// 未绑定单板数
        /// </summary>
        public int UnBindingSnQty { get; set; }
        /// <summary>
        /// 工单在线数量
        /// </summary>
        public decimal WorkOrderOnlineQty { get; set; }
    }
}
