/*
 * Carries a purchase order as a POInfoData header with a list of PODetailInfo lines. The lines
 * hold ordered, received, rejected, delivered and return quantities in both stock and purchase
 * units. Only stored values appear here: no totals, remainders or unit conversions are computed.
 */
using CYVIVO.Common;
using CYVIVO.PO.PurchaseOrders;
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using State = CYVIVO.PO.PurchaseOrders.State;

namespace CYVIVO.ZalreFen.Datas
{
    public class POInfoData
    {
        public double Id { get; set; }

        /// <summary>
        /// The header IsDelete and each line's IsDelete are separate flags, and nothing here
        /// cascades one to the other.
        /// </summary>
        public bool IsDelete { get; set; }

        public string No { get; set; }

        public DateTime? AuditDate { get; set; }

        /// <summary>
        /// The header ReceiveQty is nullable and independent of the lines' ReceiveQty values; no
        /// code here totals the lines into it.
        /// </summary>
        public decimal? ReceiveQty { get; set; }

        public SourceType SourceType { get; set; }

        public double? ReceivingWarehouseId { get; set; }

        public string ReceivingWarehouseCode { get; set; }

        public State PoState { get; set; }

        public FMRPCloseStatus FMRPCloseStatus { get; set; }

        public double SupplierId { get; set; }

        public string SupplierCode { get; set; }

        public PoOrderType OrderType { get; set; }

        public double? AuditorId { get; set; }

        public string AuditorCode { get; set; }

        public double? MerchandiserId { get; set; }

        public string MerchandiserCode { get; set; }

        public string SourceKey { get; set; }

        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// PODetailInfoList is not created here, so it is null on a new object.
        /// </summary>
        public List<PODetailInfo> PODetailInfoList { get; set; }
    }

    public class PODetailInfo
    {
        public bool IsDelete { get; set; }

        public double Id { get; set; }

        public string LineNo { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitPrice { get; set; }

        public DateTime DeliveryDate { get; set; }

        public decimal ReceiveQty { get; set; }

        public decimal FirstReceiveQty { get; set; }

        public decimal NotReceiveQty { get; set; }

        public decimal RejectedQty { get; set; }

        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public decimal DeliveredQty { get; set; }

        public decimal UnDeliveredQty { get; set; }

        public decimal CreateReturnQty { get; set; }

        public decimal UnCreateReturnQty { get; set; }

        public string ItemExtProp { get; set; }

        public string ItemExtPropName { get; set; }

        public string SourceKey { get; set; }

        public decimal PurchaseQty { get; set; }

        public string PurchaseUnit { get; set; }

        /// <summary>
        /// Numerator, Denominator and ConvertFigre are non-nullable here and default to 0, unlike
        /// the nullable Numerator and Denominator on AsnDetailInfo. No division happens in this
        /// class.
        /// </summary>
        public decimal Numerator { get; set; }

        public decimal Denominator { get; set; }

        public decimal ConvertFigre { get; set; }

        public decimal PurchaseReceiveQty { get; set; }

        public decimal PurchaseNotReceiveQty { get; set; }

        public decimal PurchaseRejectedQty { get; set; }
        public PsType PsType { get; set; }

        /// <summary>
        /// FDeliveryMaxQty is nullable, so a line without a delivery maximum keeps null rather than
        /// 0.
        /// </summary>
        public decimal? FDeliveryMaxQty { get; set; }

        public FMRPCloseStatus FMRPCloseStatus { get; set; }

        public FMRPTERMINATESTATUS FMrpTerminateStatus { get; set; }
    }
}
