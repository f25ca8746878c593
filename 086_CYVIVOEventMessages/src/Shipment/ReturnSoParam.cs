/*
 * Input to IShippingOrder.CreateReturnSoByAsn. The header sets warehouse, storer, supplier or
 * customer and reason, then carries two lists. ReqDtlDatas splits return quantities across ASN
 * delivery details, and ReturnSoDtlDatas lists the lines to return, each with the LPNs and
 * locations it comes from.
 */
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// ASN退货生成发运单参数
    /// </summary>
    public class ReturnSoParam
    {
        /// <summary>
        /// WarehouseId is required, while SupplierId, CustomerId and ReasonId are nullable.
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>货主</summary>
        public string StorerCode { get; set; }
        public double? SupplierId { get; set; }
        public double? CustomerId { get; set; }
        /// <summary>退货原因</summary>
        public double? ReasonId { get; set; }
        /// <summary>需求明细（送货单分摊）</summary>
        public List<ReturnSoReqDtlData> ReqDtlDatas { get; set; } = new List<ReturnSoReqDtlData>();
        /// <summary>退货明细</summary>
        public List<ReturnSoDtlData> ReturnSoDtlDatas { get; set; } = new List<ReturnSoDtlData>();
    }

    /// <summary>
    /// 退货需求明细
    /// </summary>
    public class ReturnSoReqDtlData
    {
        /// <summary>
        /// In this class AsnDeliveryDetailId is non-nullable, while ReturnSoDtlData makes it
        /// nullable.
        /// </summary>
        public double AsnDtlId { get; set; }
        public double AsnDeliveryDetailId { get; set; }
        public double ItemId { get; set; }
        public double? PoDtlId { get; set; }
        public double? PoId { get; set; }
        public decimal ReturnQty { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
    }

    /// <summary>
    /// 退货明细
    /// </summary>
    public class ReturnSoDtlData
    {
        public double AsnDtlId { get; set; }
        public double? AsnDeliveryDetailId { get; set; }
        public string LineNo { get; set; }
        public double ItemId { get; set; }
        public string LotCode { get; set; }
        public string OrderNo { get; set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        /// <summary>
        /// ReturnQty is decimal, and SampleDestructQty further down is a separate nullable decimal.
        /// </summary>
        public decimal ReturnQty { get; set; }
        public double? PoDtlId { get; set; }
        public double? PoId { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// The package rule ids are non-nullable here and read 0 when unset, while
        /// StockReturnLabelData declares them nullable.
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        public double ItemPackageRuleDetailId { get; set; }
        /// <summary>样本破坏数</summary>
        public decimal? SampleDestructQty { get; set; }
        public string SourceKey { get; set; }
        /// <summary>退货的LPN及库位</summary>
        public List<ReturnLpnData> Lpns { get; set; } = new List<ReturnLpnData>();
    }

    /// <summary>
    /// 退货LPN
    /// </summary>
    public class ReturnLpnData
    {
        /// <summary>
        /// One LPN and location pair for a return line; RecQty is decimal and LocId is a required
        /// double.
        /// </summary>
        public string Lpn { get; set; }
        public decimal RecQty { get; set; }
        public double LocId { get; set; }
    }
}
