using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.Barcodes
{
    /// <summary>
    /// 包装条码消息：工单的一个包装（箱）及其装入的产品条码
    /// </summary>
    [Serializable]
    public class PackingBarcodeInfo
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public string MsgType { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo { get; set; }

        /// <summary>
        /// 包装条码
        /// </summary>
        public string PackingCode { get; set; }

        /// <summary>
        /// 装入的产品条码
        /// </summary>
        public List<string> Barcodes { get; set; } = new List<string>();
    }
}
