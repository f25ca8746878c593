namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 分配关联数据
    /// </summary>
    public class AssignData
    {
        /// <summary>
        /// 分配库存Id
        /// </summary>
        public double assignOnhandId { get; set; }

        /// <summary>
        /// 确认库存Id
        /// </summary>
        public double ComfirmOnhandId { get; set; }

        /// <summary>
        /// 确认数量
        /// </summary>
        public decimal ComfirmQty { get; set; }

        /// <summary>
        /// 托盘条码
        /// </summary>
        public string ContainerCode { get; set; }

        /// <summary>
        /// 目标库位编码
        /// </summary>
        public string ToLocCode { get; set; }

        /// <summary>
        /// 目标Lpn
        /// </summary>
        public string ToLpn { get; set; }

        /// <summary>
        /// 目标拣货库位编码
        /// </summary>
        public string PickToLoc { get; set; }

        /// <summary>
        /// 目标拣货Lpn
        /// </summary>
        public string PickToLpn { get; set; }
    }
}
