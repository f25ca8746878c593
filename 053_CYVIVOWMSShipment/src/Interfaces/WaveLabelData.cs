namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Input for looking up a scanned label during wave picking. PickOnhandId points to the stock
    /// record being picked. IsSerialNumber and IsLocation come from the task, so the lookup follows
    /// the same serial and location rules.
    /// </summary>
    public class WaveLabelData
    {
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 输入码
        /// </summary>
        public string LabelNo { get; set; }

        /// <summary>
        /// 拣货库位编码
        /// </summary>
        public string PickLocationCode { get; set; }

        /// <summary>
        /// 是否SN物料
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 是否有库位
        /// </summary>
        public bool IsLocation { get; set; }

        /// <summary>
        /// 拣货库存明细Id
        /// </summary>
        public double PickOnhandId { get; set; }
    }
}
