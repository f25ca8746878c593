using System;
using System.Collections.Generic;
using CYVIVO.Barcodes;

namespace CYVIVO.EventMessages.MES.Barcodes
{
    /// <summary>
    /// 条码打印消息：工单的一批产品条码（如维修置换后的条码）待打印
    /// </summary>
    [Serializable]
    public class PrintBarcodeInfo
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
        /// 待打印的条码
        /// </summary>
        public List<Barcode> BarcodeList { get; set; } = new List<Barcode>();
    }
}
