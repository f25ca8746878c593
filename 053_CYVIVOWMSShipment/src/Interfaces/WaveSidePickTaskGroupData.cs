namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Summary row for a side picking task group. TaskQty and UnTaskQty count the dispatched and
    /// not yet dispatched picking or sorting tasks. ShippingOrderQty counts the pallets to build.
    /// ReleasDate is sent as text, not as a date.
    /// </summary>
    public class WaveSidePickTaskGroupData
    {
        /// <summary>
        /// 任务分组id
        /// </summary>
        public double TaskGroupId { get; set; }

        /// <summary>
        /// 单号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 出货单类型
        /// </summary>
        public string OrderType{ get; set; }

        /// <summary>
        /// 分拣站
        /// </summary>
        public string SowStationCode { get; set; }

        /// <summary>
        /// 派发拣货/分拣数量
        /// </summary>
        public int TaskQty { get; set; }

        /// <summary>
        /// 未派发拣货/分拣数量
        /// </summary>
        public int UnTaskQty { get; set; }

        /// <summary>
        /// 总组托数量
        /// </summary>
        public int ShippingOrderQty { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string WaveState { get; set; }

        /// <summary>
        /// 执行人
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 下发时间
        /// </summary>
        public string ReleasDate { get; set; }
    }
}
