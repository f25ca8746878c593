/*
 * Request for a quick delivery, which IShippingOrder.SaveQuickDeliveryData accepts and answers
 * with a string. The header sets warehouse, shipper, project, task, transaction and order type,
 * and the OutSoDtlParam lines give item, lot, location, LPN and quantity.
 */
using System.Collections.Generic;
using CYVIVO.Core.Enums;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 快速发货参数
    /// </summary>
    public class OutSoParam
    {
        public string ShipperCode { get; set; }
        public string ShipperName { get; set; }
        public double WarehouseId { get; set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        /// <summary>
        /// TransactionId is required (non-nullable), while SupplierId, CustomerId and EnterpriseId
        /// are optional.
        /// </summary>
        public double TransactionId { get; set; }
        public OrderType OrderType { get; set; }
        public double? SupplierId { get; set; }
        public double? CustomerId { get; set; }
        public double? EnterpriseId { get; set; }
        public List<OutSoDtlParam> OutSoDtlParams { get; set; } = new List<OutSoDtlParam>();
    }

    /// <summary>
    /// 快速发货明细
    /// </summary>
    public class OutSoDtlParam
    {
        public double ItemId { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public string Lot { get; set; }
        public double ReceiveStorageLocationId { get; set; }
        public string Lpn { get; set; }
        /// <summary>
        /// ActualQty is decimal; AsnNo and AsnDtlLineNo below tie the line to an ASN line by
        /// number, not by id.
        /// </summary>
        public decimal ActualQty { get; set; }
        public string AsnNo { get; set; }
        public string AsnDtlLineNo { get; set; }
    }
}
