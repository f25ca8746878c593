/*
 * Holds the input and display state of a label-printing form that is driven by an item package
 * rule detail, as one root view model. Each value is a framework property: a static descriptor
 * registered through P<PrintLabelViewModelBase>, plus an instance wrapper that reads or writes it
 * through GetProperty/SetProperty or the ref-id and ref-entity accessors. There are three kinds of
 * value: plain registered values set by callers, read-only view values projected from the
 * referenced ItemPackageRuleDetail, and id/entity reference pairs. The inner and outer ("Out")
 * packaging levels each carry their own rule detail, quantity, generation count, manual flag, item
 * and expected quantity, while lot attributes sit beside nullable InputType flags.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Packages;

namespace CYVIVO.WMS.Common
{

    /// <summary>
    /// 打印标签ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("根据包装规则进行打印标签操作")]
    public class PrintLabelViewModelBase : ViewModel
    {
        /// <summary>
        /// asn单号
        /// </summary>
        [Label("asn单号")]
        public static readonly Property<string> AsnNoProperty = P<PrintLabelViewModelBase>.Register(e=>e.AsnNo);

        /// <summary>
        /// asn单号
        /// </summary>
        public string AsnNo
        {
            // AsnNo, like the other registered values, lives only in the slot keyed by
            // AsnNoProperty, so the getter returns the last value passed to SetProperty under that
            // key.
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<PrintLabelViewModelBase>.Register(e=>e.LineNo);

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            // The line number is kept as text; nothing in this class parses or validates it.
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 包装规则Id
        /// </summary>
        [Label("包装规则Id")]
        public static readonly Property<double> PackageRuleIdProperty = P<PrintLabelViewModelBase>.Register(e=>e.PackageRuleId);

        /// <summary>
        /// 包装规则Id
        /// </summary>
        public double PackageRuleId
        {
            // PackageRuleId is a plain double with no RegisterRef link, so setting it neither
            // loads nor changes ItemPackageRuleDetail or ItemPackageRuleDetailId; this class does
            // not keep the two in step.
            get { return GetProperty(PackageRuleIdProperty); }
            set { SetProperty(PackageRuleIdProperty, value); }
        }

        /// <summary>
        /// 包装规则明细数量
        /// </summary>
        [Label("包装规则明细")]
        public static readonly Property<decimal> ItemPackageRuleDetailQtyProperty = P<PrintLabelViewModelBase>.RegisterView(e => e.ItemPackageRuleDetailQty, p => p.ItemPackageRuleDetail.Qty);

        /// <summary>
        /// 包装规则明细数量
        /// </summary>
        public decimal ItemPackageRuleDetailQty
        {
            // Getter only: RegisterView projects the value from ItemPackageRuleDetail.Qty, so it
            // changes by pointing ItemPackageRuleDetail (or its id) at another detail, not by
            // assignment here.
            get { return GetProperty(ItemPackageRuleDetailQtyProperty); }
        }

        /// <summary>
        /// 是否序列
        /// </summary>
        [Label("包装规则明细是否序列")]
        public static readonly Property<bool> RuleDetailIsSequenceProperty = P<PrintLabelViewModelBase>.RegisterView(e => e.RuleDetailIsSequence, p => p.ItemPackageRuleDetail.IsSequence);

        /// <summary>
        /// 是否序列
        /// </summary>
        public bool RuleDetailIsSequence
        {
            // Read-only projection of ItemPackageRuleDetail.IsSequence; it follows the inner rule
            // detail only and never OutItemPackageRuleDetail.
            get { return GetProperty(RuleDetailIsSequenceProperty); }
        }

        /// <summary>
        /// Unlike its neighbours this view property carries no Label attribute; it projects
        /// ItemPackageRuleDetail.NumberRuleId as a double, matching the double ids used across this
        /// class.
        /// </summary>
        public static readonly Property<double> NumberRuleIdProperty = P<PrintLabelViewModelBase>.RegisterView(e=>e.NumberRuleId,p=>p.ItemPackageRuleDetail.NumberRuleId);

        public double NumberRuleId
        {
            get { return GetProperty(NumberRuleIdProperty); }
        }

        /// <summary>
        /// Projects the detail's PrintTemplateId as a string, while TemplateName below reaches one
        /// level further, through PrintTemplate, to its FileName.
        /// </summary>
        public static readonly Property<string> TemplateIdProperty = P<PrintLabelViewModelBase>.RegisterView(e=>e.TemplateId,p=>p.ItemPackageRuleDetail.PrintTemplateId);

        public string TemplateId
        {
            get { return GetProperty(TemplateIdProperty); }
        }

        /// <summary>
        /// The path runs from ItemPackageRuleDetail to PrintTemplate to FileName, so switching the
        /// rule detail changes TemplateId and TemplateName together because both read through the
        /// same reference.
        /// </summary>
        public static readonly Property<string> TemplateNameProperty = P<PrintLabelViewModelBase>.RegisterView(e=>e.TemplateName,p=>p.ItemPackageRuleDetail.PrintTemplate.FileName);

        public string TemplateName
        {
            get { return GetProperty(TemplateNameProperty); }
        }

        /// <summary>
        /// 包装单位
        /// </summary>
        [Label("包装单位名称")]
        public static readonly Property<string> PackageUnitNameProperty = P<PrintLabelViewModelBase>.RegisterView(e=>e.PackageUnitName,p=>p.ItemPackageRuleDetail.PackageUnit.Name);

        /// <summary>
        /// 包装单位
        /// </summary>
        public string PackageUnitName
        {
            // Read-only name of the detail's PackageUnit; like every view value in this class, it
            // reflects the inner detail only.
            get { return GetProperty(PackageUnitNameProperty); }
        }

        /// <summary>
        /// 已生成标签
        /// </summary>
        [Label("已有标签")]
        public static readonly Property<string> ExistLabelsProperty = P<PrintLabelViewModelBase>.Register(e=>e.ExistLabels);

        /// <summary>
        /// 已生成标签
        /// </summary>
        public string ExistLabels
        {
            // ExistLabels is held as one string rather than a collection; this class does no
            // splitting into individual labels.
            get { return GetProperty(ExistLabelsProperty); }
            set { SetProperty(ExistLabelsProperty, value); }
        }

        /// <summary>
        ///生成批标识
        /// </summary>
        [Label("生成批标志")]
        public static readonly Property<string> GenerateLotFlagProperty = P<PrintLabelViewModelBase>.Register(e=>e.GenerateLotFlag);

        /// <summary>
        ///生成批标识
        /// </summary>
        public string GenerateLotFlag
        {
            // GenerateLotFlag is a string, not a bool, so nothing here limits which values it may
            // take.
            get { return GetProperty(GenerateLotFlagProperty); }
            set { SetProperty(GenerateLotFlagProperty, value); }
        }

        /// <summary>
        /// 包装规则明细
        /// </summary>
        [Label("包装规则明细")]
        public static readonly IRefIdProperty ItemPackageRuleDetailIdProperty = P<PrintLabelViewModelBase>.RegisterRefId(e => e.ItemPackageRuleDetailId);

        /// <summary>
        /// 包装规则明细Id
        /// </summary>
        public double ItemPackageRuleDetailId
        {
            // The value from GetRefId is cast to double to match the other ids.
            // ItemPackageRuleDetailIdProperty also backs ItemPackageRuleDetailProperty, so setting
            // the id and setting the entity act on the same reference.
            get { return (double)GetRefId(ItemPackageRuleDetailIdProperty); }
            set { SetRefId(ItemPackageRuleDetailIdProperty, value); }
        }

        /// <summary>
        /// Static fields initialise in declaration order, so this RegisterRef call must stay after
        /// ItemPackageRuleDetailIdProperty; placed above it, the id property passed here would
        /// still be null.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRuleDetail> ItemPackageRuleDetailProperty = P<PrintLabelViewModelBase>.RegisterRef(e => e.ItemPackageRuleDetail, ItemPackageRuleDetailIdProperty);

        /// <summary>
        /// 包装规则明细
        /// </summary>
        public ItemPackageRuleDetail ItemPackageRuleDetail
        {
            // Entity side of the reference; the view values above (Qty, IsSequence, NumberRuleId,
            // template id and name, unit name) all read through it.
            get { return GetRefEntity(ItemPackageRuleDetailProperty); }
            set { SetRefEntity(ItemPackageRuleDetailProperty, value); }
        }

        /// <summary>
        /// 包装数量
        /// </summary>
        [Label("包装数量")]
        public static readonly Property<decimal> PackageQtyProperty = P<PrintLabelViewModelBase>.Register(e=>e.PackageQty);

        /// <summary>
        /// 包装数量
        /// </summary>
        public decimal PackageQty
        {
            // PackageQty is an editable value kept apart from the read-only
            // ItemPackageRuleDetailQty; this class never copies one into the other.
            get { return GetProperty(PackageQtyProperty); }
            set { SetProperty(PackageQtyProperty, value); }
        }

        /// <summary>
        /// 生成数量
        /// </summary>
        [Label("生成数量")]
        [System.ComponentModel.DefaultValue(0)]
        public static readonly Property<int> GenerationQtyProperty = P<PrintLabelViewModelBase>.Register(e=>e.GenerationQty);

        /// <summary>
        /// 生成数量
        /// </summary>
        public int GenerationQty
        {
            // GenerationQty is an int count, while PackageQty and the expected quantities are
            // decimals.
            get { return GetProperty(GenerationQtyProperty); }
            set { SetProperty(GenerationQtyProperty, value); }
        }

        /// <summary>
        /// 手工生成
        /// </summary>
        [Label("手工生成")]
        public static readonly Property<bool> IsManualProperty = P<PrintLabelViewModelBase>.Register(e=>e.IsManual);

        /// <summary>
        /// 手工生成
        /// </summary>
        public bool IsManual
        {
            // Plain bool; no rule in this class links it to GenerationQty or PackageQty.
            get { return GetProperty(IsManualProperty); }
            set { SetProperty(IsManualProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PrintLabelViewModelBase>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // Same id/entity pairing as the rule detail: ItemIdProperty backs both ItemId and
            // Item, and the raw id is cast to double on read.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Declared after ItemIdProperty for the same static initialisation order reason as
        /// ItemPackageRuleDetailProperty.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<PrintLabelViewModelBase>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("物料数量(主)")]
        public static readonly Property<decimal> AsnDtlExpectQtyProperty = P<PrintLabelViewModelBase>.Register(e=>e.AsnDtlExpectQty);

        /// <summary>
        /// 数量
        /// </summary>
        public decimal AsnDtlExpectQty
        {
            // AsnDtlExpectQty is stored as given; no conversion against PackageQty or the rule
            // detail quantity happens here.
            get { return GetProperty(AsnDtlExpectQtyProperty); }
            set { SetProperty(AsnDtlExpectQtyProperty, value); }
        }

        #region 批次属性
        /// <summary>
        /// 生产日期
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductDateProperty = P<PrintLabelViewModelBase>.Register(e=>e.ProductDate);

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductDate
        {
            // Nullable, so an unset production date stays null instead of DateTime.MinValue;
            // InvalidDate behaves the same way.
            get { return GetProperty(ProductDateProperty); }
            set { SetProperty(ProductDateProperty, value); }
        }

        /// <summary>
        /// 失效日期
        /// </summary>
        [Label("失效日期")]
        public static readonly Property<DateTime?> InvalidDateProperty = P<PrintLabelViewModelBase>.Register(e=>e.InvalidDate);

        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? InvalidDate
        {
            // Nothing here keeps InvalidDate after ProductDate or derives it from ShelfLife; each
            // date is stored exactly as set.
            get { return GetProperty(InvalidDateProperty); }
            set { SetProperty(InvalidDateProperty, value); }
        }

        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<PrintLabelViewModelBase>.Register(e=>e.ProductBatch);

        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch
        {
            // ProductBatch is free text, and its display flag IsProductBatch is held separately
            // below.
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// 批次属性7
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<PrintLabelViewModelBase>.Register(e=>e.Remark);

        /// <summary>
        /// 批次属性7
        /// </summary>
        public string Remark
        {
            // Remark is the seventh entry in the lot attribute region, ahead of LotAtt08 and
            // LotAtt09, and IsBatchArr07 is its display flag.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 批次属性8
        /// </summary>
        [Label("批次属性08")]
        public static readonly Property<string> LotAtt08Property = P<PrintLabelViewModelBase>.Register(e=>e.LotAtt08);

        /// <summary>
        /// 批次属性8
        /// </summary>
        public string LotAtt08
        {
            // LotAtt08 pairs with IsBatchArr08, and LotAtt09 with IsBatchArr09; both values are
            // plain strings.
            get { return GetProperty(LotAtt08Property); }
            set { SetProperty(LotAtt08Property, value); }
        }

        /// <summary>
        /// 批次属性9
        /// </summary>
        [Label("批次属性09")]
        public static readonly Property<string> LotAtt09Property = P<PrintLabelViewModelBase>.Register(e=>e.LotAtt09);

        /// <summary>
        /// 批次属性9
        /// </summary>
        public string LotAtt09
        {
            get { return GetProperty(LotAtt09Property); }
            set { SetProperty(LotAtt09Property, value); }
        }

        /// <summary>
        /// 包装规则明细(外包对象）
        /// </summary>
        [Label("包装规则明细(外包)")]
        public static readonly IRefIdProperty OutItemPackageRuleDetailIdProperty = P<PrintLabelViewModelBase>.RegisterRefId(e => e.OutItemPackageRuleDetailId);

        /// <summary>
        /// 包装规则明细Id(外包)
        /// </summary>
        public double OutItemPackageRuleDetailId
        {
            // Outer-level reference pair, built like the inner one but independent of it; none of
            // the view projections above read through it.
            get { return (double)GetRefId(OutItemPackageRuleDetailIdProperty); }
            set { SetRefId(OutItemPackageRuleDetailIdProperty, value); }
        }

        /// <summary>
        /// Must stay after OutItemPackageRuleDetailIdProperty because static field initialisers run
        /// in declaration order.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRuleDetail> OutItemPackageRuleDetailProperty = P<PrintLabelViewModelBase>.RegisterRef(e => e.OutItemPackageRuleDetail, OutItemPackageRuleDetailIdProperty);

        /// <summary>
        /// 包装规则明细(外包对象）
        /// </summary>
        public ItemPackageRuleDetail OutItemPackageRuleDetail
        {
            get { return GetRefEntity(OutItemPackageRuleDetailProperty); }
            set { SetRefEntity(OutItemPackageRuleDetailProperty, value); }
        }

        /// <summary>
        /// 外包包装数量
        /// </summary>
        [Label("包装数量(外包)")]
        public static readonly Property<decimal> OutPackageQtyProperty = P<PrintLabelViewModelBase>.Register(e=>e.OutPackageQty);

        /// <summary>
        /// 外包包装数量
        /// </summary>
        public decimal OutPackageQty
        {
            // OutPackageQty and the other Out* values mirror the inner fields one for one in their
            // own slots, so editing one level never changes the other.
            get { return GetProperty(OutPackageQtyProperty); }
            set { SetProperty(OutPackageQtyProperty, value); }
        }

        /// <summary>
        /// 外包生成数量
        /// </summary>
        [Label("生成数量(外包）")]
        [System.ComponentModel.DefaultValue(0)]
        public static readonly Property<int> OutGenerationQtyProperty = P<PrintLabelViewModelBase>.Register(e=>e.OutGenerationQty);

        /// <summary>
        /// 外包生成数量
        /// </summary>
        public int OutGenerationQty
        {
            // Carries the same DefaultValue(0) marking on its descriptor as GenerationQty, for the
            // outer count.
            get { return GetProperty(OutGenerationQtyProperty); }
            set { SetProperty(OutGenerationQtyProperty, value); }
        }

        /// <summary>
        /// 外包手工生成
        /// </summary>
        [Label("手工生成(外包)")]
        public static readonly Property<bool> IsOutManualProperty = P<PrintLabelViewModelBase>.Register(e=>e.IsOutManual);

        /// <summary>
        /// 外包手工生成
        /// </summary>
        public bool IsOutManual
        {
            get { return GetProperty(IsOutManualProperty); }
            set { SetProperty(IsOutManualProperty, value); }
        }

        /// <summary>
        /// 外包物料
        /// </summary>
        [Label("物料Id")]
        public static readonly IRefIdProperty OutItemIdProperty = P<PrintLabelViewModelBase>.RegisterRefId(e => e.OutItemId);

        /// <summary>
        /// 外包物料Id
        /// </summary>
        public double OutItemId
        {
            // Id half of the OutItem reference, read the same way as ItemId, with the raw value
            // cast to double.
            get { return (double)GetRefId(OutItemIdProperty); }
            set { SetRefId(OutItemIdProperty, value); }
        }

        /// <summary>
        /// Registered after OutItemIdProperty so that the id property is already initialised when
        /// it is passed in.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> OutItemProperty = P<PrintLabelViewModelBase>.RegisterRef(e => e.OutItem, OutItemIdProperty);

        /// <summary>
        /// 外包物料
        /// </summary>
        public CYVIVO.Items.Item OutItem
        {
            get { return GetRefEntity(OutItemProperty); }
            set { SetRefEntity(OutItemProperty, value); }
        }

        /// <summary>
        /// 外包数量
        /// </summary>
        [Label("物料数量(外包)")]
        public static readonly Property<decimal> OutAsnDtlExpectQtyProperty = P<PrintLabelViewModelBase>.Register(e=>e.OutAsnDtlExpectQty);

        /// <summary>
        /// 外包数量
        /// </summary>
        public decimal OutAsnDtlExpectQty
        {
            // The expected quantity for the outer level, stored independently of AsnDtlExpectQty.
            get { return GetProperty(OutAsnDtlExpectQtyProperty); }
            set { SetProperty(OutAsnDtlExpectQtyProperty, value); }
        }

        /// <summary>
        /// 是否显示生产日期
        /// </summary>
        [Label("是否显示生产日期")]
        public static readonly Property<InputType?> IsProductDateProperty = P<PrintLabelViewModelBase>.Register(e=>e.IsProductDate);

        /// <summary>
        /// 是否显示生产日期
        /// </summary>
        public InputType? IsProductDate
        {
            // Nullable InputType: null is a separate state from every InputType member, so readers
            // must handle null as well as each enum value.
            get { return GetProperty(IsProductDateProperty); }
            set { SetProperty(IsProductDateProperty, value); }
        }

        /// <summary>
        /// 是否显示失效日期
        /// </summary>
        [Label("是否显示失效日期")]
        public static readonly Property<InputType?> IsInvalidDateProperty = P<PrintLabelViewModelBase>.Register(e=>e.IsInvalidDate);

        /// <summary>
        /// 是否显示失效日期
        /// </summary>
        public InputType? IsInvalidDate
        {
            // Each Is* flag only stores a setting; nothing in this class hides, requires or clears
            // the paired lot value when a flag changes.
            get { return GetProperty(IsInvalidDateProperty); }
            set { SetProperty(IsInvalidDateProperty, value); }
        }

        /// <summary>
        /// 是否显示生产批次
        /// </summary>
        [Label("是否显示生产批次")]
        public static readonly Property<InputType?> IsProductBatchProperty = P<PrintLabelViewModelBase>.Register(e=>e.IsProductBatch);

        /// <summary>
        /// 是否显示生产批次
        /// </summary>
        public InputType? IsProductBatch
        {
            get { return GetProperty(IsProductBatchProperty); }
            set { SetProperty(IsProductBatchProperty, value); }
        }

        /// <summary>
        /// 是否显示备注(批次属性7)
        /// </summary>
        [Label("是否显示备注")]
        public static readonly Property<InputType?> IsBatchArr07Property = P<PrintLabelViewModelBase>.Register(e=>e.IsBatchArr07);

        /// <summary>
        /// 是否显示备注(批次属性7)
        /// </summary>
        public InputType? IsBatchArr07
        {
            get { return GetProperty(IsBatchArr07Property); }
            set { SetProperty(IsBatchArr07Property, value); }
        }

        /// <summary>
        /// 是否显示BOM(批次属性8)
        /// </summary>
        [Label("是否显示BOM")]
        public static readonly Property<InputType?> IsBatchArr08Property = P<PrintLabelViewModelBase>.Register(e=>e.IsBatchArr08);

        /// <summary>
        /// 是否显示BOM(批次属性8)
        /// </summary>
        public InputType? IsBatchArr08
        {
            get { return GetProperty(IsBatchArr08Property); }
            set { SetProperty(IsBatchArr08Property, value); }
        }

        /// <summary>
        /// 是否显示销售订单(批次属性9)
        /// </summary>
        [Label("是否显示销售订单")]
        public static readonly Property<InputType?> IsBatchArr09Property = P<PrintLabelViewModelBase>.Register(e => e.IsBatchArr09);

        /// <summary>
        /// 是否显示销售订单(批次属性9)
        /// </summary>
        public InputType? IsBatchArr09
        {
            get { return GetProperty(IsBatchArr09Property); }
            set { SetProperty(IsBatchArr09Property, value); }
        }

        /// <summary>
        /// ShelfLife has no Label and is a nullable decimal, so a missing shelf life is null rather
        /// than zero; its unit is held separately in ShelfLifeUnit.
        /// </summary>
        public static readonly Property<decimal?> ShelfLifeProperty = P<PrintLabelViewModelBase>.Register(e => e.ShelfLife);

        public decimal? ShelfLife
        {
            get { return GetProperty(ShelfLifeProperty); }
            set { SetProperty(ShelfLifeProperty, value); }
        }

        /// <summary>
        /// 保质期单位
        /// </summary>
        [Label("保质期单位")]
        public static readonly Property<WMS.Enums.ShelfLifeUnitEnum> ShelfLifeUnitProperty = P<PrintLabelViewModelBase>.Register(e=>e.ShelfLifeUnit);

        /// <summary>
        /// 保质期单位
        /// </summary>
        public WMS.Enums.ShelfLifeUnitEnum ShelfLifeUnit
        {
            // ShelfLifeUnit is not nullable, so it holds an enum value even while ShelfLife is
            // null.
            get { return GetProperty(ShelfLifeUnitProperty); }
            set { SetProperty(ShelfLifeUnitProperty, value); }
        }

        #endregion 批次属性

        /// <summary>
        /// 是否启用批次管理
        /// </summary>
        [Label("是否启用批次管理")]
        public static readonly Property<bool> IsBatchProperty = P<PrintLabelViewModelBase>.Register(e=>e.IsBatch);

        /// <summary>
        /// 是否启用批次管理
        /// </summary>
        public bool IsBatch
        {
            // IsBatch is a plain flag; none of the lot attribute values above are cleared or
            // validated when it changes.
            get { return GetProperty(IsBatchProperty); }
            set { SetProperty(IsBatchProperty, value); }
        }

        /// <summary>
        /// 单据来源
        /// </summary>
        [Label("单据来源")]
        public static readonly Property<int> AsnSourceProperty = P<PrintLabelViewModelBase>.Register(e=>e.AsnSource);

        /// <summary>
        /// 单据来源
        /// </summary>
        public int AsnSource
        {
            // AsnSource is a raw int rather than an enum, so this class does not fix the meaning
            // of each source code.
            get { return GetProperty(AsnSourceProperty); }
            set { SetProperty(AsnSourceProperty, value); }
        }

        /// <summary>
        /// 单据大类
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> OrderTypeProperty = P<PrintLabelViewModelBase>.Register(e=>e.OrderType);

        /// <summary>
        /// 单据大类
        /// </summary>
        public OrderType OrderType
        {
            // OrderType is a non-nullable enum, so unlike the InputType? flags it can never read
            // as null.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
    }
}
