namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Lpn搬移
    /// </summary>
    public class SubmitLpnMoveData
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 源LPN
        /// </summary>
        public string SourceLpn { get; set; }
        /// <summary>
        /// 目标储位编码
        /// </summary>
        public string TargetLocCode { get; set; }
        /// <summary>
        /// 目标LPN
        /// </summary>
        public string TargetLpn { get; set; }
    }
}
