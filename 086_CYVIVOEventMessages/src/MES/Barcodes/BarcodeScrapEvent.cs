using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.MES.Barcodes
{
    /// <summary>
    /// 条码报废消息：报废的条码（拼板码报废时，其上绑定的产品条码随之报废）
    /// </summary>
    [Serializable]
    public class BarcodeScrapEvent
    {
        /// <summary>
        /// 报废的条码
        /// </summary>
        public List<string> Barcodes { get; set; } = new List<string>();
    }
}
