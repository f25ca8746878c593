/*
 * Holds one ASN detail line as plain auto-properties with no behavior. It covers expected and
 * received quantities, lot attributes, inspection and grounding state, storage locations,
 * purchase-order references and ERP warehouse references. Most references come as an Id and Code
 * pair. Nothing in the class keeps the two in step, so whoever fills the object must set both.
 */
using System;
using CYVIVO.Common;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.ZalreFen.Datas
{
    public class AsnDetailInfo
    {
        /// <summary>
        /// Identifiers in this class are stored as double, and a new object reads 0 for every
        /// non-nullable id until a caller assigns it.
        /// </summary>
        public double Id { get; set; }

        public string LineNo { get; set; }

        public string SourceKey { get; set; }

        /// <summary>
        /// ExpectQty is non-nullable and starts at 0, while ActualQty is nullable, so a reader can
        /// tell a quantity that was never recorded (null) from a recorded 0.
        /// </summary>
        public decimal ExpectQty { get; set; }

        public decimal? ActualQty { get; set; }

        public DateTime? CollectDate { get; set; }

        /// <summary>
        /// GroundingQty and UnGroundingQty are stored separately; nothing here derives either one
        /// from the other or from ActualQty.
        /// </summary>
        public decimal GroundingQty { get; set; }

        public decimal UnGroundingQty { get; set; }

        public decimal? Volume { get; set; }
        public decimal? GrossWeight { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Amount { get; set; }
        public bool IsFrozen { get; set; }
        public string FrozenReason { get; set; }
        public bool IsEncodingDisk { get; set; }
        public string OrderNo { get; set; }

        public string OrderLineNo { get; set; }

        public string ChildWo { get; set; }

        public string Lpn { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// IsReturnSourceLot has three states: true, false, and null when unset. A test on it needs
        /// an explicit comparison or GetValueOrDefault.
        /// </summary>
        public bool? IsReturnSourceLot { get; set; }

        public double? SourceLotId { get; set; }

        public string SourceLotCode { get; set; }

        /// <summary>
        /// The LotAtt fields mix DateTime, decimal and string types and are kept exactly as
        /// assigned, with no parsing or conversion here.
        /// </summary>
        public DateTime? LotAtt01 { get; set; }
        public DateTime? LotAtt02 { get; set; }
        public string LotAtt04 { get; set; }
        public decimal? LotAtt05 { get; set; }
        public string LotAtt06 { get; set; }
        public string LotAtt07 { get; set; }
        public string LotAtt08 { get; set; }
        public string LotAtt09 { get; set; }
        public string LotAtt10 { get; set; }
        public string LotAtt11 { get; set; }
        public DateTime? LotAtt12 { get; set; }
        /// <summary>
        /// The qualified, unqualified and destructive-sample quantities are all nullable and are
        /// not checked against ActualQty.
        /// </summary>
        public decimal? QualifiedQty { get; set; }
        public decimal? UnQualifiedQty { get; set; }
        public decimal? SampleDestructQty { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// AsnState is non-nullable, so an unset object reports the enum's zero value, whereas
        /// InspectionResult stays null until assigned.
        /// </summary>
        public AsnState AsnState { get; set; }
        public InspectionResult? InspectionResult { get; set; }


        public double ReceiveStorageLocationId { get; set; }

        public string ReceiveStorageLocationCode { get; set; }

        public double ItemPackageRuleId { get; set; }

        public string ItemPackageRuleCode { get; set; }

        public double? PurchaseOrderId { get; set; }

        public string PurchaseOrderNo { get; set; }

        public double? PurchaseOrderDetailId { get; set; }

        public string PurchaseOrderDetailLineNo { get; set; }

        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public ProcessMode? QuaInspectionProcess { get; set; }

        public double? PlanStorageLocationId { get; set; }

        public string PlanStorageLocationCode { get; set; }

        public double? GroudingStorageLocationId { get; set; }

        public string GroudingStorageLocationCode { get; set; }

        public double ItemPackageRuleDetailId { get; set; }

        public string PackRuleDetailUnitCode { get; set; }

        /// <summary>
        /// QuaInspectionState is non-nullable like AsnState and defaults to the enum's zero value,
        /// unlike the nullable QuaInspectionProcess above.
        /// </summary>
        public QuaInspectionState QuaInspectionState { get; set; }

        public string ItemExtPropName { get; set; }
        public string ItemExtProp { get; set; }

        public bool IsNeedIqc { get; set; }

        /// <summary>
        /// 条码包装数量
        /// </summary>
        public decimal ItemPackQty { get; set; }

        public DateTime? CloseTime { get; set; }

        /// <summary>
        /// The Purchase-prefixed quantities repeat the quantity fields in the purchase unit; only
        /// PurchaseExpectQty is non-nullable and starts at 0.
        /// </summary>
        public decimal PurchaseExpectQty { get; set; }

        public decimal? PurchaseActualQty { get; set; }

        public decimal? PurchaseQualifiedQty { get; set; }

        public decimal? UnPurchaseQualifiedQty { get; set; }

        public string PurchaseUnit { get; set; }

        /// <summary>
        /// ConvertFigre, Numerator and Denominator are stored independently, and no conversion
        /// between purchase and stock quantities is computed in this class.
        /// </summary>
        public decimal ConvertFigre { get; set; }
        public decimal? Numerator { get; set; }
        public decimal? Denominator { get; set; }

        public double? ToErpWarehouseId { get; set; }
        public string ToErpWarehouseCode { get; set; }
        public double? SourceErpWarehouseId { get; set; }
        public string SourceErpWarehouseCode { get; set; }
        public string SoNo { get; set; }
        public string SoDtlLineNo { get; set; }
        public bool IsGift { get; set; }
    }
}
