using System;

namespace CYVIVO.EventMessages.WMS.Inventory
{
    /// <summary>
    /// 条码更新信息
    /// </summary>
    [Serializable]
    public class LabelInfo
    {
        /// <summary>
        /// 条码id
        /// </summary>
        public double PackingLabelId { get; set; }

        /// <summary>
        /// 原条码
        /// </summary>
        public string LabelNo { get; set; }

        /// <summary>
        /// 扣减数量
        /// </summary>
        public decimal SubtractionQty { get; set; }
        /// <summary>
        /// 是否报废
        /// </summary>
        public bool IsScrap { get; set; }

        /// <summary>
        /// 新长
        /// </summary>
        public decimal VolumeLength { get; set; }
        /// <summary>
        /// 旧长
        /// </summary>
        public decimal OldLength { get; set; }
        /// <summary>
        /// 新宽
        /// </summary>
        public decimal VolumeWidth { get; set; }
        /// <summary>
        /// 旧宽
        /// </summary>
        public decimal OldWidth { get; set; }
    }
    /// <summary>
    /// 条码基致信息
    /// </summary>
    public class LpnLabelVolumeQty
    {
        /// <summary>
        /// lot/base/lpn表id
        /// </summary>
        public double LotLpnOnhandId { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public double LabelId { get; set; }

        /// <summary>
        /// 亮灯键
        /// </summary>
        public string Sn { get; set; }

        /// <summary>传去LED灯那边的形象数量。（还未处理的数量）
        /// 形象数量
        /// </summary>
        public decimal VolumeQty { get; set; }
    }
}
