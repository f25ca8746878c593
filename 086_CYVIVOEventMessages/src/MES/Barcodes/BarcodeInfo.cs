using System;

namespace CYVIVO.EventMessages.MES.Barcodes
{
    /// <summary>
    /// 产品条码信息
    /// </summary>
    [Serializable]
    public class BarcodeInfo
    {
        /// <summary>序列号</summary>
        public string SN { get; set; }

        /// <summary>条码号</summary>
        public string BarcodeNo { get; set; }

        /// <summary>工单入库标签（LPN）的包装规则明细Id</summary>
        public double? LPNPackageRuleDetailId { get; set; }
    }
}
