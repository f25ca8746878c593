using System;

namespace CYVIVO.EventMessages.QMS.CurvedCheckAgains
{
    /// <summary>
    /// 弯曲复检事件
    /// </summary>
    [Serializable]
    public class CurvedCheckAgainEvent
    {
        /// <summary>
        /// 物料id
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物料代码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 物料颜色
        /// </summary>
        public string ItemColor { get; set; }
        /// <summary>
        /// 丝规格
        /// </summary>
        public string SilkModel { get; set; }
        /// <summary>
        /// 色母批次
        /// </summary>
        public string ColorMasterBatch { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 工艺批次号
        /// </summary>
        public string LotNo { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo { get; set; }
        /// <summary>
        /// 生产通知单编号
        /// </summary>
        public string ProductionNoteNo { get; set; }
        /// <summary>
        /// 生产通知单id
        /// </summary>
        public double ProductionNoteId { get; set; }
        /// <summary>
        /// 产线生产单元
        /// </summary>
        public string Factory { get; set; }
        /// <summary>
        /// wms出库编号
        /// </summary>
        public string MaterialBillNo { get; set; }
        /// <summary>
        /// 选择的条码
        /// </summary>
        public string Labels { get; set; }

        /// <summary>
        /// 移库单号
        /// </summary>
        public string OnhandMoveNo { get; set; }
        /// <summary>
        /// 移库明细行号
        /// </summary>
        public string OnhandMoveLineNo { get; set; }
    }
}
