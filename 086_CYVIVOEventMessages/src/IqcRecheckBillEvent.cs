/*
 * Serializable payload for an IQC recheck event. It carries the inspection and recheck bill
 * identifiers, the item, quantity, lot and an urgency flag, plus optional supplier, customer and
 * warehouse Ids. ReedIds pairs each ReedId with its own quantity and starts as an empty list
 * rather than null.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// IQC复检单事件：WMS发起复检时发布，复检模块据此生成复检单
    /// </summary>
    [Serializable]
    public class IqcRecheckBillEvent
    {
        public string InspectionNo { get; set; }
        public double InspectionId { get; set; }
        public string LineNo { get; set; }
        public double IqcRecheckId { get; set; }
        public string IqcRecheckNo { get; set; }
        public double ItemId { get; set; }
        public decimal Qty { get; set; }
        public string Lot { get; set; }
        public bool IsUrgent { get; set; }
        /// <summary>
        /// SupplierId, CustomerId and WarehouseId are nullable, so a consumer must allow any of
        /// them to be absent.
        /// </summary>
        public double? SupplierId { get; set; }
        public double? CustomerId { get; set; }
        public double? WarehouseId { get; set; }
        /// <summary>序列号及数量</summary>
        public List<ReedData> ReedIds { get; set; } = new List<ReedData>();
    }

    /// <summary>
    /// 序列号数量
    /// </summary>
    [Serializable]
    public class ReedData
    {
        public string ReedId { get; set; }
        public decimal Qty { get; set; }
    }
}
