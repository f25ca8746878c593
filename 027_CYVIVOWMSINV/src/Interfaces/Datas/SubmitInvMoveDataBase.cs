using System.Collections.Generic;
using System.Reflection.Emit;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 库存搬移通提交
    /// </summary>
    public class SubmitInvMoveDataBase
    {
        /// <summary>
        /// 仓库ID
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 库存记录ID
        /// </summary>
        public double LotLpnOnhandId { get; set; }
        /// <summary>
        /// 搬移数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 储位编码
        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// 目标储位编码
        /// </summary>
        public string TargetLocCode { get; set; }
        /// <summary>
        /// 目标储位ID
        /// </summary>
        public double TargetLocId { get; set; }
        /// <summary>
        /// 目标LPN
        /// </summary>
        public string TargetLpn { get; set; }
        /// <summary>
        /// 扫描条码
        /// </summary>
        public List<string> BarcodeList { get; set; } = new List<string>();
    }
}
