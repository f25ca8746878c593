/*
 * Serializable print request that pairs a bill number with the new box barcode replacing the old
 * label.
 */
using System;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    [Serializable]
    public class PrintInfo
    {
        /// <summary>
        /// 单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 新替换箱条码
        /// </summary>
        public string NewLabel { get; set; }
    }
}
