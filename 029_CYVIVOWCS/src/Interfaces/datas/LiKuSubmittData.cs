namespace CYVIVO.WCS.Interfaces.datas {
    /// <summary>
    /// Pallet submission payload. WarehouseId is a double, unlike the string warehouse codes of the
    /// scheduler messages, so callers must not pass a code here.
    /// </summary>
    public class LiKuSubmittData {
        /// <summary>
        ///托盘号
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        ///仓库编号
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        ///目标托盘码
        /// </summary>
        public string TargetLpn { get; set; }
        /// <summary>
        ///目标巷道的
        /// </summary>
        public string TargetLoc { get; set; }
        /// <summary>
        ///调用方单据id
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 是否需要调用agv
        /// </summary>
        public bool IsCallAgv { get; set; }
        /// <summary>
        /// 是否发送缓存站台
        /// </summary>
        public bool IsToStation { get; set; }
    }
}
