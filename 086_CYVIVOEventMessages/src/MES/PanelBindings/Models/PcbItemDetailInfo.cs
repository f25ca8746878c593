using System;

namespace CYVIVO.EventMessages.MES.PanelBindings.Models
{
    /// <summary>
    /// 拼板子产品明细
    /// </summary>
    [Serializable]
    public class PcbItemDetailInfo
    {
        /// <summary>
        /// 子产品ID
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Qty { get; set; }
    }
}
