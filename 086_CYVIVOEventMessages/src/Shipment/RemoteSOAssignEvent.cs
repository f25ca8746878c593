/*
 * One allocation of on-hand stock, held in the RemoteSOAssignEventList of a RemoteSODTLEvent line.
 * It names lot, on-hand record, LPN, location and quantity.
 */
using System;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 外部请求生成的发运单明细分配
    /// </summary>
    [Serializable]
    public class RemoteSOAssignEvent
    {
        public string AssignId { get; set; }
        public double ItemId { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public double LotId { get; set; }
        public double LotLpnOnhandId { get; set; }
        public string Lpn { get; set; }
        public double StorageLocationId { get; set; }
        /// <summary>
        /// Qty is the decimal quantity taken from this on-hand record.
        /// </summary>
        public decimal Qty { get; set; }
    }
}
