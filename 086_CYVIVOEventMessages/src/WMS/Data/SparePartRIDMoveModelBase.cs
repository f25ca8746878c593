using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Data
{
    /// <summary>
    /// 按ReelID移动提交参数
    /// </summary>
    public class SparePartRIDMoveModelBase
    {
        /// <summary>
        /// 扫描条码
        /// </summary>
        public string ScanNo { get; set; }
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 库存Id
        /// </summary>
        public double LotLpnOnhandId { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 托盘号
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 库位编码
        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// 目标库位编码
        /// </summary>
        public string TargetLocCode { get; set; }
        /// <summary>
        /// 目标库位Id
        /// </summary>
        public double TargetLocId { get; set; }
        /// <summary>
        /// 目标托盘号
        /// </summary>
        public string TargetLpn { get; set; }
        /// <summary>
        /// 条码列表
        /// </summary>
        public List<string> BarcodeList { get; set; } = new List<string>();
    }
}
