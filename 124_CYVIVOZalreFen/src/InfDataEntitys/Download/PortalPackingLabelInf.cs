/*
 * Defines a packing-label record as a root entity whose data lives in framework-managed properties
 * rather than in fields. Each value is registered once as a static Property descriptor through
 * P<PortalPackingLabelInf>.Register. The matching instance property reads and writes that
 * descriptor only through GetProperty and SetProperty, inherited via DownloadBaseEntity. The class
 * holds no logic beyond this pairing, so flags, counts and dates that look related are stored
 * independently of one another. Its one collection, LogList, is registered with RegisterList and
 * exposed read-only through GetLazyList, linking each label to PortalPackingLabelLogInf entries.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
    /// <summary>
    /// 门户标签查询中间表
    /// </summary>
    [Serializable]
    [Label("门户标签查询中间表")]
    [RootEntity]
    [CriteriaQuery]
    public class PortalPackingLabelInf : DownloadBaseEntity
    {
    
        #region 属性

        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> NoProperty = P<PortalPackingLabelInf>.Register(e => e.No);
        /// <summary>
        /// The lambda e =&gt; e.No in the registration above is what ties NoProperty to this CLR
        /// property, so when copying a block to add a property, change the field, the lambda and
        /// the accessors together.
        /// </summary>
        public string No
        {
            // There is no backing field in this class; the getter returns whatever the inherited
            // property store holds under NoProperty.
            get { return GetProperty(NoProperty); }
            // The value is written straight through SetProperty with no trimming or validation
            // here, so a null or empty barcode is stored as given.
            set { this.SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 数量(主)
        /// </summary>
        [Label("数量(主)")]
        public static readonly Property<decimal> QtyProperty = P<PortalPackingLabelInf>.Register(e => e.Qty);
        /// <summary>
        /// Qty is a non-nullable decimal, so a missing quantity cannot be signalled by null;
        /// compare PurchaseQty, which is decimal? and can hold null.
        /// </summary>
        public decimal Qty
        {
            // The static Property fields belong to the type, so [Serializable] does not serialize
            // them with an instance; only what the instance holds goes with it.
            get { return GetProperty(QtyProperty); }
            // Nothing here relates Qty to PurchaseQty, PackedQty, BatchQty or BoxQty; any
            // conversion between main and purchase units must be done before setting.
            set { this.SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<PortalPackingLabelInf>.Register(e => e.Lot);
        /// <summary>
        /// Lot and ProductBatch are separate strings; this class does not build Lot from
        /// ProductBatch or from GenerateLotFlag.
        /// </summary>
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { this.SetProperty(LotProperty, value); }
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductionDateProperty = P<PortalPackingLabelInf>.Register(e => e.ProductionDate);
        /// <summary>
        /// ProductionDate and InvalidDate are both DateTime?, so either can be null, and no check
        /// here keeps InvalidDate later than ProductionDate.
        /// </summary>
        public DateTime? ProductionDate
        {
            get { return GetProperty(ProductionDateProperty); }
            set { this.SetProperty(ProductionDateProperty, value); }
        }

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> InvalidDateProperty = P<PortalPackingLabelInf>.Register(e => e.InvalidDate);
        public DateTime? InvalidDate
        {
            get { return GetProperty(InvalidDateProperty); }
            set { this.SetProperty(InvalidDateProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<PortalPackingLabelInf>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<PortalPackingLabelInf>.Register(e => e.PackageNo);
        /// <summary>
        /// PackageNo holds a barcode string rather than a reference to another entity, so the
        /// parent label is neither loaded nor checked for existence here.
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { this.SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PortalPackingLabelInf>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<PortalPackingLabelInf>.Register(e => e.AsnNo);
        /// <summary>
        /// AsnNo and OrderNo are plain strings; the class does not require AsnCreateTime to be set
        /// when AsnNo is.
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty = P<PortalPackingLabelInf>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { this.SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 生成日期
        /// </summary>
        [Label("生成日期")]
        public static readonly Property<DateTime> GenerateDateProperty = P<PortalPackingLabelInf>.Register(e => e.GenerateDate);
        /// <summary>
        /// GenerateDate is the only non-nullable DateTime among the dates on this class, so code
        /// reading it cannot use null to detect a missing generation date.
        /// </summary>
        public DateTime GenerateDate
        {
            get { return GetProperty(GenerateDateProperty); }
            set { this.SetProperty(GenerateDateProperty, value); }
        }

        /// <summary>
        /// 是否打印
        /// </summary>
        [Label("是否打印")]
        public static readonly Property<bool> IsPrintedProperty = P<PortalPackingLabelInf>.Register(e => e.IsPrinted);
        /// <summary>
        /// IsPrinted, PrintTimes and PrintDate are three separate stored values; setting one does
        /// not change the others, so code that records a print has to update all three to keep them
        /// consistent.
        /// </summary>
        public bool IsPrinted
        {
            get { return GetProperty(IsPrintedProperty); }
            // The bool setters call SetProperty without the this. prefix; in C# that is the same
            // inherited call the other setters make.
            set { SetProperty(IsPrintedProperty, value); }
        }

        /// <summary>
        /// 打印次数
        /// </summary>
        [Label("打印次数")]
        public static readonly Property<int> PrintTimesProperty = P<PortalPackingLabelInf>.Register(e => e.PrintTimes);
        /// <summary>
        /// PrintTimes is an int with no range check here, so a negative count is accepted as given.
        /// </summary>
        public int PrintTimes
        {
            get { return GetProperty(PrintTimesProperty); }
            set { this.SetProperty(PrintTimesProperty, value); }
        }

        /// <summary>
        /// 是否报废
        /// </summary>
        [Label("是否报废")]
        public static readonly Property<bool> IsScrappedProperty = P<PortalPackingLabelInf>.Register(e => e.IsScrapped);
        /// <summary>
        /// IsScrapped is stored independently of LabelStatus, IsPrinted and IsCollect; this class
        /// does not stop a scrapped label from being marked printed or collected.
        /// </summary>
        public bool IsScrapped
        {
            get { return GetProperty(IsScrappedProperty); }
            set { SetProperty(IsScrappedProperty, value); }
        }

        /// <summary>
        /// 打印时间
        /// </summary>
        [Label("打印时间")]
        public static readonly Property<DateTime?> PrintDateProperty = P<PortalPackingLabelInf>.Register(e => e.PrintDate);
        public DateTime? PrintDate
        {
            // PrintDate is DateTime?, so a label flagged as printed can still have a null print
            // time unless the caller sets it.
            get { return GetProperty(PrintDateProperty); }
            set { this.SetProperty(PrintDateProperty, value); }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<string> SourceTypeProperty = P<PortalPackingLabelInf>.Register(e => e.SourceType);
        /// <summary>
        /// SourceType and SourceData are free-form strings with no validation here; which
        /// SourceType values occur is decided by whoever writes them.
        /// </summary>
        public string SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { this.SetProperty(SourceTypeProperty, value); }
        }

        /// <summary>
        /// 来源数据
        /// </summary>
        [Label("来源数据")]
        public static readonly Property<string> SourceDataProperty = P<PortalPackingLabelInf>.Register(e => e.SourceData);
        public string SourceData
        {
            get { return GetProperty(SourceDataProperty); }
            set { this.SetProperty(SourceDataProperty, value); }
        }

        /// <summary>
        /// 来源ID
        /// </summary>
        [Label("来源ID")]
        public static readonly Property<double?> SourceIdProperty = P<PortalPackingLabelInf>.Register(e => e.SourceId);
        /// <summary>
        /// SourceId is double?, so a missing source can be null, while RootId below is a
        /// non-nullable double; both are numeric identifiers, unlike the string codes elsewhere.
        /// </summary>
        public double? SourceId
        {
            get { return GetProperty(SourceIdProperty); }
            set { this.SetProperty(SourceIdProperty, value); }
        }

        /// <summary>
        /// 收货日期
        /// </summary>
        [Label("收货日期")]
        public static readonly Property<DateTime?> CollectTimeProperty = P<PortalPackingLabelInf>.Register(e => e.CollectTime);
        /// <summary>
        /// CollectTime is DateTime? and is not filled when IsCollect changes.
        /// </summary>
        public DateTime? CollectTime
        {
            get { return GetProperty(CollectTimeProperty); }
            set { this.SetProperty(CollectTimeProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarksProperty = P<PortalPackingLabelInf>.Register(e => e.Remarks);
        /// <summary>
        /// Remarks is an unrestricted string; no length check is applied in this class.
        /// </summary>
        public string Remarks
        {
            get { return GetProperty(RemarksProperty); }
            set { this.SetProperty(RemarksProperty, value); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierCodeProperty = P<PortalPackingLabelInf>.Register(e => e.SupplierCode);
        /// <summary>
        /// SupplierCode and CustomerCode are both optional strings here; nothing requires one, both
        /// or neither to be set.
        /// </summary>
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
            set { this.SetProperty(SupplierCodeProperty, value); }
        }

        /// <summary>
        /// 客户编码
        /// </summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<PortalPackingLabelInf>.Register(e => e.CustomerCode);
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
            set { this.SetProperty(CustomerCodeProperty, value); }
        }

        /// <summary>
        /// 包装单位编码
        /// </summary>
        [Label("包装单位编码")]
        public static readonly Property<string> PackingTypeCodeProperty = P<PortalPackingLabelInf>.Register(e => e.PackingTypeCode);
        /// <summary>
        /// PackingTypeCode and ItemPackageRuleCode store codes, not linked entities, so no lookup
        /// or existence check happens when they are set.
        /// </summary>
        public string PackingTypeCode
        {
            get { return GetProperty(PackingTypeCodeProperty); }
            set { this.SetProperty(PackingTypeCodeProperty, value); }
        }

        /// <summary>
        /// 物料包装规则
        /// </summary>
        [Label("物料包装规则")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<PortalPackingLabelInf>.Register(e => e.ItemPackageRuleCode);
        public string ItemPackageRuleCode
        {
            get { return GetProperty(ItemPackageRuleCodeProperty); }
            set { this.SetProperty(ItemPackageRuleCodeProperty, value); }
        }

        /// <summary>
        /// 是否序列
        /// </summary>
        [Label("是否序列")]
        public static readonly Property<bool> IsSequenceProperty = P<PortalPackingLabelInf>.Register(e => e.IsSequence);
        public bool IsSequence
        {
            get { return GetProperty(IsSequenceProperty); }
            set { SetProperty(IsSequenceProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PortalPackingLabelInf>.Register(e => e.ItemExtProp);
        /// <summary>
        /// ItemExtProp and ItemExtPropName are stored separately; the display name is not derived
        /// from ItemExtProp here, so both must be written for them to match.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { this.SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性显示名
        /// </summary>
        [Label("物料扩展属性显示名")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PortalPackingLabelInf>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { this.SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 生成批标志
        /// </summary>
        [Label("生成批标志")]
        public static readonly Property<string> GenerateLotFlagProperty = P<PortalPackingLabelInf>.Register(e => e.GenerateLotFlag);
        /// <summary>
        /// GenerateLotFlag is a string rather than a bool, so any text is accepted; its meaning
        /// depends on what callers write and compare against.
        /// </summary>
        public string GenerateLotFlag
        {
            get { return GetProperty(GenerateLotFlagProperty); }
            set { this.SetProperty(GenerateLotFlagProperty, value); }
        }

        /// <summary>
        /// 单位(采)
        /// </summary>
        [Label("单位(采)")]
        public static readonly Property<string> PurchaseUnitProperty = P<PortalPackingLabelInf>.Register(e => e.PurchaseUnit);
        public string PurchaseUnit
        {
            get { return GetProperty(PurchaseUnitProperty); }
            set { this.SetProperty(PurchaseUnitProperty, value); }
        }

        /// <summary>
        /// 数量(采)
        /// </summary>
        [Label("数量(采)")]
        public static readonly Property<decimal?> PurchaseQtyProperty = P<PortalPackingLabelInf>.Register(e => e.PurchaseQty);
        /// <summary>
        /// PurchaseQty is decimal? and PurchaseUnit a free string, so a null PurchaseQty with a
        /// non-empty PurchaseUnit is allowed by this class.
        /// </summary>
        public decimal? PurchaseQty
        {
            get { return GetProperty(PurchaseQtyProperty); }
            set { this.SetProperty(PurchaseQtyProperty, value); }
        }

        /// <summary>
        /// 包装数
        /// </summary>
        [Label("包装数")]
        public static readonly Property<decimal> PackedQtyProperty = P<PortalPackingLabelInf>.Register(e => e.PackedQty);
        /// <summary>
        /// PackedQty is a non-nullable decimal; it is not computed from Qty or SetQty here.
        /// </summary>
        public decimal PackedQty
        {
            get { return GetProperty(PackedQtyProperty); }
            set { this.SetProperty(PackedQtyProperty, value); }
        }

        /// <summary>
        /// 是否混包
        /// </summary>
        [Label("是否混包")]
        public static readonly Property<bool> IsMixPackingProperty = P<PortalPackingLabelInf>.Register(e => e.IsMixPacking);
        /// <summary>
        /// IsMixPacking is a plain flag; no rule here checks it against ItemCode or the quantity
        /// fields.
        /// </summary>
        public bool IsMixPacking
        {
            get { return GetProperty(IsMixPackingProperty); }
            set { SetProperty(IsMixPackingProperty, value); }
        }

        /// <summary>
        /// 初始项目号
        /// </summary>
        [Label("初始项目号")]
        public static readonly Property<string> InitProjectNoProperty = P<PortalPackingLabelInf>.Register(e => e.InitProjectNo);
        public string InitProjectNo
        {
            get { return GetProperty(InitProjectNoProperty); }
            set { this.SetProperty(InitProjectNoProperty, value); }
        }

        /// <summary>
        /// 初始任务号
        /// </summary>
        [Label("初始任务号")]
        public static readonly Property<string> InitTaskNoProperty = P<PortalPackingLabelInf>.Register(e => e.InitTaskNo);
        public string InitTaskNo
        {
            get { return GetProperty(InitTaskNoProperty); }
            set { this.SetProperty(InitTaskNoProperty, value); }
        }

        /// <summary>
        /// 数量SET
        /// </summary>
        [Label("数量SET")]
        public static readonly Property<int> SetQtyProperty = P<PortalPackingLabelInf>.Register(e => e.SetQty);
        /// <summary>
        /// SetQty and XPlateQty are int while the other quantities are decimal, so fractional
        /// values cannot be stored; a caller converting from 2.5 must round or truncate first.
        /// </summary>
        public int SetQty
        {
            get { return GetProperty(SetQtyProperty); }
            set { this.SetProperty(SetQtyProperty, value); }
        }

        /// <summary>
        /// 叉板数
        /// </summary>
        [Label("叉板数")]
        public static readonly Property<int> XPlateQtyProperty = P<PortalPackingLabelInf>.Register(e => e.XPlateQty);
        public int XPlateQty
        {
            get { return GetProperty(XPlateQtyProperty); }
            set { this.SetProperty(XPlateQtyProperty, value); }
        }

        /// <summary>
        /// 尾数包
        /// </summary>
        [Label("尾数包")]
        public static readonly Property<bool> IsTailProperty = P<PortalPackingLabelInf>.Register(e => e.IsTail);
        /// <summary>
        /// IsTail, like IsSequence, IsMixPacking and IsCombine, is a plain flag with no rule here
        /// linking it to the quantities.
        /// </summary>
        public bool IsTail
        {
            get { return GetProperty(IsTailProperty); }
            set { SetProperty(IsTailProperty, value); }
        }

        /// <summary>
        /// 包装根节点ID
        /// </summary>
        [Label("包装根节点ID")]
        public static readonly Property<double> RootIdProperty = P<PortalPackingLabelInf>.Register(e => e.RootId);
        /// <summary>
        /// RootId is a non-nullable double, so a label with no root cannot say so with null; it
        /// holds whatever number the caller assigns.
        /// </summary>
        public double RootId
        {
            get { return GetProperty(RootIdProperty); }
            set { this.SetProperty(RootIdProperty, value); }
        }

        /// <summary>
        /// 生产状态
        /// </summary>
        [Label("生产状态")]
        public static readonly Property<LabelStatus?> LabelStatusProperty = P<PortalPackingLabelInf>.Register(e => e.LabelStatus);
        /// <summary>
        /// LabelStatus is a nullable enum from CYVIVO.Packages.ItemLabels, so null is a stored
        /// state distinct from every named LabelStatus value.
        /// </summary>
        public LabelStatus? LabelStatus
        {
            get { return GetProperty(LabelStatusProperty); }
            set { this.SetProperty(LabelStatusProperty, value); }
        }

        /// <summary>
        /// 本批数量
        /// </summary>
        [Label("本批数量")]
        public static readonly Property<decimal> BatchQtyProperty = P<PortalPackingLabelInf>.Register(e => e.BatchQty);
        public decimal BatchQty
        {
            get { return GetProperty(BatchQtyProperty); }
            set { this.SetProperty(BatchQtyProperty, value); }
        }

        /// <summary>
        /// 箱号
        /// </summary>
        [Label("箱号")]
        public static readonly Property<string> BoxNoProperty = P<PortalPackingLabelInf>.Register(e => e.BoxNo);
        public string BoxNo
        {
            get { return GetProperty(BoxNoProperty); }
            set { this.SetProperty(BoxNoProperty, value); }
        }

        /// <summary>
        /// 本箱数量
        /// </summary>
        [Label("本箱数量")]
        public static readonly Property<decimal?> BoxQtyProperty = P<PortalPackingLabelInf>.Register(e => e.BoxQty);
        /// <summary>
        /// BoxQty is decimal? while BatchQty is non-nullable, so only the box quantity can be left
        /// null; BoxNo is a separate string and is not taken from No.
        /// </summary>
        public decimal? BoxQty
        {
            get { return GetProperty(BoxQtyProperty); }
            set { this.SetProperty(BoxQtyProperty, value); }
        }

        /// <summary>
        /// 批次属性05
        /// </summary>
        [Label("批次属性05")]
        public static readonly Property<decimal?> LotAtt05Property = P<PortalPackingLabelInf>.Register(e => e.LotAtt05);
        /// <summary>
        /// The LotAtt slots do not share one type: LotAtt05 is decimal?, LotAtt06 to LotAtt11 are
        /// strings and LotAtt12 is DateTime?, so code that copies them by slot number must handle
        /// each type.
        /// </summary>
        public decimal? LotAtt05
        {
            get { return GetProperty(LotAtt05Property); }
            set { this.SetProperty(LotAtt05Property, value); }
        }

        /// <summary>
        /// 批次属性06
        /// </summary>
        [Label("批次属性06")]
        public static readonly Property<string> LotAtt06Property = P<PortalPackingLabelInf>.Register(e => e.LotAtt06);
        public string LotAtt06
        {
            get { return GetProperty(LotAtt06Property); }
            set { this.SetProperty(LotAtt06Property, value); }
        }

        /// <summary>
        /// 批次属性07
        /// </summary>
        [Label("批次属性07")]
        public static readonly Property<string> LotAtt07Property = P<PortalPackingLabelInf>.Register(e => e.LotAtt07);
        public string LotAtt07
        {
            get { return GetProperty(LotAtt07Property); }
            set { this.SetProperty(LotAtt07Property, value); }
        }

        /// <summary>
        /// 批次属性08
        /// </summary>
        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<PortalPackingLabelInf>.Register(e => e.LotAtt08);
        public string LotAtt08
        {
            get { return GetProperty(LotAtt08Property); }
            set { this.SetProperty(LotAtt08Property, value); }
        }

        /// <summary>
        /// 批次属性09
        /// </summary>
        [Label("批次属性09")]
        public static readonly Property<string> LotAtt09Property = P<PortalPackingLabelInf>.Register(e => e.LotAtt09);
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { this.SetProperty(LotAtt09Property, value); }
        }

        /// <summary>
        /// 批次属性10
        /// </summary>
        [Label("批次属性10")]
        public static readonly Property<string> LotAtt10Property = P<PortalPackingLabelInf>.Register(e => e.LotAtt10);
        public string LotAtt10
        {
            get { return GetProperty(LotAtt10Property); }
            set { this.SetProperty(LotAtt10Property, value); }
        }

        /// <summary>
        /// 批次属性11
        /// </summary>
        [Label("批次属性11")]
        public static readonly Property<string> LotAtt11Property = P<PortalPackingLabelInf>.Register(e => e.LotAtt11);
        public string LotAtt11
        {
            get { return GetProperty(LotAtt11Property); }
            set { this.SetProperty(LotAtt11Property, value); }
        }

        /// <summary>
        /// 批次属性12
        /// </summary>
        [Label("批次属性12")]
        public static readonly Property<DateTime?> LotAtt12Property = P<PortalPackingLabelInf>.Register(e => e.LotAtt12);
        /// <summary>
        /// No value is copied between LotAtt12 and ProductionDate or InvalidDate by this class;
        /// each date is set on its own.
        /// </summary>
        public DateTime? LotAtt12
        {
            get { return GetProperty(LotAtt12Property); }
            set { this.SetProperty(LotAtt12Property, value); }
        }

        /// <summary>
        /// ASN制单日期
        /// </summary>
        [Label("ASN制单日期")]
        public static readonly Property<DateTime?> AsnCreateTimeProperty = P<PortalPackingLabelInf>.Register(e => e.AsnCreateTime);
        /// <summary>
        /// AsnCreateTime is DateTime? and independent of AsnNo, so either can be set without the
        /// other.
        /// </summary>
        public DateTime? AsnCreateTime
        {
            get { return GetProperty(AsnCreateTimeProperty); }
            set { this.SetProperty(AsnCreateTimeProperty, value); }
        }

        /// <summary>
        /// 是否组合版
        /// </summary>
        [Label("是否组合版")]
        public static readonly Property<bool> IsCombineProperty = P<PortalPackingLabelInf>.Register(e => e.IsCombine);
        public bool IsCombine
        {
            get { return GetProperty(IsCombineProperty); }
            set { SetProperty(IsCombineProperty, value); }
        }

        /// <summary>
        /// 是否收货
        /// </summary>
        [Label("是否收货")]
        public static readonly Property<bool> IsCollectProperty = P<PortalPackingLabelInf>.Register(e => e.IsCollect);
        /// <summary>
        /// IsCollect does not set CollectTime; the two can disagree unless both are written
        /// together.
        /// </summary>
        public bool IsCollect
        {
            get { return GetProperty(IsCollectProperty); }
            set { SetProperty(IsCollectProperty, value); }
        }

        /// <summary>
        /// 送货明细行号
        /// </summary>
        [Label("送货明细行号")]
        public static readonly Property<string> DeliveryLineNoProperty = P<PortalPackingLabelInf>.Register(e => e.DeliveryLineNo);
        /// <summary>
        /// DeliveryLineNo is a string, so line numbers compare as text: in an ordinal string sort
        /// "10" comes before "9".
        /// </summary>
        public string DeliveryLineNo
        {
            get { return GetProperty(DeliveryLineNoProperty); }
            set { this.SetProperty(DeliveryLineNoProperty, value); }
        }

        /// <summary>
        /// 操作日志
        /// </summary>
        [Label("操作日志")]
        public static readonly ListProperty<EntityList<PortalPackingLabelLogInf>> LogListProperty = P<PortalPackingLabelInf>.RegisterList(e => e.LogList);
        /// <summary>
        /// LogList has no setter, so callers cannot replace the list; they work with the EntityList
        /// the getter returns.
        /// </summary>
        public EntityList<PortalPackingLabelLogInf> LogList
        {
            // Reads through GetLazyList with the ListProperty registered by RegisterList, not
            // through GetProperty, since LogList is a child collection of PortalPackingLabelLogInf
            // rather than a scalar value.
            get { return GetLazyList(LogListProperty); }
        }

        #endregion
    }
}
