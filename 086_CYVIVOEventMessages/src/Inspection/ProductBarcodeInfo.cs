using System;

namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 报检的产品条码
    /// </summary>
    [Serializable]
    public class ProductBarcodeInfo
    {
        /// <summary>
        /// 条码（SN）
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
