/*
 * Line of an externally requested shipping order, held in RemoteSOEvent.DetailList. The Appoint*
 * fields optionally pin lot, LPN, area or location. Allocations already made travel in
 * RemoteSOAssignEventList.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 外部请求生成的发运单明细
    /// </summary>
    [Serializable]
    public class RemoteSODTLEvent
    {
        public string LineNo { get; set; }
        /// <summary>工单号</summary>
        public string WorkNo { get; set; }
        public double ItemId { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        /// <summary>需求数量</summary>
        public decimal ExpectQty { get; set; }
        /// <summary>指定批次</summary>
        public string AppointLotCode { get; set; }
        /// <summary>生产批号</summary>
        public string ProductLot { get; set; }
        /// <summary>
        /// AppointLpn is a string that may be null, while the area and location pins below are
        /// nullable ids, so each can be left unset on its own.
        /// </summary>
        public string AppointLpn { get; set; }
        public double? AppointStorageAreaId { get; set; }
        public double? AppointStorageLocationId { get; set; }
        /// <summary>预留单号/行号</summary>
        public string ReservationNo { get; set; }
        public string ReservationLineNo { get; set; }
        /// <summary>
        /// SourceKey and ErpWarehouseId are both optional; ErpWarehouseId is nullable.
        /// </summary>
        public string SourceKey { get; set; }
        public double? ErpWarehouseId { get; set; }
        /// <summary>已分配的库存（直接生成分配记录）</summary>
        public List<RemoteSOAssignEvent> RemoteSOAssignEventList { get; set; } = new List<RemoteSOAssignEvent>();
    }
}
