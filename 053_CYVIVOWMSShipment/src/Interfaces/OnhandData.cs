using System;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// One stock record offered for selection. LotAtt02 holds the expiry date and may be null.
    /// EarlyWarnPeriod is likewise nullable, and IsBatch is the flag that says whether a warning
    /// period applies. State is the enum and StateStr is its display text, so the two must be kept
    /// in step.
    /// </summary>
    [Serializable]
    public class OnhandData
    {
        /// <summary>
        /// 库存Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 可用数量
        /// </summary>
        public decimal AvailableQty { get; set; }

        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal AllottedQty { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public DateTime? LotAtt02 { get; set; }

        /// <summary>
        /// 是否有预警期
        /// </summary>
        public bool IsBatch { get; set; }

        /// <summary>
        /// 预警期
        /// </summary>
        public decimal? EarlyWarnPeriod { get; set; }

        /// <summary>
        /// 是否有SN
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// SN生产模式(正常/整包/逐包)
        /// </summary>
        public WMS.Common.SerialModel SerialModel { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料批属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料批属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }
        
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public Inventory.Onhands.OnhandState State { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string StateStr { get; set; }
    }
}
