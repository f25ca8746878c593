using System;

namespace CYVIVO.EventMessages.MES.WorkOrders.Models
{
    /// <summary>
    /// 通用类生成实体
    /// </summary>
    [Serializable]
    public class ZennotiaItemLabelData
    {
        /// <summary>
        /// 丝条色
        /// </summary>
        public string VolumeColor { get; set; }

        /// <summary>
        /// 款式
        /// </summary>
        public string VolumeModel { get; set; }
    }
    /// <summary>
    /// 草皮生产通知单工单报工信息
    /// </summary>
    [Serializable]
    public class SupermarketGrassNoteOrderReportInfo
    {
        /// <summary>
        /// 生产通知单Id
        /// </summary>
        public double NoteId { get; set; }
        /// <summary>
        /// 工序编码
        /// </summary>
        public string ProcessCode { get; set; }
        /// <summary>
        /// 报工关联的工单草皮报废数量
        /// </summary>
        public decimal ReportQty { get; set; }
    }
}
