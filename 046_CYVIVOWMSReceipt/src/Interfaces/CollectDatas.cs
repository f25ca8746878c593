/*
 * Plain data carriers used by the receiving flows: ASN detail lines for pallet receiving, incoming
 * inspection rows, blind receiving by scanned code, bill receiving by scanned serials, putaway
 * tasks, stock-on-hand initialisation, and lists of ASNs awaiting audit or receipt. None of the
 * types holds logic; each is a set of auto-properties that callers fill and read. Several types
 * build on shared bases: CollectDataBase and ScanReturnData extend LotData, ResLabelData and
 * ResLabelDataNew extend ResLabelDataBase, and DiskSubmmitData extends DiskSubmmitBase. Most
 * collection properties start as empty lists, but a few have no initialiser and stay null until a
 * caller assigns them.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// One ASN detail line as shown for receiving onto a pallet (Lpn) at a receiving location.
    /// ExpectQty, ActualQty and Qty are three independent values. Nothing here derives one from
    /// another, so each must be set by the code that fills the object.
    /// </summary>
    public class AsnDiskData
    {
        /// <summary>
        /// 送货单明细Id
        /// </summary>
        public double AsnDetailId { get; set; }
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnCode { get; set; }
        /// <summary>
        /// ASN行号
        /// </summary>
        public string AsnLineNo { get; set; }

        /// <summary>
        /// 托盘条码
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 产品料号
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 产品扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 产品ItemId
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 包装方式
        /// </summary>
        public string Package { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string Specifications { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal ExpectQty { get; set; }

        /// <summary>
        /// 实收数量
        /// </summary>
        public decimal ActualQty { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 收货库位
        /// </summary>
        public string CollectLocation { get; set; }

        /// <summary>
        /// 收货库位ID
        /// </summary>
        public double LocationId { get; set; }

        /// <summary>
        /// SN产品
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 批次产品
        /// </summary>
        public bool IsBatch { get; set; }

        /// <summary>
        /// SN绑定数量
        /// </summary>
        public decimal SerialQty { get; set; }

        /// <summary>
        /// 包装是否包含多级条码
        /// </summary>
        public bool IsHasLowerLevel { get; set; }

        /// <summary>
        /// 包装规则ID
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        /// <summary>
        /// 批次号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ExtensionProperty { get; set; }

        /// <summary>
        /// Nullable, unlike the other ids in this class, which default to 0. A null here leaves the
        /// line without a supplier id.
        /// </summary>
        public double? SupplierId { get; set; }

        /// <summary>
        /// 是否开启入库校验MPN
        /// </summary>
        public bool IsCheckMpn { get; set; }
    }

    /// <summary>
    /// One incoming inspection row, keyed by AsnDetailId and AsnIqcId. CollCollectDate and
    /// InspectionResult are plain strings, so their format is whatever the filling code writes.
    /// </summary>
    public class AsnIqcInspectionData
    {
        /// <summary>
        /// 送货单明细ID
        /// </summary>
        public double AsnDetailId { get; set; }

        /// <summary>
        /// 送货单检验Id
        /// </summary>
        public double AsnIqcId { get; set; }

        /// <summary>
        /// 送货单号
        /// </summary>
        public string AsnCode { get; set; }

        /// <summary>
        /// 送货单行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public string CustomName { get; set; }

        /// <summary>
        /// 收货日期
        /// </summary>
        public string CollCollectDate { get; set; }

        /// <summary>
        /// 产品料号
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 包装方式
        /// </summary>
        public string Package { get; set; }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string Specifications { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 检验
        /// </summary>
        public string InspectionResult { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ExtensionProperty { get; set; }

    }

    /// <summary>
    /// Header row of an ASN, carrying supplier, creator, type, enterprise, task and project fields.
    /// </summary>
    public class AsnOrderData
    {
        public double AsnId { get; set; }
        public string No { get; set; }
        public string SupplierCode { get; set; }
        public string SupplierName { get; set; }
        /// <summary>
        /// Nullable, so a header can carry SupplierCode and SupplierName text while this id stays
        /// null.
        /// </summary>
        public double? SupplierId { get; set; }
        public string CreateTime { get; set; }
        public string Creator { get; set; }
        /// <summary>
        /// OrderType is a string and OrderTypeNum an int. The two are set independently, and
        /// nothing here keeps them in agreement.
        /// </summary>
        public string OrderType { get; set; }
        public int OrderTypeNum { get; set; }
        public bool IsEnable { get; set; }

        /// <summary>
        /// 企业Code
        /// </summary>
        public string EnterpriseCode { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string EnterpriseName { get; set; }
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        public string StorerCode { get; set; }
        /// <summary>
        /// 业务Id
        /// </summary>
        public double? TransactionId { get; set; }
    }

    /// <summary>
    /// Supplier offered for blind receiving, together with its customers. CustomerDatas starts as
    /// an empty list, so callers can add to it without a null check.
    /// </summary>
    public class BlindCollectSupplierData
    {
        public double SupplierId { get; set; }
        public string SupplierCode { get; set; }
        public string SupplierName { get; set; }
        public List<CustomerData> CustomerDatas { get; set; } = new List<CustomerData>();
    }

    /// <summary>
    /// Customer reference held in BlindCollectSupplierData.CustomerDatas.
    /// </summary>
    public class CustomerData
    {
        public double CustomerId { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
    }

    /// <summary>
    /// PO detail line offered for receipt. NotReceiveQty is nullable, so null is distinct from 0
    /// and callers must handle both cases.
    /// </summary>
    public class POItemData
    {
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public double PODtlId { get; set; }
        public string LineNo { get; set; }
        public decimal? NotReceiveQty { get; set; }
    }

    /// <summary>
    /// Blind receiving request for one item under an ASN number. It names the warehouse, ASN type,
    /// transaction, PO detail ids, pallet, quantity, lot, serials, extension property and receiving
    /// location.
    /// </summary>
    public class BlindCollectAsnData
    {
        public double WarehouseId { get; set; }
        public string AsnNo { get; set; }
        public int AsnTypeValue { get; set; }
        public double TransactionId { get; set; }
        /// <summary>
        /// Starts as an empty list of PO detail ids.
        /// </summary>
        public List<double> PODetailIdList { get; set; } = new List<double>();
        public string ShipperCode { get; set; }
        public string SupplierCode { get; set; }
        public string OrderNo { get; set; }
        public double ItemId { get; set; }

        /// <summary>
        /// 托盘
        /// </summary>
        public string Lpn { get; set; }

        public decimal RecvQty { get; set; }

        /// <summary>
        /// Lot attributes for the received quantity. This property has no initialiser, so it is
        /// null unless the caller sets it.
        /// </summary>
        public LotData Lot { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<string> SNList { get; set; }

        /// <summary>
        /// Starts empty, while SNList above has no initialiser and stays null until assigned. Code
        /// that reads both lists needs different null handling for each.
        /// </summary>
        public List<PackingLabelSnData> SnLabelList { get; set; } = new List<PackingLabelSnData>();

        /// <summary>
        /// 产品扩展属性值
        /// </summary>
        public string ExtensionProp { get; set; }

        /// <summary>
        /// 项目属性
        /// </summary>
        public string ExtensionPropName { get; set; }

        /// <summary>
        /// 收货库位
        /// </summary>
        public string LocCode { get; set; }

        public bool IsEnable { get; set; }

        public string ProjectNo { get; set; }

        public string TaskNo { get; set; }
    }

    /// <summary>
    /// Serializable link between an ASN header/detail pair (AsnId, AsnDetailId) and an So
    /// header/detail pair (SoId, SoDtlId).
    /// </summary>
    [Serializable]
    public class AsnSoData
    {
        public double AsnId { get; set; }
        public double AsnDetailId { get; set; }
        public double SoId { get; set; }
        public double SoDtlId { get; set; }
    }

    /// <summary>
    /// Serializable scan result for bill receiving. It inherits item, ASN-line and lot fields from
    /// CollectDataBase and adds MPN check data. It repeats IsMpn, SummaryQty, SummaryRids and
    /// MpnList from ResLabelDataBase without sharing that base type.
    /// </summary>
    [Serializable]
    public class BillCollectData : CollectDataBase
    {
        public bool IsMpn { get; set; }
        public decimal SummaryQty { get; set; }
        public decimal SummaryRids { get; set; }
        public List<string> MpnList { get; set; } = new List<string>();
        /// <summary>
        /// Starts empty and holds further CollectDataBase entries attached to this scan. Because
        /// the element type is the base class, these entries carry no MPN fields of their own.
        /// </summary>
        public List<CollectDataBase> SnListData { get; set; } = new List<CollectDataBase>();
    }

    /// <summary>
    /// Bill receiving submission: warehouse, ASN number, shipping order numbers, target location
    /// and pallet, plus the scanned content grouped per scan. The list of scans starts empty.
    /// </summary>
    public class SubmitBillCollectData
    {
        public double WarehouseId { get; set; }
        /// <summary>
        /// 收货单号
        /// </summary>
        public string AsnNo { get; set; }
        /// <summary>
        /// 出货单号
        /// </summary>
        public string ShippingOrderNos { get; set; }
        /// <summary>
        /// 库位
        /// </summary>
        public string LocCode { get; set; }

        public string Lpn { get; set; }
        /// <summary>
        /// 扫描内容
        /// </summary>
        public List<SubmitBillCollectSnData> SubmitBillCollectSnDatas { get; set; } = new List<SubmitBillCollectSnData>();
    }

    /// <summary>
    /// One scanned code within a bill submission, with the serials derived from it. AsnDetailId is
    /// nullable, so a scan can be submitted without a chosen ASN line. SnList starts empty.
    /// </summary>
    public class SubmitBillCollectSnData
    {
        public double? AsnDetailId { get; set; }

        public string ScanSn { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public List<SnDataBase> SnList { get; set; } = new List<SnDataBase>();
    }


    /// <summary>
    /// Serializable result of a blind receipt against one ASN detail. RecQty is nullable while
    /// SnCount is not, so a missing quantity (null) and zero serials (0) read differently.
    /// </summary>
    [Serializable]
    public class BlindCollectData
    {
        public double AsnId { get; set; }
        public double AsnDetailId { get; set; }
        public decimal? RecQty { get; set; }
        public string RecLocCode { get; set; }
        public string RecLpn { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public decimal SnCount { get; set; }

    }

    /// <summary>
    /// Adds item identity to the LotData fields for a scanned code. BlindScanNoDetail builds on
    /// this class.
    /// </summary>
    public class ScanReturnData : LotData
    {
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
    }


    /// <summary>
    /// Serializable outcome of scanning one code in blind receiving. It holds the scanned text and
    /// the details found for it in SnData, which starts as an empty list.
    /// </summary>
    [Serializable]
    public class BlindScanNoData
    {
        public string ScanSn { get; set; }

        public List<BlindScanNoDetail> SnData { get; set; } = new List<BlindScanNoDetail>();
    }

    /// <summary>
    /// Detail for one Sn under a scanned code. It carries item, lot, unit, packaging rule, project
    /// and task, and ASN and order references. It also holds the received quantity (Qty) next to
    /// the total quantity (QtySet); neither value is derived from the other here.
    /// </summary>
    public class BlindScanNoDetail : ScanReturnData
    {
        public string Sn { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 包装规则ID
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        public double PackUnitId { get; set; }
        public string TaskNo { get; set; }
        public string ProjectNo { get; set; }

        /// <summary>
        /// 已收货数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 总数量
        /// </summary>
        public decimal QtySet { get; set; }

        /// <summary>
        /// 产品扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 产品扩展属性Id
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 出货单号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 送货单号
        /// </summary>
        public string AsnNo { get; set; }
    }

    /// <summary>
    /// Serializable blind receiving submission: warehouse, project, task, ASN number and type,
    /// transaction, So numbers, StoerCode, enterprise code, location, pallet and detail lines.
    /// </summary>
    [Serializable]
    public class BlindSubmitData
    {
        public double WarehouseId { get; set; }
        public string ProjectNo { get; set; }
        public string TaskNo { get; set; }
        public string AsnNo { get; set; }
        public int AsnTypeValue { get; set; }
        public double TransactionId { get; set; }
        public List<string> SoNos { get; set; } = new List<string>();
        public string StoerCode { get; set; }
        public string EnterpriseCode { get; set; }
        public string LocCode { get; set; }
        public string Lpn { get; set; }
        /// <summary>
        /// This list has no initialiser, unlike SoNos above, so DetailDatas is null until the
        /// caller assigns it.
        /// </summary>
        public List<SubmitDetailData> DetailDatas { get; set; }
    }
    /// <summary>
    /// A scanned code paired with the lower-level codes found under it. LowSns starts empty.
    /// </summary>
    public class BlindSubmitNoData
    {
        public string ScanSn { get; set; }
        public List<string> LowSns { get; set; } = new List<string>();
    }

    /// <summary>
    /// 送货单和标签
    /// </summary>
    public class LabelAndAsnDtl
    {
        public double AsnDtlId { get; set; }
        public string LineNo { get; set; }
        /// <summary>
        /// This list has no initialiser, so LabelIds is null until set.
        /// </summary>
        public List<double> LabelIds { get; set; }
    }

    /// <summary>
    /// Bill line shown during receiving, flattened from header, detail, item, lot and party fields.
    /// ExpectQty, UnReceiveQty and ReceiveQty are stored separately, so with ExpectQty 10 and
    /// ReceiveQty 4, UnReceiveQty reads 6 only if the filling code sets it to 6.
    /// </summary>
    public class CollectDetailData
    {
        public double BillId { get; set; }
        public string BillNo { get; set; }
        public string ShippingOrderNos { get; set; }
        public double BillDtlId { get; set; }
        public string LineNo { get; set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemSpecificationModel { get; set; }
        public string ItemExtPropName { get; set; }
        public string ItemManagerName { get; set; }
        public string LotCode { get; set; }
        public decimal ExpectQty { get; set; }
        public decimal UnReceiveQty { get; set; }
        public decimal ReceiveQty { get; set; }
        public bool IsDelivery { get; set; }
        public string BillType { get; set; }
        public string ItemUnitName { get; set; }
        public string SupplierName { get; set; }
        public string CustomerName { get; set; }
        public string EnterpriseName { get; set; }
        public int TobeRIDCount { get; set; }
        public string ShipperCode { get; set; }
        public string ProjectCode { get; set; }
        public string TaskNo { get; set; }
    }

    /// <summary>
    /// Label scan response that adds the full PackingLabel object to the common ResLabelDataBase
    /// fields.
    /// </summary>
    public class ResLabelData : ResLabelDataBase
    {
        public CYVIVO.Packages.ItemLabels.PackingLabel Label { get; set; }
    }

    /// <summary>
    /// Receipt by scanned labels for one ASN onto a location and pallet. ScanLabels has no
    /// initialiser and stays null until set.
    /// </summary>
    public class SubmitCollectAsnData
    {
        public double WarehouseId { get; set; }
        public string AsnNo { get; set; }
        public string LocCode { get; set; }
        public string Lpn { get; set; }
        public List<ScanLabelData> ScanLabels { get; set; }
    }

    /// <summary>
    /// Pairs a scanned text (ScanNo) with a label number (LabelNo).
    /// </summary>
    public class ScanLabelData
    {
        public string ScanNo { get; set; }
        public string LabelNo { get; set; }
    }

    /// <summary>
    /// Serializable scan-receiving state that extends StandardCollectScanOffData. It adds a pallet
    /// count, a type, the chosen LpnModel, a list of LpnModels that starts empty, and flags for
    /// LiKu and temporary-location receiving.
    /// </summary>
    [Serializable]
    public class DiskScanCollectData : StandardCollectScanOffData
    {
        /// <summary>
        /// 托数
        /// </summary>
        public decimal PalletQty { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// 手动建托选的料框型号（LpnType)
        /// </summary>
        public string LpnModel { get; set; }
        /// <summary>
        /// 料框型号Ids(多次执行使用的临时值)
        /// </summary>
        public List<string> LpnModels { get; set; } = new List<string>();
        /// <summary>
        /// 是否为立库
        /// </summary>
        public bool IsLiKu { get; set; }
        /// <summary>
        /// 是否在暂存库位收货
        /// </summary>
        public bool IsTempLoc { get; set; }
    }

    /// <summary>
    /// Serializable per-line settings for receiving one ASN detail: item, LiKu and
    /// temporary-location flags, a default LocCode and a SuggestLocCode.
    /// </summary>
    [Serializable]
    public class DiskAsnDetailData
    {
        /// <summary>
        /// 送货单行号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 产品ID
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 送货单明细
        /// </summary>
        public double AsnDetailId { get; set; }
        /// <summary>
        /// 是否为立库
        /// </summary>
        public bool IsLiKu { get; set; }
        /// <summary>
        /// 是否在暂存库位上架
        /// </summary>
        public bool IsTempLoc { get; set; }
        /// <summary>
        /// 存放默认库位
        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// 建议上架库位
        /// </summary>
        public string SuggestLocCode { get; set; }
    }

    /// <summary>
    /// 扫描收货和到货单位的提交
    /// </summary>
    [Serializable]
    public class DiskSubmmitData : DiskSubmmitBase
    {
        /// <summary>
        /// 送货单明细
        /// </summary>
        public double AsnDetailId { get; set; }
        /// <summary>
        /// 库位
        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// 汇总方式（手工建托1，扫描收货2）
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 是否扫描料框条码
        /// </summary>
        public bool IsScanDisk { get; set; }
    }

    /// <summary>
    /// Common fields of a label scan response: scan text, an optional SourceId, the extension
    /// property name and MPN check data.
    /// </summary>
    public class ResLabelDataBase
    {
        public string ScanNo { get; set; }
        public double? SourceId { get; set; }
        /// <summary>
        /// 产品扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 是否开启入库校验MPN
        /// </summary>
        public bool IsMpn { get; set; }
        /// <summary>
        /// SummaryQty and SummaryRids are filled by the caller. MpnList starts empty, so a response
        /// with IsMpn set but no MPNs reads as an empty list, not null.
        /// </summary>
        public decimal SummaryQty { get; set; }
        public decimal SummaryRids { get; set; }
        public List<string> MpnList { get; set; } = new List<string>();
    }

    /// <summary>
    /// Flat label scan response. It holds item, lot and quantity fields directly instead of the
    /// full label object used by ResLabelData.
    /// </summary>
    public class ResLabelDataNew : ResLabelDataBase
    {
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public string ItemSpecificationModel { get; set; }
        public string ItemExtProp { get; set; }
        public string LotAtt07 { get; set; }
        public string ProductBatch { get; set; }
        public string Lot { get; set; }
        public string No { get; set; }
        public decimal Qty { get; set; }
    }

    /// <summary>
    /// One receipt line posted against an ASN detail: quantity, receiving location by id and by
    /// code, pallet, lot, and the labels and serials. None of the three lists has an initialiser,
    /// so each stays null until assigned.
    /// </summary>
    public class CollectAsnDetailData
    {
        public double AsnId { get; set; }
        public double AsnDetailId { get; set; }
        public decimal RecQty { get; set; }
        public double RecStorageLocationId { get; set; }
        public string RecStorageLocationCode { get; set; }
        public string RecLpn { get; set; }
        public LotData Lot { get; set; }
        public List<CYVIVO.Packages.ItemLabels.PackageLabelData> PackageLabelList { get; set; }
        public List<string> SNList { get; set; }
        public List<PackingLabelSnData> SnLabelList { get; set; }
    }

    /// <summary>
    /// Shared shape for a scanned entry, built on LotData: No, quantity, item, ASN line, unit and
    /// packing data. ItemId, AsnDetailId and ItemPackRuleId are nullable, so an entry can lack an
    /// item, an ASN line or a packing rule.
    /// </summary>
    public class CollectDataBase : LotData
    {
        public string No { get; set; }
        public decimal Qty { get; set; }
        public double? ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemExtPropName { get; set; }
        public string AsnNo { get; set; }
        public string LineNo { get; set; }
        public double? AsnDetailId { get; set; }
        public string ItemUnitName { get; set; }
        public double? ItemPackRuleId { get; set; }
        public bool IsMixPack { get; set; }
        public string TopPackage { get; set; }
    }

    /// <summary>
    /// 扫描收货和到货单位的载入
    /// </summary>
    public partial class DiskSubmmitBase
    {
        /// <summary>
        /// The class is declared partial, so its members can be spread over more than one
        /// declaration. ScanSns starts empty.
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 料框条码
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 送货单号
        /// </summary>
        public string AsnNo { get; set; }
        /// <summary>
        /// 料框型号
        /// </summary>
        public string LpnModel { get; set; }
        /// <summary>
        /// 扫描内容
        /// </summary>
        public List<SnData> ScanSns { get; set; } = new List<SnData>();
    }

    /// <summary>
    /// Putaway task built on TaskData. It adds ASN reference, putaway type, order type, item
    /// management flags, serial quantity, packaging rule and the list of entries to put away, which
    /// starts empty.
    /// </summary>
    public class GroundingTaskData : TaskData
    {
        /// <summary>
        /// 关系方
        /// </summary>
        public string RelevantParty { get; set; }
        /// <summary>
        /// 送货单号
        /// </summary>
        public string AsnNo { get; set; }
        /// <summary>
        /// 送货单行号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 上架方式
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string OrderType { get; set; }
        /// <summary>
        /// 产品扩展属性
        /// </summary>
        public string ExtensionProperty { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }
        public double? SupplierId { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public bool IsBatch { get; set; }
        /// <summary>
        /// SN
        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// 是否库位管理
        /// </summary>
        public bool IsLocation { get; set; }
        /// <summary>
        /// SN数量
        /// </summary>
        public decimal SerialQty { get; set; }
        /// <summary>
        /// 包装规则
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        /// <summary>
        /// 制令单上架list
        /// </summary>
        public List<GroundingSnData> GroundingSnList { get; set; } = new List<GroundingSnData>();
    }

    /// <summary>
    /// One No/Sn entry within a putaway task, with its item, lot, ASN line and target warehouse,
    /// location and pallet. WarehouseId and LocationId are nullable, so an entry can carry no
    /// target yet.
    /// </summary>
    public class GroundingSnData
    {
        /// <summary>
        /// No
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// sn 
        /// </summary>
        public string Sn { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 料号
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string ItemSpecificationModel { get; set; }
        /// <summary>
        /// 管理分类
        /// </summary>
        public string ItemManagerName { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 项目料号
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }
        public string AsnNo { get; set; }
        public string AsnDtlLineNo { get; set; }
        /// <summary>
        /// 仓库
        /// </summary>
        public double? WarehouseId { get; set; }
        /// <summary>
        /// 库位
        /// </summary>
        public double? LocationId { get; set; }
        /// <summary>
        /// 库位Code
        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// Lpn
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 打印标签按照扫描顺序
        /// </summary>
        public bool IsSequence { get; set; }

        /// <summary>
        /// 是否库位
        /// </summary>
        public bool IsLocation { get; set; }
        /// <summary>
        /// A second location pair beside LocationId and LocCode. The two pairs are set
        /// independently of each other.
        /// </summary>
        public string RecLocCode { get; set; }
        public string RecLocName { get; set; }
    }

    /// <summary>
    /// Adds no members to SubmitTaskData, so it carries exactly the fields of its base type.
    /// </summary>
    public class GroundingData : SubmitTaskData
    {
    }

    /// <summary>
    /// Item setup for stock initialisation: item identity, flags for extension property, lot and
    /// serial handling, and the extension property definitions, which start as an empty list.
    /// </summary>
    public class ScanOnhandInitItemData
    {
        /// <summary>
        /// 产品Id
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 产品料号
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 是否有项目料号
        /// </summary>
        public bool IsHasItemExtProp { get; set; }
        /// <summary>
        /// 是否有批次
        /// </summary>
        public bool IsBatch { get; set; }
        /// <summary>
        /// 是否有SN
        /// </summary>
        public bool IsSerialNumber { get; set; }

        public List<InitItemExtPropData> ItemExtPropDatas { get; set; } = new List<InitItemExtPropData>();
    }
    
    /// <summary>
    /// One extension property definition offered for an item. The chosen value is kept as a string
    /// in ItemExtPropValue, while DefinitionId is a double.
    /// </summary>
    public class InitItemExtPropData
    {
        /// <summary>
        /// Id
        /// </summary>
        public double DefinitionId { get; set; }
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string DefinitionName { get; set; }
        /// <summary>
        /// 扩展属性值ID
        /// </summary>
        public string ItemExtPropValue { get; set; }
    }

    /// <summary>
    /// One stock initialisation entry: warehouse, location, item, extension property, lot, pallet,
    /// state, StoerCode, project, task, quantity, serial options and label counts. GenerateQty is
    /// an int, while LabelQty and MantissaLabelQty are decimals.
    /// </summary>
    public class SubmitInvOnhandInitData
    {
        /// <summary>
        /// 仓库号
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 库位ID
        /// </summary>
        public double LocId { get; set; }
        /// <summary>
        /// 库位Code
        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// 产品ID
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 项目料号
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 项目料号名称
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 托码
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public OnhandState OnhandState { get; set; }
        /// <summary>
        /// 货主
        /// code
        /// </summary>
        public string StoerCode { get; set; }
        /// <summary>
        /// 项目
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 任务
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }
        /// <summary>
        /// 是否收集SN
        /// </summary>
        public bool IsCollectSn { get; set; }
        /// <summary>
        /// 是否生成SN
        /// </summary>
        public bool IsGenerateSn { get; set; }
        /// <summary>
        /// 生成数量
        /// </summary>
        public int GenerateQty { get; set; }

        /// <summary>
        /// 标签数量
        /// </summary>
        public decimal LabelQty { get; set; }

        /// <summary>
        /// 尾数标签数量
        /// </summary>
        public decimal MantissaLabelQty { get; set; }

        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch { get; set; }
    }
    
    /// <summary>
    /// 需要审核的Asn
    /// </summary>
    [Serializable]
    public class NeedAuditAsnData
    {
        public double AsnId { get; set; }
        public string AsnNo { get; set; }
        public OrderType OrderType { get; set; }
        /// <summary>
        /// Defaults to false, so an ASN counts as not needing audit until a caller sets this flag.
        /// </summary>
        public bool NeedAudit { get; set; } = false;
    }

    /// <summary>
    /// Summary row for an ASN with receipt still open. Dates are kept as strings, and an int
    /// Priority sits beside the PriorityType string.
    /// </summary>
    public class NotCollectAsnData
    {
        public double AsnId { get; set; }
        public string AsnNo { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
        public decimal NotCollectQty { get; set; }
        public string OrderType { get; set; }
        public string PriorityType { get; set; }
        public string ReleaseDate { get; set; }
        public bool IsDelivery { get; set; }
        public bool IsCollectByDelivery { get; set; }
        public string CreateByName { get; set; }
        public string CreateDate { get; set; }
        public int Priority { get; set; }
    }
}
