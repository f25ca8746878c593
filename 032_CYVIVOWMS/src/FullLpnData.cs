using System.Collections.Generic;

namespace CYVIVO.WMS
{
    /// <summary>
    /// Summary of one barcode used when deciding whether it can be assigned as a whole.
    /// </summary>
    public class FullLpnData
    {
        /// <summary>
        /// lpn
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 单一条码
        /// </summary>
        public bool IsFullLpnAssign { get; set; }

        /// <summary>
        /// 是否需要校验机型
        /// </summary>
        public bool IsHasSerialModelCheck { get; set; }

        /// <summary>
        /// Starts as an empty list so callers can add without a null check.
        /// </summary>
        public List<decimal> Qtys { get; set; } = new List<decimal>();

        /// <summary>
        /// 同一单据
        /// </summary>
        public bool IsSameBillNo { get; set; }

        /// <summary>
        /// SO单号
        /// </summary>
        public string SoNos { get; set; }

        /// <summary>
        /// 序列号母件总数
        /// </summary>
        public decimal SerQty { get; set; }
    }
}
