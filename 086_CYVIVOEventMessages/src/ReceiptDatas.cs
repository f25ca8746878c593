/*
 * Plain data carriers for receipt (ASN) flows, with no behaviour of their own. AsnData is a header
 * that holds its AsnDetailData lines. RetAsnData is a return header. AsnWoData nests AsnWoSn
 * serial entries, and SoReturnData nests SoReturnRequireData lines. StockReturnLabelData nests
 * AsnSupplier entries, and OtherInAsnParamData nests OtherInAsnDtlParamData lines. Each list
 * property starts as an empty list, so a new object can take lines without a null check, although
 * any setter can still assign null. None of these classes carries [Serializable], unlike the
 * message classes in the Receipt and Shipment folders.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Enums;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// ASN明细数据
    /// </summary>
    public class AsnDetailData
    {
        /// <summary>
        /// Identifiers here are double. Non-nullable ones such as Id and ItemId read 0 when a
        /// sender leaves them out, while nullable ones such as WoId and ErpWhId below read null.
        /// </summary>
        public double Id { get; set; }
        public string AsnNo { get; set; }
        public string LineNo { get; set; }
        public string OrderNo { get; set; }
        public string Lot { get; set; }
        public string ProductBatch { get; set; }
        public double? WoId { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public int ItemType { get; set; }
        public string ItemSpecificationModel { get; set; }
        public string ItemUnitName { get; set; }
        public bool ItemEnableExtendProperty { get; set; }
        /// <summary>是否赠品</summary>
        public bool IsGift { get; set; }
        /// <summary>
        /// Quantities are decimal rather than double, so sums stay exact in base ten: 0.1 + 0.2
        /// gives exactly 0.3.
        /// </summary>
        public decimal Qty { get; set; }
        public decimal ExpectQty { get; set; }
        public decimal UnCreateReturnQty { get; set; }
        public double PurchaseOrderId { get; set; }
        public string PurchaseOrderNo { get; set; }
        public double PurchaseOrderDetailId { get; set; }
        public string PurchaseOrderDetailLineNo { get; set; }
        public string SourceKey { get; set; }
        /// <summary>ERP仓库</summary>
        public double? ErpWhId { get; set; }
        public int TotalCount { get; set; }
        public string CreateByName { get; set; }
        /// <summary>
        /// CreateDate and UpdateDate are non-nullable, so an unassigned value reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CreateDate { get; set; }
        public string UpdateByName { get; set; }
        public DateTime UpdateDate { get; set; }
    }

    /// <summary>
    /// ASN主数据
    /// </summary>
    public class AsnData
    {
        public double Id { get; set; }
        public string AsnNo { get; set; }
        /// <summary>
        /// OrderType is the enum from CYVIVO.Core.Enums; if it is never assigned it holds the
        /// enum's zero value.
        /// </summary>
        public OrderType OrderType { get; set; }
        public double WarehouseId { get; set; }
        public string WarehouseCode { get; set; }
        public string WarehouseName { get; set; }
        public string SupplierCode { get; set; }
        public string SupplierName { get; set; }
        public int PriorityType { get; set; }
        public bool UseSplitTemplate { get; set; }
        public string TransactionCode { get; set; }
        public double? EnterpriseId { get; set; }
        public double? WorkOrderId { get; set; }
        public double? ResourceId { get; set; }
        public double? WorkShopId { get; set; }
        public string Reason { get; set; }
        public string Remark { get; set; }
        public string BlRemark { get; set; }
        public string ErpKey { get; set; }
        /// <summary>
        /// Starts empty, so detail lines can be added straight after construction; replacing it
        /// through the setter drops the initial list.
        /// </summary>
        public List<AsnDetailData> AsnDetailDatas { get; set; } = new List<AsnDetailData>();
    }

    /// <summary>
    /// ASN退货单主数据
    /// </summary>
    public class RetAsnData
    {
        public string AsnNo { get; set; }
        public string TransactionCode { get; set; }
        public OrderType OrderType { get; set; }
        public string WorkOrderNo { get; set; }
        public string LotAtt7 { get; set; }
        public string EnterpriseName { get; set; }
        public string Reason { get; set; }
        public string Remark { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// 工单收货数据
    /// </summary>
    public class AsnWoData
    {
        public string Wo { get; set; }
        public decimal ReceiptQty { get; set; }
        /// <summary>
        /// The property name is lower-case as written; each AsnWoSn entry wraps a single SN string.
        /// </summary>
        public List<AsnWoSn> asnWoSns { get; set; } = new List<AsnWoSn>();
    }

    public class AsnWoSn
    {
        public string SN { get; set; }
    }

    /// <summary>
    /// 发运回调的ASN回货数据
    /// </summary>
    public class SoReturnData
    {
        public string AsnNo { get; set; }
        public decimal ExceptQty { get; set; }
        public decimal ActualQty { get; set; }
        public double? PoDtlId { get; set; }
        /// <summary>
        /// Each requirement line has its own non-nullable PoDtlId, while the header-level PoDtlId
        /// above is nullable.
        /// </summary>
        public List<SoReturnRequireData> Requires { get; set; } = new List<SoReturnRequireData>();
    }

    public class SoReturnRequireData
    {
        /// <summary>送货明细id</summary>
        public double? DeliveryId { get; set; }
        public decimal RequireQty { get; set; }
        public double PoDtlId { get; set; }
    }

    /// <summary>
    /// 退货标签数据
    /// </summary>
    public class StockReturnLabelData
    {
        public string No { get; set; }
        /// <summary>
        /// Most link ids on the label are nullable, but ItemId and LocationId are not, so they read
        /// 0 when unset.
        /// </summary>
        public double? AsnId { get; set; }
        public string AsnNo { get; set; }
        public double? AsnDtlId { get; set; }
        public double? AsnDeliveryDetailId { get; set; }
        public double? PoId { get; set; }
        public double? PoDtlId { get; set; }
        public string LineNo { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public string ItemManagerName { get; set; }
        public double? ItemPackageRuleId { get; set; }
        public double? ItemPackageRuleDetailId { get; set; }
        public string ItemSpecificationModel { get; set; }
        public string ItemUnitName { get; set; }
        public decimal Qty { get; set; }
        public string StorerCode { get; set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        public string LotCode { get; set; }
        public double LocationId { get; set; }
        public string Lpn { get; set; }
        public double? SupplierId { get; set; }
        public string SupplierCode { get; set; }
        public string SupplierName { get; set; }
        /// <summary>
        /// OnhandState and ItemSourceType are plain ints here; no enum constrains their values in
        /// this class.
        /// </summary>
        public int OnhandState { get; set; }
        public int ItemSourceType { get; set; }
        /// <summary>
        /// The list exists alongside the single SupplierId, SupplierCode and SupplierName fields,
        /// so one label can carry several suppliers.
        /// </summary>
        public List<AsnSupplier> SupplierInfos { get; set; } = new List<AsnSupplier>();
    }

    public class AsnSupplier
    {
        public double? Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 其他入库ASN参数
    /// </summary>
    public class OtherInAsnParamData
    {
        public string SoNo { get; set; }
        public double WarehouseId { get; set; }
        public string ShipperCode { get; set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        /// <summary>
        /// Starts empty; each line names its item by ItemId and its lot by both LotId and LotCode.
        /// </summary>
        public List<OtherInAsnDtlParamData> AsnDtlParamDatas { get; set; } = new List<OtherInAsnDtlParamData>();
    }

    public class OtherInAsnDtlParamData
    {
        public string SoDtlLineNo { get; set; }
        public double ItemId { get; set; }
        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
        public double LotId { get; set; }
        public string LotCode { get; set; }
        public int OnhandState { get; set; }
        public decimal Qty { get; set; }
    }
}
