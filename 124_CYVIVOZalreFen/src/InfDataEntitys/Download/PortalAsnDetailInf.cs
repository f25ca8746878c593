/*
 * Describes one detail row of a portal ASN receipt, held in a download interface table. Each field
 * is registered as a static managed property, and a CLR wrapper reads and writes that field only
 * through the registered descriptor. The row is attached to its PortalAsnInf header by a
 * parent-type reference stored as a string id. The PortalAsnInf entity property is registered over
 * that same id. Quantities are kept twice, in a primary unit and in a purchase unit, next to a
 * conversion rate, a numerator and a denominator, but the class computes none of them from the
 * others. Rules such as MinValue, MaxLength and Required are declared as attributes, and the
 * wrappers add no checks beyond calling SetProperty.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Receipt;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
    /// <summary>
    /// 门户ASN收货明细中间表
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("门户ASN收货明细中间表")]
    public class PortalAsnDetailInf : DownloadBaseEntity
    {
        #region Property
        /// <summary>
        /// 门户ASN中间表
        /// </summary>
        [Label("门户ASN中间表")]
        public static readonly IRefIdProperty PortalAsnInfIdProperty = P<PortalAsnDetailInf>.RegisterRefId(e => e.PortalAsnInfId, ReferenceType.Parent);

        /// <summary>
        /// 门户ASN中间表
        /// </summary>
        [Label("门户ASN中间表")]
        public string PortalAsnInfId
        {
            // Reads the parent link as a string id. GetRefId returns an untyped value, and the
            // cast matches the string type the id was registered with; a null id comes back as
            // null rather than throwing. Because the reference is declared as Parent, this id is
            // what places the row under its PortalAsnInf header.
            get { return (string)GetRefId(PortalAsnInfIdProperty); }
            // Assigning the id alone changes which header the row belongs to. PortalAsnInfProperty
            // is registered over this same id property, so the id and the entity are two views of
            // one reference and either may be set.
            set { SetRefId(PortalAsnInfIdProperty, value); }
        }

        /// <summary>
        /// 门户ASN中间表
        /// </summary>
        public static readonly RefEntityProperty<PortalAsnInf> PortalAsnInfProperty = P<PortalAsnDetailInf>.RegisterRef(e => e.PortalAsnInf, PortalAsnInfIdProperty);

        /// <summary>
        /// 门户ASN中间表
        /// </summary>
        public PortalAsnInf PortalAsnInf
        {
            // Returns the header entity resolved through PortalAsnInfIdProperty, the same
            // reference that PortalAsnInfId exposes as a bare string.
            get { return GetRefEntity(PortalAsnInfProperty); }
            // Setting an entity here goes through SetRefEntity on the reference shared with
            // PortalAsnInfId, so the caller does not have to keep a separate id field in step.
            set { SetRefEntity(PortalAsnInfProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<PortalAsnDetailInf>.Register(e => e.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public string LineNo
        {
            // The line number is held as a string, so any ordering by it is text ordering: "10"
            // sorts before "9" unless the values are padded to the same width.
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 来源主键
        /// </summary>
        [Label("来源主键")]
        public static readonly Property<string> SourceKeyProperty = P<PortalAsnDetailInf>.Register(e => e.SourceKey);

        /// <summary>
        /// 来源主键
        /// </summary>
        [Label("来源主键")]
        public string SourceKey
        {
            // The source key is free text with no length limit declared on its registered
            // property, unlike the order and lot fields that carry MaxLength(80).
            get { return this.GetProperty(SourceKeyProperty); }
            set { this.SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// 预期数量(主)
        /// </summary>
        [Label("预期数量(主)")]
        [MinValue(0)]
        public static readonly Property<decimal> ExpectQtyProperty = P<PortalAsnDetailInf>.Register(e => e.ExpectQty);

        /// <summary>
        /// 预期数量(主)
        /// </summary>
        [Label("预期数量(主)")]
        [MinValue(0)]
        public decimal ExpectQty
        {
            // The expected quantity in the primary unit is a non-nullable decimal, so the row
            // always carries a value for it. MinValue(0) on both the descriptor and the wrapper
            // declares negatives out of range, while the setter itself only forwards to
            // SetProperty.
            get { return this.GetProperty(ExpectQtyProperty); }
            set { this.SetProperty(ExpectQtyProperty, value); }
        }

        /// <summary>
        /// 实到数量(主)
        /// </summary>
        [Label("实到数量(主)")]
        [MinValue(0)]
        public static readonly Property<decimal?> ActualQtyProperty = P<PortalAsnDetailInf>.Register(e => e.ActualQty);

        /// <summary>
        /// 实到数量(主)
        /// </summary>
        [Label("实到数量(主)")]
        [MinValue(0)]
        public decimal? ActualQty
        {
            // The actual quantity is nullable, so a row can leave it unrecorded, which is separate
            // from a recorded zero. MinValue(0) is declared here as well, so any recorded arrival
            // must be zero or more.
            get { return this.GetProperty(ActualQtyProperty); }
            set { this.SetProperty(ActualQtyProperty, value); }
        }

        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> CollectDateProperty = P<PortalAsnDetailInf>.Register(e => e.CollectDate);

        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public DateTime? CollectDate
        {
            // The receipt date is nullable, and nothing in the class sets it from the quantities.
            // A row with an actual quantity may therefore still have no date.
            get { return this.GetProperty(CollectDateProperty); }
            set { this.SetProperty(CollectDateProperty, value); }
        }

        /// <summary>
        /// 已上架数(主)
        /// </summary>
        [Label("已上架数(主)")]
        public static readonly Property<decimal> GroundingQtyProperty = P<PortalAsnDetailInf>.Register(e => e.GroundingQty);

        /// <summary>
        /// 已上架数(主)
        /// </summary>
        [Label("已上架数(主)")]
        public decimal GroundingQty
        {
            // The put-away quantity is non-nullable. Unlike the expected and actual quantities, it
            // has no MinValue attribute, so no lower bound is declared for it here.
            get { return this.GetProperty(GroundingQtyProperty); }
            set { this.SetProperty(GroundingQtyProperty, value); }
        }

        /// <summary>
        /// 未上架数(主)
        /// </summary>
        [Label("未上架数(主)")]
        public static readonly Property<decimal> UnGroundingQtyProperty = P<PortalAsnDetailInf>.Register(e => e.UnGroundingQty);

        /// <summary>
        /// 未上架数(主)
        /// </summary>
        [Label("未上架数(主)")]
        public decimal UnGroundingQty
        {
            // The not-yet-put-away quantity is stored, not computed, and the class does not derive
            // it from ActualQty and GroundingQty. If the three are to agree, say an actual of 10
            // with 6 put away, the writer must store 4 here itself.
            get { return this.GetProperty(UnGroundingQtyProperty); }
            set { this.SetProperty(UnGroundingQtyProperty, value); }
        }

        /// <summary>
        /// 体积(CM³)
        /// </summary>
        [Label("体积(CM³)")]
        [MinValue(0)]
        public static readonly Property<decimal?> VolumeProperty = P<PortalAsnDetailInf>.Register(e => e.Volume);

        /// <summary>
        /// 体积(CM³)
        /// </summary>
        [Label("体积(CM³)")]
        [MinValue(0)]
        public decimal? Volume
        {
            // Volume is labelled in cubic centimetres, is nullable, and is declared non-negative.
            // Its unit differs from gross weight in kilograms and net weight in grams, so
            // comparing these fields needs a unit conversion.
            get { return this.GetProperty(VolumeProperty); }
            set { this.SetProperty(VolumeProperty, value); }
        }

        /// <summary>
        /// 毛重(KG)
        /// </summary>
        [Label("毛重(KG)")]
        [MinValue(0)]
        public static readonly Property<decimal?> GrossWeightProperty = P<PortalAsnDetailInf>.Register(e => e.GrossWeight);

        /// <summary>
        /// 毛重(KG)
        /// </summary>
        [Label("毛重(KG)")]
        [MinValue(0)]
        public decimal? GrossWeight
        {
            // Gross weight is labelled in kilograms while Weight is labelled in grams. A 1.5 kg
            // gross weight next to a 1200 g net weight is consistent, even though the raw numbers
            // 1.5 and 1200 look reversed.
            get { return this.GetProperty(GrossWeightProperty); }
            set { this.SetProperty(GrossWeightProperty, value); }
        }

        /// <summary>
        /// 净重(G)
        /// </summary>
        [Label("净重(G)")]
        [MinValue(0)]
        public static readonly Property<decimal?> WeightProperty = P<PortalAsnDetailInf>.Register(e => e.Weight);

        /// <summary>
        /// 净重(G)
        /// </summary>
        [Label("净重(G)")]
        [MinValue(0)]
        public decimal? Weight
        {
            // Net weight in grams is nullable, so an absent value is distinct from zero, and
            // MinValue(0) excludes negatives.
            get { return this.GetProperty(WeightProperty); }
            set { this.SetProperty(WeightProperty, value); }
        }

        /// <summary>
        /// 金额(CNY)
        /// </summary>
        [Label("金额(CNY)")]
        [MinValue(0)]
        public static readonly Property<decimal?> AmountProperty = P<PortalAsnDetailInf>.Register(e => e.Amount);

        /// <summary>
        /// 金额(CNY)
        /// </summary>
        [Label("金额(CNY)")]
        [MinValue(0)]
        public decimal? Amount
        {
            // Amount is labelled in CNY and declared non-negative. Using decimal keeps currency
            // values exact where a binary floating type would round, for example 0.1 plus 0.2.
            get { return this.GetProperty(AmountProperty); }
            set { this.SetProperty(AmountProperty, value); }
        }

        /// <summary>
        /// 是否冻结
        /// </summary>
        [Label("是否冻结")]
        public static readonly Property<bool> IsFrozenProperty = P<PortalAsnDetailInf>.Register(e => e.IsFrozen);

        /// <summary>
        /// 是否冻结
        /// </summary>
        [Label("是否冻结")]
        public bool IsFrozen
        {
            // The frozen flag is a plain bool, so every row is either frozen or not. FrozenReason
            // is a separate field, and this setter does not clear it when the flag is turned off.
            get { return this.GetProperty(IsFrozenProperty); }
            set { this.SetProperty(IsFrozenProperty, value); }
        }

        /// <summary>
        /// 冻结原因
        /// </summary>
        [MaxLength(2000)]
        [Label("冻结原因")]
        public static readonly Property<string> FrozenReasonProperty = P<PortalAsnDetailInf>.Register(e => e.FrozenReason);

        /// <summary>
        /// 冻结原因
        /// </summary>
        [Label("冻结原因")]
        public string FrozenReason
        {
            // The 2000-character cap on the freeze reason is declared on the registered property
            // rather than on this wrapper, so it travels with the descriptor wherever the
            // framework inspects it.
            get { return this.GetProperty(FrozenReasonProperty); }
            set { this.SetProperty(FrozenReasonProperty, value); }
        }

        /// <summary>
        /// 是否码盘
        /// </summary>
        [Label("是否码盘")]
        public static readonly Property<bool> IsEncodingDiskProperty = P<PortalAsnDetailInf>.Register(e => e.IsEncodingDisk);

        /// <summary>
        /// 是否码盘
        /// </summary>
        [Label("是否码盘")]
        public bool IsEncodingDisk
        {
            // The pallet-building flag is a non-nullable bool and has no link to the Lpn field
            // below.
            get { return this.GetProperty(IsEncodingDiskProperty); }
            set { this.SetProperty(IsEncodingDiskProperty, value); }
        }

        /// <summary>
        /// 相关订单号
        /// </summary>
        [Label("相关订单号")]
        [MaxLength(80)]
        public static readonly Property<string> OrderNoProperty = P<PortalAsnDetailInf>.Register(e => e.OrderNo);

        /// <summary>
        /// 相关订单号
        /// </summary>
        [Label("相关订单号")]
        public string OrderNo
        {
            // The related order number has an 80-character cap on its descriptor. Together with
            // OrderLineNo it names an order line as text, separately from the PurchaseOrderId and
            // PurchaseOrderNo fields further down.
            get { return this.GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 相关订单行号
        /// </summary>
        [Label("相关订单行号")]
        [MaxLength(80)]
        public static readonly Property<string> OrderLineNoProperty = P<PortalAsnDetailInf>.Register(e => e.OrderLineNo);

        /// <summary>
        /// 相关订单行号
        /// </summary>
        [Label("相关订单行号")]
        public string OrderLineNo
        {
            // The order line number is text with the same 80-character cap. Nothing here checks it
            // against OrderNo, so a line number can be stored without an order number.
            get { return this.GetProperty(OrderLineNoProperty); }
            set { this.SetProperty(OrderLineNoProperty, value); }
        }

        /// <summary>
        /// 子工单号
        /// </summary>
        [Label("子工单号")]
        public static readonly Property<string> ChildWoProperty = P<PortalAsnDetailInf>.Register(e => e.ChildWo);

        /// <summary>
        /// 子工单号
        /// </summary>
        [Label("子工单号")]
        public string ChildWo
        {
            // The child work order number has no length cap declared, unlike the neighbouring
            // order fields.
            get { return this.GetProperty(ChildWoProperty); }
            set { this.SetProperty(ChildWoProperty, value); }
        }

        /// <summary>
        /// 收货LPN
        /// </summary>
        [Label("收货LPN")]
        [MaxLength(80)]
        public static readonly Property<string> LpnProperty = P<PortalAsnDetailInf>.Register(e => e.Lpn);

        /// <summary>
        /// 收货LPN
        /// </summary>
        [Label("收货LPN")]
        public string Lpn
        {
            // The receiving LPN has an 80-character cap. It is a plain string and holds no
            // reference to a pallet or container entity.
            get { return this.GetProperty(LpnProperty); }
            set { this.SetProperty(LpnProperty, value); }
        }

        /// <summary>
        /// 物料批次号
        /// </summary>
        [Label("物料批次号")]
        [MaxLength(80)]
        public static readonly Property<string> LotProperty = P<PortalAsnDetailInf>.Register(e => e.Lot);

        /// <summary>
        /// 物料批次号
        /// </summary>
        [Label("物料批次号")]
        public string Lot
        {
            // The material lot number has an 80-character cap. It is separate from SourceLotCode,
            // which is the code paired with SourceLotId.
            get { return this.GetProperty(LotProperty); }
            set { this.SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 原批次退
        /// </summary>
        [Label("原批次退")]
        public static readonly Property<bool?> IsReturnSourceLotProperty = P<PortalAsnDetailInf>.Register(e => e.IsReturnSourceLot);

        /// <summary>
        /// 原批次退
        /// </summary>
        [Label("原批次退")]
        public bool? IsReturnSourceLot
        {
            // Return-to-original-lot is a nullable bool with three states: true, false and unset.
            // Readers must handle null, for example with GetValueOrDefault().
            get { return this.GetProperty(IsReturnSourceLotProperty); }
            set { this.SetProperty(IsReturnSourceLotProperty, value); }
        }

        /// <summary>
        /// 批次号Id
        /// </summary>
        [Label("批次号Id")]
        public static readonly Property<double?> SourceLotIdProperty = P<PortalAsnDetailInf>.Register(e => e.SourceLotId);

        /// <summary>
        /// 批次号Id
        /// </summary>
        [Label("批次号Id")]
        public double? SourceLotId
        {
            // The lot id is a nullable double paired with SourceLotCode. The two are set
            // independently, so an id can exist without a code and the reverse. A double holds
            // whole-number ids exactly only up to 2^53.
            get { return this.GetProperty(SourceLotIdProperty); }
            set { this.SetProperty(SourceLotIdProperty, value); }
        }

        /// <summary>
        /// 批次号编码
        /// </summary>
        [Label("批次号编码")]
        public static readonly Property<string> SourceLotCodeProperty = P<PortalAsnDetailInf>.Register(e => e.SourceLotCode);

        /// <summary>
        /// 批次号编码
        /// </summary>
        [Label("批次号编码")]
        public string SourceLotCode
        {
            // The code for the lot whose id is SourceLotId is free text with no declared length
            // limit.
            get { return this.GetProperty(SourceLotCodeProperty); }
            set { this.SetProperty(SourceLotCodeProperty, value); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> LotAtt01Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt01);

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public DateTime? LotAtt01
        {
            // The production date is a nullable DateTime. The class does not compare it with
            // LotAtt02, so a production date later than the expiry date is not rejected here.
            get { return this.GetProperty(LotAtt01Property); }
            set { this.SetProperty(LotAtt01Property, value); }
        }

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> LotAtt02Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt02);

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public DateTime? LotAtt02
        {
            // The expiry date is nullable, and this class does not compute any shelf life from
            // LotAtt01.
            get { return this.GetProperty(LotAtt02Property); }
            set { this.SetProperty(LotAtt02Property, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt04Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt04);

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public string LotAtt04
        {
            // The production batch has an 80-character cap on its descriptor, the same as Lot, but
            // the two are stored independently.
            get { return this.GetProperty(LotAtt04Property); }
            set { this.SetProperty(LotAtt04Property, value); }
        }

        /// <summary>
        /// 批次属性05
        /// </summary>
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt05);

        /// <summary>
        /// 批次属性05
        /// </summary>
        [Label("批次属性05")]
        public decimal? LotAtt05
        {
            // Lot attribute 05 is a nullable decimal, unlike the string-typed attributes 06 to 11
            // that follow it.
            get { return this.GetProperty(LotAtt05Property); }
            set { this.SetProperty(LotAtt05Property, value); }
        }

        /// <summary>
        /// 批次属性06
        /// </summary>
        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt06);

        /// <summary>
        /// 批次属性06
        /// </summary>
        [Label("批次属性06")]
        public string LotAtt06
        {
            // Lot attribute 06 is text with no declared length cap, whereas 07 through 10 each
            // carry MaxLength(80).
            get { return this.GetProperty(LotAtt06Property); }
            set { this.SetProperty(LotAtt06Property, value); }
        }

        /// <summary>
        /// 批次属性07
        /// </summary>
        [Label("批次属性07")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt07Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt07);

        /// <summary>
        /// 批次属性07
        /// </summary>
        [Label("批次属性07")]
        public string LotAtt07
        {
            // Lot attribute 07 has an 80-character limit declared on its descriptor.
            get { return this.GetProperty(LotAtt07Property); }
            set { this.SetProperty(LotAtt07Property, value); }
        }

        /// <summary>
        /// 批次属性08
        /// </summary>
        [Label("批次属性08")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt08Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt08);

        /// <summary>
        /// 批次属性08
        /// </summary>
        [Label("批次属性08")]
        public string LotAtt08
        {
            // Lot attribute 08 also has an 80-character limit declared on its descriptor.
            get { return this.GetProperty(LotAtt08Property); }
            set { this.SetProperty(LotAtt08Property, value); }
        }

        /// <summary>
        /// 批次属性09
        /// </summary>
        [Label("批次属性09")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt09Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt09);

        /// <summary>
        /// 批次属性09
        /// </summary>
        [Label("批次属性09")]
        public string LotAtt09
        {
            // Lot attribute 09 has an 80-character limit declared on its descriptor.
            get { return this.GetProperty(LotAtt09Property); }
            set { this.SetProperty(LotAtt09Property, value); }
        }

        /// <summary>
        /// 批次属性10
        /// </summary>
        [Label("批次属性10")]
        [MaxLength(80)]
        public static readonly Property<string> LotAtt10Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt10);

        /// <summary>
        /// 批次属性10
        /// </summary>
        [Label("批次属性10")]
        public string LotAtt10
        {
            // Lot attribute 10 is the last of the lot attributes with an 80-character cap.
            get { return this.GetProperty(LotAtt10Property); }
            set { this.SetProperty(LotAtt10Property, value); }
        }

        /// <summary>
        /// 批次属性11
        /// </summary>
        [Label("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt11);

        /// <summary>
        /// 批次属性11
        /// </summary>
        [Label("批次属性11")]
        public string LotAtt11
        {
            // Lot attribute 11 is text with no declared cap, like attribute 06.
            get { return this.GetProperty(LotAtt11Property); }
            set { this.SetProperty(LotAtt11Property, value); }
        }

        /// <summary>
        /// 批次属性12
        /// </summary>
        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<PortalAsnDetailInf>.Register(e => e.LotAtt12);

        /// <summary>
        /// 批次属性12
        /// </summary>
        [Label("批次属性12")]
        public DateTime? LotAtt12
        {
            // Lot attribute 12 is a nullable date. Together with LotAtt01 and LotAtt02, it is one
            // of the three date-typed lot attributes.
            get { return this.GetProperty(LotAtt12Property); }
            set { this.SetProperty(LotAtt12Property, value); }
        }

        /// <summary>
        /// 合格数量(主)
        /// </summary>
        [Label("合格数量(主)")]
        public static readonly Property<decimal?> QualifiedQtyProperty = P<PortalAsnDetailInf>.Register(e => e.QualifiedQty);

        /// <summary>
        /// 合格数量(主)
        /// </summary>
        [Label("合格数量(主)")]
        public decimal? QualifiedQty
        {
            // The qualified quantity in the primary unit is nullable and has no MinValue. It is
            // stored next to UnQualifiedQty rather than derived from it. With an actual of 10 and
            // 2 rejected, a writer that wants the figures to agree stores 8 here.
            get { return this.GetProperty(QualifiedQtyProperty); }
            set { this.SetProperty(QualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数(主)
        /// </summary>
        [Label("不合格数(主)")]
        public static readonly Property<decimal?> UnQualifiedQtyProperty = P<PortalAsnDetailInf>.Register(e => e.UnQualifiedQty);

        /// <summary>
        /// 不合格数(主)
        /// </summary>
        [Label("不合格数(主)")]
        public decimal? UnQualifiedQty
        {
            // The unqualified quantity is nullable and paired with QualifiedQty. Neither value is
            // checked against ActualQty in this class.
            get { return this.GetProperty(UnQualifiedQtyProperty); }
            set { this.SetProperty(UnQualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 样本破坏数
        /// </summary>
        [Label("样本破坏数")]
        public static readonly Property<decimal?> SampleDestructQtyProperty = P<PortalAsnDetailInf>.Register(e => e.SampleDestructQty);

        /// <summary>
        /// 样本破坏数
        /// </summary>
        [Label("样本破坏数")]
        public decimal? SampleDestructQty
        {
            // The sample-destruction count is nullable and kept separate from both the qualified
            // and unqualified counts. Its sum with them is not checked here.
            get { return this.GetProperty(SampleDestructQtyProperty); }
            set { this.SetProperty(SampleDestructQtyProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<PortalAsnDetailInf>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public string Remark
        {
            // The free-text remark has a 2000-character cap, declared on the descriptor only.
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<PortalAsnDetailInf>.Register(e => e.AsnState);

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public AsnState AsnState
        {
            // The line state is a non-nullable AsnState, so the row always holds some state value.
            // This class does not move a row between states; it only stores the value.
            get { return this.GetProperty(AsnStateProperty); }
            set { this.SetProperty(AsnStateProperty, value); }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<PortalAsnDetailInf>.Register(e => e.InspectionResult);

        /// <summary>
        /// 检验结果
        /// </summary>
        [Label("检验结果")]
        public InspectionResult? InspectionResult
        {
            // The inspection result is nullable, so a line can carry no result at all, distinct
            // from any InspectionResult value.
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 收货库位Id
        /// </summary>
        [Label("收货库位Id")]
        public static readonly Property<double> ReceiveStorageLocationIdProperty = P<PortalAsnDetailInf>.Register(e => e.ReceiveStorageLocationId);

        /// <summary>
        /// 收货库位Id
        /// </summary>
        [Label("收货库位Id")]
        public double ReceiveStorageLocationId
        {
            // The receiving location id is a non-nullable double. Unlike PlanStorageLocationId and
            // GroudingStorageLocationId, it cannot be left null.
            get { return this.GetProperty(ReceiveStorageLocationIdProperty); }
            set { this.SetProperty(ReceiveStorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 收货库位编码
        /// </summary>
        [Label("收货库位编码")]
        public static readonly Property<string> ReceiveStorageLocationCodeProperty = P<PortalAsnDetailInf>.Register(e => e.ReceiveStorageLocationCode);

        /// <summary>
        /// 收货库位编码
        /// </summary>
        [Label("收货库位编码")]
        public string ReceiveStorageLocationCode
        {
            // This code matches ReceiveStorageLocationId. The id and code are written separately
            // and are not cross-checked.
            get { return this.GetProperty(ReceiveStorageLocationCodeProperty); }
            set { this.SetProperty(ReceiveStorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// 物料包装规则Id
        /// </summary>
        [Label("物料包装规则Id")]
        public static readonly Property<double> ItemPackageRuleIdProperty = P<PortalAsnDetailInf>.Register(e => e.ItemPackageRuleId);

        /// <summary>
        /// 物料包装规则Id
        /// </summary>
        [Label("物料包装规则Id")]
        public double ItemPackageRuleId
        {
            // The package rule id is a non-nullable double. It is paired with ItemPackageRuleCode
            // and sits next to the detail id ItemPackageRuleDetailId further down.
            get { return this.GetProperty(ItemPackageRuleIdProperty); }
            set { this.SetProperty(ItemPackageRuleIdProperty, value); }
        }

        /// <summary>
        /// 物料包装规则编码
        /// </summary>
        [Label("物料包装规则编码")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<PortalAsnDetailInf>.Register(e => e.ItemPackageRuleCode);

        /// <summary>
        /// 物料包装规则编码
        /// </summary>
        [Label("物料包装规则编码")]
        public string ItemPackageRuleCode
        {
            // The package rule code is stored as text alongside its id, with nothing here keeping
            // the two in agreement.
            get { return this.GetProperty(ItemPackageRuleCodeProperty); }
            set { this.SetProperty(ItemPackageRuleCodeProperty, value); }
        }

        /// <summary>
        /// 采购订单Id
        /// </summary>
        [Label("采购订单Id")]
        public static readonly Property<double?> PurchaseOrderIdProperty = P<PortalAsnDetailInf>.Register(e => e.PurchaseOrderId);

        /// <summary>
        /// 采购订单Id
        /// </summary>
        [Label("采购订单Id")]
        public double? PurchaseOrderId
        {
            // The purchase order id is nullable, so a row can be stored with no purchase order at
            // all.
            get { return this.GetProperty(PurchaseOrderIdProperty); }
            set { this.SetProperty(PurchaseOrderIdProperty, value); }
        }

        /// <summary>
        /// 采购订单编码
        /// </summary>
        [Label("采购订单编码")]
        public static readonly Property<string> PurchaseOrderNoProperty = P<PortalAsnDetailInf>.Register(e => e.PurchaseOrderNo);

        /// <summary>
        /// 采购订单编码
        /// </summary>
        [Label("采购订单编码")]
        public string PurchaseOrderNo
        {
            // The purchase order number is the text counterpart of PurchaseOrderId. It has no
            // declared length cap, unlike OrderNo.
            get { return this.GetProperty(PurchaseOrderNoProperty); }
            set { this.SetProperty(PurchaseOrderNoProperty, value); }
        }

        /// <summary>
        /// 采购订单明细Id
        /// </summary>
        [Label("采购订单明细Id")]
        public static readonly Property<double?> PurchaseOrderDetailIdProperty = P<PortalAsnDetailInf>.Register(e => e.PurchaseOrderDetailId);

        /// <summary>
        /// 采购订单明细Id
        /// </summary>
        [Label("采购订单明细Id")]
        public double? PurchaseOrderDetailId
        {
            // The purchase order detail id is nullable like its header id. A detail id stored
            // without a header id is not rejected here.
            get { return this.GetProperty(PurchaseOrderDetailIdProperty); }
            set { this.SetProperty(PurchaseOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// 采购订单明细行号
        /// </summary>
        [Label("采购订单明细行号")]
        public static readonly Property<string> PurchaseOrderDetailLineNoProperty = P<PortalAsnDetailInf>.Register(e => e.PurchaseOrderDetailLineNo);

        /// <summary>
        /// 采购订单明细行号
        /// </summary>
        [Label("采购订单明细行号")]
        public string PurchaseOrderDetailLineNo
        {
            // The detail line number is text, so it sorts the same way as LineNo, character by
            // character rather than by number.
            get { return this.GetProperty(PurchaseOrderDetailLineNoProperty); }
            set { this.SetProperty(PurchaseOrderDetailLineNoProperty, value); }
        }

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<PortalAsnDetailInf>.Register(e => e.ItemId);

        /// <summary>
        /// 物料Id
        /// </summary>
        [Label("物料Id")]
        public double ItemId
        {
            // The item id is non-nullable, so every row holds some item id value.
            get { return this.GetProperty(ItemIdProperty); }
            set { this.SetProperty(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PortalAsnDetailInf>.Register(e => e.ItemCode);

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public string ItemCode
        {
            // The item code is the text counterpart of ItemId and is not checked against it here.
            get { return this.GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 质检处理
        /// </summary>
        [Label("质检处理")]
        public static readonly Property<ProcessMode?> QuaInspectionProcessProperty = P<PortalAsnDetailInf>.Register(e => e.QuaInspectionProcess);

        /// <summary>
        /// 质检处理
        /// </summary>
        [Label("质检处理")]
        public ProcessMode? QuaInspectionProcess
        {
            // The quality inspection handling mode is a nullable ProcessMode. Null leaves the
            // handling unspecified, while QuaInspectionState, which cannot be null, still holds a
            // state.
            get { return this.GetProperty(QuaInspectionProcessProperty); }
            set { this.SetProperty(QuaInspectionProcessProperty, value); }
        }

        /// <summary>
        /// 计划库位Id
        /// </summary>
        [Label("计划库位Id")]
        public static readonly Property<double?> PlanStorageLocationIdProperty = P<PortalAsnDetailInf>.Register(e => e.PlanStorageLocationId);

        /// <summary>
        /// 计划库位Id
        /// </summary>
        [Label("计划库位Id")]
        public double? PlanStorageLocationId
        {
            // The planned location id is nullable, so a row need not have a planned location.
            get { return this.GetProperty(PlanStorageLocationIdProperty); }
            set { this.SetProperty(PlanStorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 计划库位
        /// </summary>
        [Label("计划库位")]
        public static readonly Property<string> PlanStorageLocationCodeProperty = P<PortalAsnDetailInf>.Register(e => e.PlanStorageLocationCode);

        /// <summary>
        /// 计划库位
        /// </summary>
        [Label("计划库位")]
        public string PlanStorageLocationCode
        {
            // The planned location code is paired with PlanStorageLocationId and stored
            // independently of it.
            get { return this.GetProperty(PlanStorageLocationCodeProperty); }
            set { this.SetProperty(PlanStorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// 上架库位Id
        /// </summary>
        [Label("上架库位Id")]
        public static readonly Property<double?> GroudingStorageLocationIdProperty = P<PortalAsnDetailInf>.Register(e => e.GroudingStorageLocationId);

        /// <summary>
        /// 上架库位Id
        /// </summary>
        [Label("上架库位Id")]
        public double? GroudingStorageLocationId
        {
            // The put-away location id is nullable. It is kept apart from the planned and
            // receiving locations, so all three can differ for one line.
            get { return this.GetProperty(GroudingStorageLocationIdProperty); }
            set { this.SetProperty(GroudingStorageLocationIdProperty, value); }
        }

        /// <summary>
        /// 上架库位编码
        /// </summary>
        [Label("上架库位编码")]
        public static readonly Property<string> GroudingStorageLocationCodeProperty = P<PortalAsnDetailInf>.Register(e => e.GroudingStorageLocationCode);

        /// <summary>
        /// 上架库位编码
        /// </summary>
        [Label("上架库位编码")]
        public string GroudingStorageLocationCode
        {
            // The put-away location code is paired with GroudingStorageLocationId and stored
            // independently of it.
            get { return this.GetProperty(GroudingStorageLocationCodeProperty); }
            set { this.SetProperty(GroudingStorageLocationCodeProperty, value); }
        }

        /// <summary>
        /// 物料包装规则明细Id
        /// </summary>
        [Label("物料包装规则明细Id")]
        public static readonly Property<double> ItemPackageRuleDetailIdProperty = P<PortalAsnDetailInf>.Register(e => e.ItemPackageRuleDetailId);

        /// <summary>
        /// 物料包装规则明细Id
        /// </summary>
        [Label("物料包装规则明细Id")]
        public double ItemPackageRuleDetailId
        {
            // The package rule detail id is a non-nullable double, like ItemPackageRuleId, so the
            // row always carries a value for both.
            get { return this.GetProperty(ItemPackageRuleDetailIdProperty); }
            set { this.SetProperty(ItemPackageRuleDetailIdProperty, value); }
        }

        /// <summary>
        /// 物料包装规则明细单位编码
        /// </summary>
        [Label("物料包装规则明细单位编码")]
        public static readonly Property<string> PackRuleDetailUnitCodeProperty = P<PortalAsnDetailInf>.Register(e => e.PackRuleDetailUnitCode);

        /// <summary>
        /// 物料包装规则明细单位编码
        /// </summary>
        [Label("物料包装规则明细单位编码")]
        public string PackRuleDetailUnitCode
        {
            // The unit code of the package rule detail is held as text with no declared cap.
            get { return this.GetProperty(PackRuleDetailUnitCodeProperty); }
            set { this.SetProperty(PackRuleDetailUnitCodeProperty, value); }
        }

        /// <summary>
        /// 质检状态
        /// </summary>
        [Label("质检状态")]
        public static readonly Property<QuaInspectionState> QuaInspectionStateProperty = P<PortalAsnDetailInf>.Register(e => e.QuaInspectionState);

        /// <summary>
        /// 质检状态
        /// </summary>
        [Label("质检状态")]
        public QuaInspectionState QuaInspectionState
        {
            // The quality inspection state is non-nullable, so each row carries a state value even
            // when IsNeedIqc is false.
            get { return this.GetProperty(QuaInspectionStateProperty); }
            set { this.SetProperty(QuaInspectionStateProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [MaxLength(500)]
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PortalAsnDetailInf>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public string ItemExtPropName
        {
            // The name text of the item extension property has a 500-character cap on its
            // descriptor.
            get { return this.GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [MaxLength(120)]
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PortalAsnDetailInf>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public string ItemExtProp
        {
            // The item extension property value has a 120-character cap. This field and
            // ItemExtPropName share the same label, so only the field names tell them apart.
            get { return this.GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>
        /// 是否需要检验
        /// </summary>
        [Label("是否需要检验")]
        public static readonly Property<bool> IsNeedIqcProperty = P<PortalAsnDetailInf>.Register(e => e.IsNeedIqc);

        /// <summary>
        /// 是否需要检验
        /// </summary>
        [Label("是否需要检验")]
        public bool IsNeedIqc
        {
            // Whether incoming inspection is needed is a non-nullable bool. No other property in
            // the class is set or cleared from it.
            get { return this.GetProperty(IsNeedIqcProperty); }
            set { this.SetProperty(IsNeedIqcProperty, value); }
        }

        /// <summary>
        /// 包装产品数
        /// </summary>
        [Label("包装产品数")]
        [Required]
        public static readonly Property<decimal> ItemPackQtyProperty = P<PortalAsnDetailInf>.Register(e => e.ItemPackQty);

        /// <summary>
        /// 包装产品数
        /// </summary>
        [Label("包装产品数")]
        [Required]
        public decimal ItemPackQty
        {
            // The number of products per package is a non-nullable decimal, with Required declared
            // on both the descriptor and the wrapper.
            get { return this.GetProperty(ItemPackQtyProperty); }
            set { this.SetProperty(ItemPackQtyProperty, value); }
        }
        /// <summary>
        /// 关闭时间
        /// </summary>
        [Label("关闭时间")]
        public static readonly Property<DateTime?> CloseTimeProperty = P<PortalAsnDetailInf>.Register(e => e.CloseTime);

        /// <summary>
        /// 关闭时间
        /// </summary>
        [Label("关闭时间")]
        public DateTime? CloseTime
        {
            // The close time is nullable, so a line can carry no close time rather than a
            // placeholder date.
            get { return this.GetProperty(CloseTimeProperty); }
            set { this.SetProperty(CloseTimeProperty, value); }
        }

        /// <summary>
        /// 预期数量(采)
        /// </summary>
        [Label("预期数量(采)")]
        [MinValue(0)]
        public static readonly Property<decimal> PurchaseExpectQtyProperty = P<PortalAsnDetailInf>.Register(e => e.PurchaseExpectQty);

        /// <summary>
        /// 预期数量(采)
        /// </summary>
        [Label("预期数量(采)")]
        [MinValue(0)]
        public decimal PurchaseExpectQty
        {
            // The expected quantity in the purchase unit is non-nullable with MinValue(0). It sits
            // next to ExpectQty in the primary unit, and the class does not convert between the
            // two.
            get { return this.GetProperty(PurchaseExpectQtyProperty); }
            set { this.SetProperty(PurchaseExpectQtyProperty, value); }
        }

        /// <summary>
        /// 实到数量(采)
        /// </summary>
        [Label("实到数量(采)")]
        [MinValue(0)]
        public static readonly Property<decimal?> PurchaseActualQtyProperty = P<PortalAsnDetailInf>.Register(e => e.PurchaseActualQty);

        /// <summary>
        /// 实到数量(采)
        /// </summary>
        [Label("实到数量(采)")]
        [MinValue(0)]
        public decimal? PurchaseActualQty
        {
            // The actual quantity in the purchase unit is nullable like ActualQty, and the two are
            // stored independently.
            get { return this.GetProperty(PurchaseActualQtyProperty); }
            set { this.SetProperty(PurchaseActualQtyProperty, value); }
        }

        /// <summary>
        /// 合格数量(采)
        /// </summary>
        [Label("合格数量(采)")]
        public static readonly Property<decimal?> PurchaseQualifiedQtyProperty = P<PortalAsnDetailInf>.Register(e => e.PurchaseQualifiedQty);

        /// <summary>
        /// 合格数量(采)
        /// </summary>
        [Label("合格数量(采)")]
        public decimal? PurchaseQualifiedQty
        {
            // The qualified quantity in the purchase unit is the counterpart of QualifiedQty and
            // is not derived from it.
            get { return this.GetProperty(PurchaseQualifiedQtyProperty); }
            set { this.SetProperty(PurchaseQualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 不合格数(采)
        /// </summary>
        [Label("不合格数(采)")]
        public static readonly Property<decimal?> UnPurchaseQualifiedQtyProperty = P<PortalAsnDetailInf>.Register(e => e.UnPurchaseQualifiedQty);

        /// <summary>
        /// 不合格数(采)
        /// </summary>
        [Label("不合格数(采)")]
        public decimal? UnPurchaseQualifiedQty
        {
            // The unqualified quantity in the purchase unit is the counterpart of UnQualifiedQty
            // and is not derived from it.
            get { return this.GetProperty(UnPurchaseQualifiedQtyProperty); }
            set { this.SetProperty(UnPurchaseQualifiedQtyProperty, value); }
        }

        /// <summary>
        /// 单位(采)
        /// </summary>
        [Label("单位(采)")]
        [MaxLength(80)]
        public static readonly Property<string> PurchaseUnitProperty = P<PortalAsnDetailInf>.Register(e => e.PurchaseUnit);

        /// <summary>
        /// 单位(采)
        /// </summary>
        [Label("单位(采)")]
        public string PurchaseUnit
        {
            // The purchase unit text has an 80-character cap and names the unit in which the
            // purchase-unit quantities are given.
            get { return this.GetProperty(PurchaseUnitProperty); }
            set { this.SetProperty(PurchaseUnitProperty, value); }
        }

        /// <summary>
        /// 采购转主转换率
        /// </summary>
        [Label("采购转主转换率")]
        public static readonly Property<decimal> ConvertFigreProperty = P<PortalAsnDetailInf>.Register(e => e.ConvertFigre);

        /// <summary>
        /// 采购转主转换率
        /// </summary>
        [Label("采购转主转换率")]
        public decimal ConvertFigre
        {
            // The purchase-to-primary conversion rate is a non-nullable decimal. Nothing in this
            // class applies it to the quantity pairs.
            get { return this.GetProperty(ConvertFigreProperty); }
            set { this.SetProperty(ConvertFigreProperty, value); }
        }

        /// <summary>
        /// 分子
        /// </summary>
        [Label("分子")]
        public static readonly Property<decimal?> NumeratorProperty = P<PortalAsnDetailInf>.Register(e => e.Numerator);

        /// <summary>
        /// 分子
        /// </summary>
        [Label("分子")]
        public decimal? Numerator
        {
            // The numerator is a nullable decimal, stored independently of ConvertFigre and
            // Denominator.
            get { return this.GetProperty(NumeratorProperty); }
            set { this.SetProperty(NumeratorProperty, value); }
        }

        /// <summary>
        /// 分母
        /// </summary>
        [Label("分母")]
        public static readonly Property<decimal?> DenominatorProperty = P<PortalAsnDetailInf>.Register(e => e.Denominator);

        /// <summary>
        /// 分母
        /// </summary>
        [Label("分母")]
        public decimal? Denominator
        {
            // The denominator is nullable. No division happens in this class, so storing zero or
            // null here raises nothing.
            get { return this.GetProperty(DenominatorProperty); }
            set { this.SetProperty(DenominatorProperty, value); }
        }

        /// <summary>
        /// 调入ERP子库Id
        /// </summary>
        [Label("调入ERP子库Id")]
        public static readonly Property<double?> ToErpWarehouseIdProperty = P<PortalAsnDetailInf>.Register(e => e.ToErpWarehouseId);

        /// <summary>
        /// 调入ERP子库Id
        /// </summary>
        [Label("调入ERP子库Id")]
        public double? ToErpWarehouseId
        {
            // The destination ERP sub-warehouse id is a nullable double paired with
            // ToErpWarehouseCode.
            get { return this.GetProperty(ToErpWarehouseIdProperty); }
            set { this.SetProperty(ToErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 调入ERP子库编码
        /// </summary>
        [Label("调入ERP子库编码")]
        public static readonly Property<string> ToErpWarehouseCodeProperty = P<PortalAsnDetailInf>.Register(e => e.ToErpWarehouseCode);

        /// <summary>
        /// 调入ERP子库编码
        /// </summary>
        [Label("调入ERP子库编码")]
        public string ToErpWarehouseCode
        {
            // The destination ERP sub-warehouse code is free text, set separately from its id.
            get { return this.GetProperty(ToErpWarehouseCodeProperty); }
            set { this.SetProperty(ToErpWarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 调出ERP子库Id
        /// </summary>
        [Label("调出ERP子库Id")]
        public static readonly Property<double?> SourceErpWarehouseIdProperty = P<PortalAsnDetailInf>.Register(e => e.SourceErpWarehouseId);

        /// <summary>
        /// 调出ERP子库Id
        /// </summary>
        [Label("调出ERP子库Id")]
        public double? SourceErpWarehouseId
        {
            // The source ERP sub-warehouse id is nullable. Nothing compares it with
            // ToErpWarehouseId, so the two may hold the same value.
            get { return this.GetProperty(SourceErpWarehouseIdProperty); }
            set { this.SetProperty(SourceErpWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 调出ERP子库编码
        /// </summary>
        [Label("调出ERP子库编码")]
        public static readonly Property<string> SourceErpWarehouseCodeProperty = P<PortalAsnDetailInf>.Register(e => e.SourceErpWarehouseCode);

        /// <summary>
        /// 调出ERP子库编码
        /// </summary>
        [Label("调出ERP子库编码")]
        public string SourceErpWarehouseCode
        {
            // The source ERP sub-warehouse code is paired with SourceErpWarehouseId and set
            // separately.
            get { return this.GetProperty(SourceErpWarehouseCodeProperty); }
            set { this.SetProperty(SourceErpWarehouseCodeProperty, value); }
        }

        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> SoNoProperty = P<PortalAsnDetailInf>.Register(e => e.SoNo);

        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public string SoNo
        {
            // The shipment order number is text with no declared cap.
            get { return this.GetProperty(SoNoProperty); }
            set { this.SetProperty(SoNoProperty, value); }
        }

        /// <summary>
        /// 发运单明细行号
        /// </summary>
        [Label("发运单明细行号")]
        public static readonly Property<string> SoDtlLineNoProperty = P<PortalAsnDetailInf>.Register(e => e.SoDtlLineNo);

        /// <summary>
        /// 发运单明细行号
        /// </summary>
        [Label("发运单明细行号")]
        public string SoDtlLineNo
        {
            // The shipment order detail line number is text, paired with SoNo, and sorts character
            // by character.
            get { return this.GetProperty(SoDtlLineNoProperty); }
            set { this.SetProperty(SoDtlLineNoProperty, value); }
        }

        /// <summary>
        /// 是否赠品
        /// </summary>
        [Label("是否赠品")]
        public static readonly Property<bool> IsGiftProperty = P<PortalAsnDetailInf>.Register(e => e.IsGift);

        /// <summary>
        /// 是否赠品
        /// </summary>
        [Label("是否赠品")]
        public bool IsGift
        {
            // The gift flag is a non-nullable bool, so every line is either marked as a gift or
            // not.
            get { return this.GetProperty(IsGiftProperty); }
            set { this.SetProperty(IsGiftProperty, value); }
        }
        #endregion
    }
}
