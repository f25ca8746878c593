/*
 * Defines the stored package label entity: one box or pallet barcode record with its item,
 * quantities, lot and dates, source documents, print state and roll measurements, plus the config
 * that maps it to the PACK_LABEL table. Every value follows one pattern: a public static
 * descriptor registered through P<PackingLabel>, and an instance property whose accessors pass
 * that descriptor to base class helpers instead of using a backing field. Reference ids can pair
 * with a reference entity property, and view descriptors name a path through that reference for
 * display values. PackingLabelConfig sets the table name, indexes, column length and foreign-key
 * handling.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Packages.Packings;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packages;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// 包装标签（PACK_LABEL）：箱、托等包装条码，No 为标签号，PackageNo 为所在的父包装，
    /// RootId 为最顶层包装标签
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("包装标签")]
    [DisplayMember(nameof(No))]
    public class PackingLabel : DataEntity
    {
        #region 属性

        /// <summary>
        /// No is the display member named in the class attribute, and PackingLabelConfig puts an
        /// index on its column. The property is a plain string, and this class does no format or
        /// uniqueness check on it.
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> NoProperty = P<PackingLabel>.Register(e => e.No);
        /// <summary>
        /// 标签号
        /// </summary>
        public string No
        {
            // Reads and writes go through the registered descriptor, not a field, so the value is
            // held in the base class property store and every change passes through SetProperty.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// PackageNo holds the parent's label number as text, not as an id. Moving a label under
        /// another parent therefore means writing that parent's No here. PackingLabelConfig indexes
        /// this column, which serves filters such as every label whose PackageNo equals a given No.
        /// </summary>
        [Label("父包装号")]
        public static readonly Property<string> PackageNoProperty = P<PackingLabel>.Register(e => e.PackageNo);
        /// <summary>
        /// 父包装号
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// RootId is the only reference id declared as a non-nullable double, and the only one read
        /// and written through GetRefId and SetRefId; its getter casts the result to double. It has
        /// no paired reference entity property, so this class reaches the top label by id alone.
        /// PackingLabelConfig turns off its foreign key.
        /// </summary>
        [Label("顶层标签")]
        public static readonly IRefIdProperty RootIdProperty = P<PackingLabel>.RegisterRefId(e => e.RootId, ReferenceType.Normal);
        public double RootId
        {
            get { return (double)GetRefId(RootIdProperty); }
            set { SetRefId(RootIdProperty, value); }
        }

        /// <summary>
        /// ItemId is the nullable key behind the Item reference, so a label can exist with no item
        /// set. ItemProperty below is registered with this descriptor as its id, which ties the
        /// reference and the key to one stored value.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingLabel>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Because this reference is registered against ItemIdProperty, GetRefEntity and
        /// SetRefEntity for Item work off the same key as ItemId. Every item-based view in the
        /// class reads through it: code, name, specification, unit name and code, English texts,
        /// manager and the extension flag.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PackingLabel>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// ItemCode is declared as a view over the path Item.Code. It keeps a setter, like ItemName
        /// and ItemSpecificationModel, whereas the unit, English and manager views further down are
        /// getter-only.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// ItemName follows the same pattern as ItemCode, with the path Item.Name.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// Two view properties read Item.SpecificationModel: this one and SpecificationModel near
        /// the end of the class. Both registrations point at the same path, so they show the same
        /// text, and only this one exposes a setter.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        /// The unit name path goes two references deep, from Item to its Unit and then to Name.
        /// With only a getter, the unit shown on a label comes from the item and is not assigned
        /// through this class.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// The English name and the English specification are getter-only views on the item, so
        /// code using this class cannot assign them.
        /// </summary>
        [Label("物料英文名称")]
        public static readonly Property<string> ItemEnNameProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemEnName, p => p.Item.EnName);
        /// <summary>
        /// 物料英文名称
        /// </summary>
        public string ItemEnName
        {
            get { return GetProperty(ItemEnNameProperty); }
        }

        [Label("物料英文规格")]
        public static readonly Property<string> ItemEnSpecificationProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemEnSpecification, p => p.Item.EnSpecification);
        /// <summary>
        /// 物料英文规格
        /// </summary>
        public string ItemEnSpecification
        {
            get { return GetProperty(ItemEnSpecificationProperty); }
        }

        /// <summary>
        /// The manager name path also runs two hops, from Item through ItemManager to Name, and is
        /// read-only here.
        /// </summary>
        [Label("物料管理员")]
        public static readonly Property<string> ItemManagerNameProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemManagerName, p => p.Item.ItemManager.Name);
        /// <summary>
        /// 物料管理员
        /// </summary>
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
        }

        /// <summary>
        /// ItemExtProp and ItemExtPropName use plain Register rather than RegisterView, so each
        /// label holds its own values. EnableExtPro further down is the item-side view that pairs
        /// with these two.
        /// </summary>
        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<PackingLabel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PackingLabel>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Qty, PackedQty and BatchQty are non-nullable decimals, so they cannot express "not set"
        /// apart from a number. BoxQty, PurchaseQty and several later quantities are nullable and
        /// can.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<PackingLabel>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// PackedQty is stored beside Qty as a separate decimal, and this class enforces no rule
        /// between the two.
        /// </summary>
        [Label("已装数量")]
        public static readonly Property<decimal> PackedQtyProperty = P<PackingLabel>.Register(e => e.PackedQty);
        /// <summary>
        /// 已装数量
        /// </summary>
        public decimal PackedQty
        {
            get { return GetProperty(PackedQtyProperty); }
            set { SetProperty(PackedQtyProperty, value); }
        }

        /// <summary>
        /// BoxQty is nullable, so null and zero are distinct states that callers have to tell
        /// apart.
        /// </summary>
        [Label("箱数量")]
        public static readonly Property<decimal?> BoxQtyProperty = P<PackingLabel>.Register(e => e.BoxQty);
        /// <summary>
        /// 箱数量
        /// </summary>
        public decimal? BoxQty
        {
            get { return GetProperty(BoxQtyProperty); }
            set { SetProperty(BoxQtyProperty, value); }
        }

        /// <summary>
        /// BatchQty is another stored decimal, and nothing in the class derives it from Qty or
        /// BoxQty.
        /// </summary>
        [Label("批数量")]
        public static readonly Property<decimal> BatchQtyProperty = P<PackingLabel>.Register(e => e.BatchQty);
        /// <summary>
        /// 批数量
        /// </summary>
        public decimal BatchQty
        {
            get { return GetProperty(BatchQtyProperty); }
            set { SetProperty(BatchQtyProperty, value); }
        }

        /// <summary>
        /// PurchaseQty and PurchaseUnit form a pair separate from Qty and the item unit views. Both
        /// are stored on the label, and no conversion between the two units is done here.
        /// </summary>
        [Label("采购数量")]
        public static readonly Property<decimal?> PurchaseQtyProperty = P<PackingLabel>.Register(e => e.PurchaseQty);
        /// <summary>
        /// 采购数量
        /// </summary>
        public decimal? PurchaseQty
        {
            get { return GetProperty(PurchaseQtyProperty); }
            set { SetProperty(PurchaseQtyProperty, value); }
        }

        [Label("采购单位")]
        public static readonly Property<string> PurchaseUnitProperty = P<PackingLabel>.Register(e => e.PurchaseUnit);
        /// <summary>
        /// 采购单位
        /// </summary>
        public string PurchaseUnit
        {
            get { return GetProperty(PurchaseUnitProperty); }
            set { SetProperty(PurchaseUnitProperty, value); }
        }

        /// <summary>
        /// SetQty and XPlateQty are ints, unlike the decimal quantities, so they only hold whole
        /// counts.
        /// </summary>
        [Label("套数")]
        public static readonly Property<int> SetQtyProperty = P<PackingLabel>.Register(e => e.SetQty);
        /// <summary>
        /// 套数
        /// </summary>
        public int SetQty
        {
            get { return GetProperty(SetQtyProperty); }
            set { SetProperty(SetQtyProperty, value); }
        }

        [Label("拼板数")]
        public static readonly Property<int> XPlateQtyProperty = P<PackingLabel>.Register(e => e.XPlateQty);
        /// <summary>
        /// 拼板数
        /// </summary>
        public int XPlateQty
        {
            get { return GetProperty(XPlateQtyProperty); }
            set { SetProperty(XPlateQtyProperty, value); }
        }

        /// <summary>
        /// PackingTypeId is the nullable key behind PackingType, whose entity type is PackingUnit.
        /// Three views hang off that reference: PackingTypeName, PackageUnitType and
        /// PackingTypeCode.
        /// </summary>
        [Label("包装单位")]
        public static readonly IRefIdProperty PackingTypeIdProperty = P<PackingLabel>.RegisterRefId(e => e.PackingTypeId, ReferenceType.Normal);
        public double? PackingTypeId
        {
            get { return GetRefNullableId(PackingTypeIdProperty); }
            set { SetRefNullableId(PackingTypeIdProperty, value); }
        }

        /// <summary>
        /// PackingType is registered against PackingTypeIdProperty, so every packing-type view
        /// resolves through this reference.
        /// </summary>
        public static readonly RefEntityProperty<PackingUnit> PackingTypeProperty = P<PackingLabel>.RegisterRef(e => e.PackingType, PackingTypeIdProperty);
        /// <summary>
        /// 包装单位
        /// </summary>
        public PackingUnit PackingType
        {
            get { return GetRefEntity(PackingTypeProperty); }
            set { SetRefEntity(PackingTypeProperty, value); }
        }

        /// <summary>
        /// PackingTypeName reads PackingType.Name, the name of the linked PackingUnit.
        /// </summary>
        [Label("包装单位名称")]
        public static readonly Property<string> PackingTypeNameProperty = P<PackingLabel>.RegisterView<string>(e => e.PackingTypeName, p => p.PackingType.Name);
        /// <summary>
        /// 包装单位名称
        /// </summary>
        public string PackingTypeName
        {
            get { return GetProperty(PackingTypeNameProperty); }
            set { SetProperty(PackingTypeNameProperty, value); }
        }

        /// <summary>
        /// PackageUnitType is a nullable enum view of PackingType.PackageUnitType. It is
        /// getter-only, so a label's unit type comes from its packing unit.
        /// </summary>
        [Label("包装单位类型")]
        public static readonly Property<PackageUnitType?> PackageUnitTypeProperty = P<PackingLabel>.RegisterView<PackageUnitType?>(e => e.PackageUnitType, p => p.PackingType.PackageUnitType);
        /// <summary>
        /// 包装单位类型
        /// </summary>
        public PackageUnitType? PackageUnitType
        {
            get { return GetProperty(PackageUnitTypeProperty); }
        }

        /// <summary>
        /// ItemPackageRuleId is one of three reference ids whose foreign key PackingLabelConfig
        /// switches off, along with ItemId and RootId. The rule entity still resolves through
        /// ItemPackageRule below.
        /// </summary>
        [Label("包装规则")]
        public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<PackingLabel>.RegisterRefId(e => e.ItemPackageRuleId, ReferenceType.Normal);
        public double? ItemPackageRuleId
        {
            get { return GetRefNullableId(ItemPackageRuleIdProperty); }
            set { SetRefNullableId(ItemPackageRuleIdProperty, value); }
        }

        /// <summary>
        /// ItemPackageRule feeds two views: ItemPackageRuleCode here and ItemPackageRuleName at the
        /// end of the class.
        /// </summary>
        public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<PackingLabel>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);
        /// <summary>
        /// 包装规则
        /// </summary>
        public ItemPackageRule ItemPackageRule
        {
            get { return GetRefEntity(ItemPackageRuleProperty); }
            set { SetRefEntity(ItemPackageRuleProperty, value); }
        }

        [Label("包装规则编码")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        /// <summary>
        /// 包装规则编码
        /// </summary>
        public string ItemPackageRuleCode
        {
            get { return GetProperty(ItemPackageRuleCodeProperty); }
        }

        /// <summary>
        /// Lot and ProductBatch are separate stored strings, and this class derives neither from
        /// the other.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotProperty = P<PackingLabel>.Register(e => e.Lot);
        /// <summary>
        /// 批次
        /// </summary>
        public string Lot
        {
            get { return GetProperty(LotProperty); }
            set { SetProperty(LotProperty, value); }
        }

        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<PackingLabel>.Register(e => e.ProductBatch);
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch
        {
            get { return GetProperty(ProductBatchProperty); }
            set { SetProperty(ProductBatchProperty, value); }
        }

        /// <summary>
        /// GenerateLotFlag is free text, not a bool, so any flag values are whatever callers write.
        /// </summary>
        [Label("生成批次标记")]
        public static readonly Property<string> GenerateLotFlagProperty = P<PackingLabel>.Register(e => e.GenerateLotFlag);
        /// <summary>
        /// 生成批次标记
        /// </summary>
        public string GenerateLotFlag
        {
            get { return GetProperty(GenerateLotFlagProperty); }
            set { SetProperty(GenerateLotFlagProperty, value); }
        }

        /// <summary>
        /// The production, invalid, collect, generate and print dates are all nullable DateTime
        /// values, so a missing date is null. No ordering between them, such as production before
        /// expiry, is checked here.
        /// </summary>
        [Label("生产日期")]
        public static readonly Property<DateTime?> ProductionDateProperty = P<PackingLabel>.Register(e => e.ProductionDate);
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductionDate
        {
            get { return GetProperty(ProductionDateProperty); }
            set { SetProperty(ProductionDateProperty, value); }
        }

        [Label("失效日期")]
        public static readonly Property<DateTime?> InvalidDateProperty = P<PackingLabel>.Register(e => e.InvalidDate);
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? InvalidDate
        {
            get { return GetProperty(InvalidDateProperty); }
            set { SetProperty(InvalidDateProperty, value); }
        }

        [Label("收货时间")]
        public static readonly Property<DateTime?> CollectTimeProperty = P<PackingLabel>.Register(e => e.CollectTime);
        /// <summary>
        /// 收货时间
        /// </summary>
        public DateTime? CollectTime
        {
            get { return GetProperty(CollectTimeProperty); }
            set { SetProperty(CollectTimeProperty, value); }
        }

        [Label("生成时间")]
        public static readonly Property<DateTime?> GenerateDateProperty = P<PackingLabel>.Register(e => e.GenerateDate);
        /// <summary>
        /// 生成时间
        /// </summary>
        public DateTime? GenerateDate
        {
            get { return GetProperty(GenerateDateProperty); }
            set { SetProperty(GenerateDateProperty, value); }
        }

        /// <summary>
        /// IsScrapped and the following flags, up to IsPrinted, are non-nullable bools with no null
        /// state. IsSample is the exception, being a nullable enum.
        /// </summary>
        [Label("是否报废")]
        public static readonly Property<bool> IsScrappedProperty = P<PackingLabel>.Register(e => e.IsScrapped);
        /// <summary>
        /// 是否报废
        /// </summary>
        public bool IsScrapped
        {
            get { return GetProperty(IsScrappedProperty); }
            set { SetProperty(IsScrappedProperty, value); }
        }

        [Label("是否跨工厂调拨")]
        public static readonly Property<bool> IsCrossOrgProperty = P<PackingLabel>.Register(e => e.IsCrossOrg);
        /// <summary>
        /// 是否跨工厂调拨标签
        /// </summary>
        public bool IsCrossOrg
        {
            get { return GetProperty(IsCrossOrgProperty); }
            set { SetProperty(IsCrossOrgProperty, value); }
        }

        [Label("是否序列号管理")]
        public static readonly Property<bool> IsSequenceProperty = P<PackingLabel>.Register(e => e.IsSequence);
        /// <summary>
        /// 是否序列号管理
        /// </summary>
        public bool IsSequence
        {
            get { return GetProperty(IsSequenceProperty); }
            set { SetProperty(IsSequenceProperty, value); }
        }

        [Label("是否混装")]
        public static readonly Property<bool> IsMixPackingProperty = P<PackingLabel>.Register(e => e.IsMixPacking);
        /// <summary>
        /// 是否混装
        /// </summary>
        public bool IsMixPacking
        {
            get { return GetProperty(IsMixPackingProperty); }
            set { SetProperty(IsMixPackingProperty, value); }
        }

        [Label("是否数据项")]
        public static readonly Property<bool> IsDataItemProperty = P<PackingLabel>.Register(e => e.IsDataItem);
        /// <summary>
        /// 是否数据项
        /// </summary>
        public bool IsDataItem
        {
            get { return GetProperty(IsDataItemProperty); }
            set { SetProperty(IsDataItemProperty, value); }
        }

        [Label("是否子合并")]
        public static readonly Property<bool> IsSubJoinProperty = P<PackingLabel>.Register(e => e.IsSubJoin);
        /// <summary>
        /// 是否子合并
        /// </summary>
        public bool IsSubJoin
        {
            get { return GetProperty(IsSubJoinProperty); }
            set { SetProperty(IsSubJoinProperty, value); }
        }

        [Label("是否尾箱")]
        public static readonly Property<bool> IsTailProperty = P<PackingLabel>.Register(e => e.IsTail);
        /// <summary>
        /// 是否尾箱
        /// </summary>
        public bool IsTail
        {
            get { return GetProperty(IsTailProperty); }
            set { SetProperty(IsTailProperty, value); }
        }

        [Label("是否RFID")]
        public static readonly Property<bool> IsRfidProperty = P<PackingLabel>.Register(e => e.IsRfid);
        /// <summary>
        /// 是否RFID
        /// </summary>
        public bool IsRfid
        {
            get { return GetProperty(IsRfidProperty); }
            set { SetProperty(IsRfidProperty, value); }
        }

        /// <summary>
        /// IsSample is a nullable enum rather than a bool, so null is a state of its own beside the
        /// enum's values.
        /// </summary>
        [Label("是否样品")]
        public static readonly Property<IsSample?> IsSampleProperty = P<PackingLabel>.Register(e => e.IsSample);
        /// <summary>
        /// 是否样品
        /// </summary>
        public IsSample? IsSample
        {
            get { return GetProperty(IsSampleProperty); }
            set { SetProperty(IsSampleProperty, value); }
        }

        [Label("是否客户检验单")]
        public static readonly Property<bool> IsCustomerBillProperty = P<PackingLabel>.Register(e => e.IsCustomerBill);
        /// <summary>
        /// 是否客户检验单
        /// </summary>
        public bool IsCustomerBill
        {
            get { return GetProperty(IsCustomerBillProperty); }
            set { SetProperty(IsCustomerBillProperty, value); }
        }

        [Label("是否出货检验")]
        public static readonly Property<bool> IsOqcInspProperty = P<PackingLabel>.Register(e => e.IsOqcInsp);
        /// <summary>
        /// 是否出货检验
        /// </summary>
        public bool IsOqcInsp
        {
            get { return GetProperty(IsOqcInspProperty); }
            set { SetProperty(IsOqcInspProperty, value); }
        }

        /// <summary>
        /// LabelStatus is also nullable, so a label with no status reads back null, distinct from
        /// every enum value.
        /// </summary>
        [Label("标签状态")]
        public static readonly Property<LabelStatus?> LabelStatusProperty = P<PackingLabel>.Register(e => e.LabelStatus);
        /// <summary>
        /// 标签状态
        /// </summary>
        public LabelStatus? LabelStatus
        {
            get { return GetProperty(LabelStatusProperty); }
            set { SetProperty(LabelStatusProperty, value); }
        }

        /// <summary>
        /// IsPrinted, PrintTimes and PrintDate are three independent stored values. Setting
        /// IsPrinted does not raise the count or stamp the date in this class, so any code that
        /// records a print updates each of them itself.
        /// </summary>
        [Label("是否已打印")]
        public static readonly Property<bool> IsPrintedProperty = P<PackingLabel>.Register(e => e.IsPrinted);
        /// <summary>
        /// 是否已打印
        /// </summary>
        public bool IsPrinted
        {
            get { return GetProperty(IsPrintedProperty); }
            set { SetProperty(IsPrintedProperty, value); }
        }

        /// <summary>
        /// PrintTimes is an int count with no range check in this class.
        /// </summary>
        [Label("打印次数")]
        public static readonly Property<int> PrintTimesProperty = P<PackingLabel>.Register(e => e.PrintTimes);
        /// <summary>
        /// 打印次数
        /// </summary>
        public int PrintTimes
        {
            get { return GetProperty(PrintTimesProperty); }
            set { SetProperty(PrintTimesProperty, value); }
        }

        [Label("打印时间")]
        public static readonly Property<DateTime?> PrintDateProperty = P<PackingLabel>.Register(e => e.PrintDate);
        /// <summary>
        /// 打印时间
        /// </summary>
        public DateTime? PrintDate
        {
            get { return GetProperty(PrintDateProperty); }
            set { SetProperty(PrintDateProperty, value); }
        }

        /// <summary>
        /// AsnNo and OrderNo store document numbers as text, not references, so they carry no link
        /// the framework can resolve.
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<PackingLabel>.Register(e => e.AsnNo);
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        [Label("单据号")]
        public static readonly Property<string> OrderNoProperty = P<PackingLabel>.Register(e => e.OrderNo);
        /// <summary>
        /// 单据号
        /// </summary>
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// SourceType, SourceId, SourceData and SourceLabelNo record where the label came from.
        /// SourceType and SourceData are free text, and SourceId is a bare nullable reference id
        /// with no paired entity property.
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<string> SourceTypeProperty = P<PackingLabel>.Register(e => e.SourceType);
        /// <summary>
        /// 来源类型
        /// </summary>
        public string SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }

        [Label("来源Id")]
        public static readonly IRefIdProperty SourceIdProperty = P<PackingLabel>.RegisterRefId(e => e.SourceId, ReferenceType.Normal);
        public double? SourceId
        {
            get { return GetRefNullableId(SourceIdProperty); }
            set { SetRefNullableId(SourceIdProperty, value); }
        }

        [Label("来源数据")]
        public static readonly Property<string> SourceDataProperty = P<PackingLabel>.Register(e => e.SourceData);
        /// <summary>
        /// 来源数据
        /// </summary>
        public string SourceData
        {
            get { return GetProperty(SourceDataProperty); }
            set { SetProperty(SourceDataProperty, value); }
        }

        /// <summary>
        /// SourceLabelNo holds another label's number as text, the same way PackageNo does for the
        /// parent.
        /// </summary>
        [Label("来源标签号")]
        public static readonly Property<string> SourceLabelNoProperty = P<PackingLabel>.Register(e => e.SourceLabelNo);
        /// <summary>
        /// 来源标签号
        /// </summary>
        public string SourceLabelNo
        {
            get { return GetProperty(SourceLabelNoProperty); }
            set { SetProperty(SourceLabelNoProperty, value); }
        }

        /// <summary>
        /// PortalSourceId, PurchaseOrderId and PurchaseOrderDetailId are id-only references: no
        /// entity properties or views are registered over them here.
        /// </summary>
        [Label("门户来源Id")]
        public static readonly IRefIdProperty PortalSourceIdProperty = P<PackingLabel>.RegisterRefId(e => e.PortalSourceId, ReferenceType.Normal);
        public double? PortalSourceId
        {
            get { return GetRefNullableId(PortalSourceIdProperty); }
            set { SetRefNullableId(PortalSourceIdProperty, value); }
        }

        [Label("采购订单")]
        public static readonly IRefIdProperty PurchaseOrderIdProperty = P<PackingLabel>.RegisterRefId(e => e.PurchaseOrderId, ReferenceType.Normal);
        public double? PurchaseOrderId
        {
            get { return GetRefNullableId(PurchaseOrderIdProperty); }
            set { SetRefNullableId(PurchaseOrderIdProperty, value); }
        }

        [Label("采购订单明细")]
        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<PackingLabel>.RegisterRefId(e => e.PurchaseOrderDetailId, ReferenceType.Normal);
        public double? PurchaseOrderDetailId
        {
            get { return GetRefNullableId(PurchaseOrderDetailIdProperty); }
            set { SetRefNullableId(PurchaseOrderDetailIdProperty, value); }
        }

        /// <summary>
        /// SupplierId and CustomerId each back a reference entity and a code view further down.
        /// Unlike ItemId, PackingLabelConfig makes no IgnoreFK call for them.
        /// </summary>
        [Label("供应商")]
        public static readonly IRefIdProperty SupplierIdProperty = P<PackingLabel>.RegisterRefId(e => e.SupplierId, ReferenceType.Normal);
        public double? SupplierId
        {
            get { return GetRefNullableId(SupplierIdProperty); }
            set { SetRefNullableId(SupplierIdProperty, value); }
        }

        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<PackingLabel>.RegisterRef(e => e.Supplier, SupplierIdProperty);
        /// <summary>
        /// 供应商
        /// </summary>
        public Supplier Supplier
        {
            get { return GetRefEntity(SupplierProperty); }
            set { SetRefEntity(SupplierProperty, value); }
        }

        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<PackingLabel>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        public double? CustomerId
        {
            get { return GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Customer> CustomerProperty = P<PackingLabel>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// SupplierCode and CustomerCode are getter-only views over the Supplier and Customer
        /// references above.
        /// </summary>
        [Label("供应商编码")]
        public static readonly Property<string> SupplierCodeProperty = P<PackingLabel>.RegisterView<string>(e => e.SupplierCode, p => p.Supplier.Code);
        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode
        {
            get { return GetProperty(SupplierCodeProperty); }
        }

        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<PackingLabel>.RegisterView<string>(e => e.CustomerCode, p => p.Customer.Code);
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
        }

        /// <summary>
        /// PackingTypeCode is the third view over PackingType, reading its Code.
        /// </summary>
        [Label("包装类型编码")]
        public static readonly Property<string> PackingTypeCodeProperty = P<PackingLabel>.RegisterView<string>(e => e.PackingTypeCode, p => p.PackingType.Code);
        /// <summary>
        /// 包装类型编码
        /// </summary>
        public string PackingTypeCode
        {
            get { return GetProperty(PackingTypeCodeProperty); }
        }

        /// <summary>
        /// ErpKey is a plain stored string with no link to any reference id in this class.
        /// </summary>
        [Label("ERP主键")]
        public static readonly Property<string> ErpKeyProperty = P<PackingLabel>.Register(e => e.ErpKey);
        /// <summary>
        /// ERP主键（由ERP或门户下载的标签）
        /// </summary>
        public string ErpKey
        {
            get { return GetProperty(ErpKeyProperty); }
            set { SetProperty(ErpKeyProperty, value); }
        }

        /// <summary>
        /// EnterpriseId is a bare id, while ProductDepartmentId below is a second reference whose
        /// entity type is also Enterprise, resolved through ProductDepartment.
        /// </summary>
        [Label("企业")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<PackingLabel>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Normal);
        public double? EnterpriseId
        {
            get { return GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }

        [Label("生产部门")]
        public static readonly IRefIdProperty ProductDepartmentIdProperty = P<PackingLabel>.RegisterRefId(e => e.ProductDepartmentId, ReferenceType.Normal);
        public double? ProductDepartmentId
        {
            get { return GetRefNullableId(ProductDepartmentIdProperty); }
            set { SetRefNullableId(ProductDepartmentIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> ProductDepartmentProperty = P<PackingLabel>.RegisterRef(e => e.ProductDepartment, ProductDepartmentIdProperty);
        /// <summary>
        /// 生产部门
        /// </summary>
        public Enterprise ProductDepartment
        {
            get { return GetRefEntity(ProductDepartmentProperty); }
            set { SetRefEntity(ProductDepartmentProperty, value); }
        }

        /// <summary>
        /// WorkOrderId and ProcessId are id-only references with no entity property in this class.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<PackingLabel>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<PackingLabel>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// ProductionUsagePlanId is the key behind ProductionUsagePlan, which feeds two getter-only
        /// views: ProductionSchemeCodeView reads its Code and ProductionSchemeView reads its Name.
        /// </summary>
        [Label("生产使用方案")]
        public static readonly IRefIdProperty ProductionUsagePlanIdProperty = P<PackingLabel>.RegisterRefId(e => e.ProductionUsagePlanId, ReferenceType.Normal);
        public double? ProductionUsagePlanId
        {
            get { return GetRefNullableId(ProductionUsagePlanIdProperty); }
            set { SetRefNullableId(ProductionUsagePlanIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionUsagePlan> ProductionUsagePlanProperty = P<PackingLabel>.RegisterRef(e => e.ProductionUsagePlan, ProductionUsagePlanIdProperty);
        /// <summary>
        /// 生产使用方案
        /// </summary>
        public ProductionUsagePlan ProductionUsagePlan
        {
            get { return GetRefEntity(ProductionUsagePlanProperty); }
            set { SetRefEntity(ProductionUsagePlanProperty, value); }
        }

        [Label("生产使用方案编码")]
        public static readonly Property<string> ProductionSchemeCodeViewProperty = P<PackingLabel>.RegisterView<string>(e => e.ProductionSchemeCodeView, p => p.ProductionUsagePlan.Code);
        /// <summary>
        /// 生产使用方案编码
        /// </summary>
        public string ProductionSchemeCodeView
        {
            get { return GetProperty(ProductionSchemeCodeViewProperty); }
        }

        [Label("生产使用方案")]
        public static readonly Property<string> ProductionSchemeViewProperty = P<PackingLabel>.RegisterView<string>(e => e.ProductionSchemeView, p => p.ProductionUsagePlan.Name);
        /// <summary>
        /// 生产使用方案
        /// </summary>
        public string ProductionSchemeView
        {
            get { return GetProperty(ProductionSchemeViewProperty); }
        }

        /// <summary>
        /// PackingId and PackageId are registered with plain Register as non-nullable doubles, not
        /// as reference ids. They have no reference entity and no foreign-key setting in
        /// PackingLabelConfig.
        /// </summary>
        [Label("装箱Id")]
        public static readonly Property<double> PackingIdProperty = P<PackingLabel>.Register(e => e.PackingId);
        /// <summary>
        /// 装箱Id
        /// </summary>
        public double PackingId
        {
            get { return GetProperty(PackingIdProperty); }
            set { SetProperty(PackingIdProperty, value); }
        }

        [Label("包装Id")]
        public static readonly Property<double> PackageIdProperty = P<PackingLabel>.Register(e => e.PackageId);
        /// <summary>
        /// 包装Id
        /// </summary>
        public double PackageId
        {
            get { return GetProperty(PackageIdProperty); }
            set { SetProperty(PackageIdProperty, value); }
        }

        /// <summary>
        /// BoxNo and InBoxNo are stored strings kept apart from No and PackageNo. Nothing here
        /// keeps them in step with the label hierarchy.
        /// </summary>
        [Label("箱号")]
        public static readonly Property<string> BoxNoProperty = P<PackingLabel>.Register(e => e.BoxNo);
        /// <summary>
        /// 箱号
        /// </summary>
        public string BoxNo
        {
            get { return GetProperty(BoxNoProperty); }
            set { SetProperty(BoxNoProperty, value); }
        }

        [Label("内箱号")]
        public static readonly Property<string> InBoxNoProperty = P<PackingLabel>.Register(e => e.InBoxNo);
        /// <summary>
        /// 内箱号
        /// </summary>
        public string InBoxNo
        {
            get { return GetProperty(InBoxNoProperty); }
            set { SetProperty(InBoxNoProperty, value); }
        }

        /// <summary>
        /// ErpWarehouse is the registered, stored property, and ErpWarehouseCode below is an alias
        /// for it.
        /// </summary>
        [Label("ERP仓库")]
        public static readonly Property<string> ErpWarehouseProperty = P<PackingLabel>.Register(e => e.ErpWarehouse);
        /// <summary>
        /// ERP仓库
        /// </summary>
        public string ErpWarehouse
        {
            get { return GetProperty(ErpWarehouseProperty); }
            set { SetProperty(ErpWarehouseProperty, value); }
        }

        /// <summary>
        /// ERP仓库编码（即 ErpWarehouse 字段）
        /// </summary>
        public string ErpWarehouseCode
        {
            // No descriptor is registered for ErpWarehouseCode, and both of its accessors forward
            // to ErpWarehouse. Writing either name therefore changes the same stored value:
            // setting ErpWarehouseCode to "W1" makes ErpWarehouse read "W1".
            get { return ErpWarehouse; }
            set { ErpWarehouse = value; }
        }

        [Label("墙槽")]
        public static readonly Property<string> WallSlotProperty = P<PackingLabel>.Register(e => e.WallSlot);
        /// <summary>
        /// 墙槽
        /// </summary>
        public string WallSlot
        {
            get { return GetProperty(WallSlotProperty); }
            set { SetProperty(WallSlotProperty, value); }
        }

        /// <summary>
        /// UDI is stored as given, and this class does not parse or validate it.
        /// </summary>
        [Label("UDI")]
        public static readonly Property<string> UDIProperty = P<PackingLabel>.Register(e => e.UDI);
        /// <summary>
        /// UDI
        /// </summary>
        public string UDI
        {
            get { return GetProperty(UDIProperty); }
            set { SetProperty(UDIProperty, value); }
        }

        /// <summary>
        /// InitProjectNo, InitTaskNo and RemarkContractNo are free-text numbers, and none of them
        /// is a reference.
        /// </summary>
        [Label("初始项目号")]
        public static readonly Property<string> InitProjectNoProperty = P<PackingLabel>.Register(e => e.InitProjectNo);
        /// <summary>
        /// 初始项目号
        /// </summary>
        public string InitProjectNo
        {
            get { return GetProperty(InitProjectNoProperty); }
            set { SetProperty(InitProjectNoProperty, value); }
        }

        [Label("初始任务号")]
        public static readonly Property<string> InitTaskNoProperty = P<PackingLabel>.Register(e => e.InitTaskNo);
        /// <summary>
        /// 初始任务号
        /// </summary>
        public string InitTaskNo
        {
            get { return GetProperty(InitTaskNoProperty); }
            set { SetProperty(InitTaskNoProperty, value); }
        }

        [Label("备注合同号")]
        public static readonly Property<string> RemarkContractNoProperty = P<PackingLabel>.Register(e => e.RemarkContractNo);
        /// <summary>
        /// 备注合同号
        /// </summary>
        public string RemarkContractNo
        {
            get { return GetProperty(RemarkContractNoProperty); }
            set { SetProperty(RemarkContractNoProperty, value); }
        }

        /// <summary>
        /// This RegisterView call has no explicit type argument, so the bool type is inferred from
        /// the path Item.EnableExtendProperty. It is getter-only, so the item alone decides it,
        /// while ItemExtProp and ItemExtPropName store the values on the label.
        /// </summary>
        [Label("启用扩展属性")]
        public static readonly Property<bool> EnableExtProProperty = P<PackingLabel>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// 物料是否启用扩展属性
        /// </summary>
        public bool EnableExtPro
        {
            get { return GetProperty(EnableExtProProperty); }
        }

        /// <summary>
        /// Remark and Remarks are two distinct stored strings with the same label text.
        /// PackingLabelConfig sets a length only on Remarks, so Remark keeps the default mapping.
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<PackingLabel>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// Sale order line numbers and production note line numbers are stored as strings, so
        /// leading zeros and non-numeric line codes are kept as written.
        /// </summary>
        [Label("销售订单行号")]
        public static readonly Property<string> SaleOrderLineNoProperty = P<PackingLabel>.Register(e => e.SaleOrderLineNo);
        /// <summary>
        /// 销售订单行号
        /// </summary>
        public string SaleOrderLineNo
        {
            get { return GetProperty(SaleOrderLineNoProperty); }
            set { SetProperty(SaleOrderLineNoProperty, value); }
        }

        [Label("生产通知单行号")]
        public static readonly Property<string> ProductionNoteLineNoProperty = P<PackingLabel>.Register(e => e.ProductionNoteLineNo);
        /// <summary>
        /// 生产通知单行号
        /// </summary>
        public string ProductionNoteLineNo
        {
            get { return GetProperty(ProductionNoteLineNoProperty); }
            set { SetProperty(ProductionNoteLineNoProperty, value); }
        }

        [Label("英文描述")]
        public static readonly Property<string> EnglishDescriptionProperty = P<PackingLabel>.Register(e => e.EnglishDescription);
        /// <summary>
        /// 英文描述
        /// </summary>
        public string EnglishDescription
        {
            get { return GetProperty(EnglishDescriptionProperty); }
            set { SetProperty(EnglishDescriptionProperty, value); }
        }

        /// <summary>
        /// MachineNo and TuftingMachine are two separate machine fields, and neither is a
        /// reference.
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<PackingLabel>.Register(e => e.MachineNo);
        /// <summary>
        /// 机台号
        /// </summary>
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
            set { SetProperty(MachineNoProperty, value); }
        }

        [Label("簇绒机台")]
        public static readonly Property<string> TuftingMachineProperty = P<PackingLabel>.Register(e => e.TuftingMachine);
        /// <summary>
        /// 簇绒机台
        /// </summary>
        public string TuftingMachine
        {
            get { return GetProperty(TuftingMachineProperty); }
            set { SetProperty(TuftingMachineProperty, value); }
        }

        /// <summary>
        /// VolumeNoSortie, VolumeSeqNo and VolumeNo are three roll identifiers stored as strings,
        /// while VolumeQty is a nullable decimal count.
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<PackingLabel>.Register(e => e.VolumeNoSortie);
        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }

        [Label("卷序号")]
        public static readonly Property<string> VolumeSeqNoProperty = P<PackingLabel>.Register(e => e.VolumeSeqNo);
        /// <summary>
        /// 卷序号
        /// </summary>
        public string VolumeSeqNo
        {
            get { return GetProperty(VolumeSeqNoProperty); }
            set { SetProperty(VolumeSeqNoProperty, value); }
        }

        [Label("生产卷号")]
        public static readonly Property<string> VolumeNoProperty = P<PackingLabel>.Register(e => e.VolumeNo);
        /// <summary>
        /// 生产卷号
        /// </summary>
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }

        [Label("卷数")]
        public static readonly Property<decimal?> VolumeQtyProperty = P<PackingLabel>.Register(e => e.VolumeQty);
        /// <summary>
        /// 卷数
        /// </summary>
        public decimal? VolumeQty
        {
            get { return GetProperty(VolumeQtyProperty); }
            set { SetProperty(VolumeQtyProperty, value); }
        }

        /// <summary>
        /// ColorMasterBatch and ColorAddedValue are both free text.
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<PackingLabel>.Register(e => e.ColorMasterBatch);
        /// <summary>
        /// 色母号
        /// </summary>
        public string ColorMasterBatch
        {
            get { return GetProperty(ColorMasterBatchProperty); }
            set { SetProperty(ColorMasterBatchProperty, value); }
        }

        [Label("色母附加值")]
        public static readonly Property<string> ColorAddedValueProperty = P<PackingLabel>.Register(e => e.ColorAddedValue);
        /// <summary>
        /// 色母附加值
        /// </summary>
        public string ColorAddedValue
        {
            get { return GetProperty(ColorAddedValueProperty); }
            set { SetProperty(ColorAddedValueProperty, value); }
        }

        /// <summary>
        /// Roll length and width come in three pairs: design, actual and production. All six are
        /// nullable decimals, so any one can be missing, and this class computes none of them from
        /// the others.
        /// </summary>
        [Label("设计卷长")]
        public static readonly Property<decimal?> VolumeLongDesignProperty = P<PackingLabel>.Register(e => e.VolumeLongDesign);
        /// <summary>
        /// 设计卷长
        /// </summary>
        public decimal? VolumeLongDesign
        {
            get { return GetProperty(VolumeLongDesignProperty); }
            set { SetProperty(VolumeLongDesignProperty, value); }
        }

        [Label("设计幅宽")]
        public static readonly Property<decimal?> DesignWidthProperty = P<PackingLabel>.Register(e => e.DesignWidth);
        /// <summary>
        /// 设计幅宽
        /// </summary>
        public decimal? DesignWidth
        {
            get { return GetProperty(DesignWidthProperty); }
            set { SetProperty(DesignWidthProperty, value); }
        }

        [Label("实际卷长")]
        public static readonly Property<decimal?> ActualVolumeLongProperty = P<PackingLabel>.Register(e => e.ActualVolumeLong);
        /// <summary>
        /// 实际卷长
        /// </summary>
        public decimal? ActualVolumeLong
        {
            get { return GetProperty(ActualVolumeLongProperty); }
            set { SetProperty(ActualVolumeLongProperty, value); }
        }

        [Label("实际幅宽")]
        public static readonly Property<decimal?> ActualWidthProperty = P<PackingLabel>.Register(e => e.ActualWidth);
        /// <summary>
        /// 实际幅宽
        /// </summary>
        public decimal? ActualWidth
        {
            get { return GetProperty(ActualWidthProperty); }
            set { SetProperty(ActualWidthProperty, value); }
        }

        [Label("生产卷长")]
        public static readonly Property<decimal?> ProductionVolumeLongProperty = P<PackingLabel>.Register(e => e.ProductionVolumeLong);
        /// <summary>
        /// 生产卷长
        /// </summary>
        public decimal? ProductionVolumeLong
        {
            get { return GetProperty(ProductionVolumeLongProperty); }
            set { SetProperty(ProductionVolumeLongProperty, value); }
        }

        [Label("生产幅宽")]
        public static readonly Property<decimal?> ProductionWidthProperty = P<PackingLabel>.Register(e => e.ProductionWidth);
        /// <summary>
        /// 生产幅宽
        /// </summary>
        public decimal? ProductionWidth
        {
            get { return GetProperty(ProductionWidthProperty); }
            set { SetProperty(ProductionWidthProperty, value); }
        }

        /// <summary>
        /// InspectionResult and HandleScheme are nullable enums, so null stands for no result or no
        /// scheme. HandleScheme uses the ZENNOTIAProcessMode type as it stands.
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<PackingLabel>.Register(e => e.InspectionResult);
        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> HandleSchemeProperty = P<PackingLabel>.Register(e => e.HandleScheme);
        /// <summary>
        /// 处理方案
        /// </summary>
        public ZENNOTIAProcessMode? HandleScheme
        {
            get { return GetProperty(HandleSchemeProperty); }
            set { SetProperty(HandleSchemeProperty, value); }
        }

        /// <summary>
        /// NewQty is nullable and stored apart from Qty, and nothing in this class copies one into
        /// the other.
        /// </summary>
        [Label("新数量")]
        public static readonly Property<decimal?> NewQtyProperty = P<PackingLabel>.Register(e => e.NewQty);
        /// <summary>
        /// 新数量
        /// </summary>
        public decimal? NewQty
        {
            get { return GetProperty(NewQtyProperty); }
            set { SetProperty(NewQtyProperty, value); }
        }

        /// <summary>
        /// SilkNetQty is a nullable decimal stored per label, independent of Qty.
        /// </summary>
        [Label("草丝净重")]
        public static readonly Property<decimal?> SilkNetQtyProperty = P<PackingLabel>.Register(e => e.SilkNetQty);
        /// <summary>
        /// 草丝净重
        /// </summary>
        public decimal? SilkNetQty
        {
            get { return GetProperty(SilkNetQtyProperty); }
            set { SetProperty(SilkNetQtyProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarksProperty = P<PackingLabel>.Register(e => e.Remarks);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks
        {
            get { return GetProperty(RemarksProperty); }
            set { SetProperty(RemarksProperty, value); }
        }

        /// <summary>
        /// SpecificationModel repeats the path of ItemSpecificationModel, Item.SpecificationModel,
        /// as a getter-only view.
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<PackingLabel>.RegisterView<string>(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// ItemUnitCode pairs with ItemUnitName: both follow Item to Unit, then read Code or Name.
        /// </summary>
        [Label("单位编码")]
        public static readonly Property<string> ItemUnitCodeProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemUnitCode, p => p.Item.Unit.Code);
        /// <summary>
        /// 单位编码
        /// </summary>
        public string ItemUnitCode
        {
            get { return GetProperty(ItemUnitCodeProperty); }
        }

        /// <summary>
        /// ItemPackageRuleName completes the rule views, reading ItemPackageRule.Name next to
        /// ItemPackageRuleCode.
        /// </summary>
        [Label("包装规则名称")]
        public static readonly Property<string> ItemPackageRuleNameProperty = P<PackingLabel>.RegisterView<string>(e => e.ItemPackageRuleName, p => p.ItemPackageRule.Name);
        /// <summary>
        /// 包装规则名称
        /// </summary>
        public string ItemPackageRuleName
        {
            get { return GetProperty(ItemPackageRuleNameProperty); }
        }

        #endregion
    }

    /// <summary>
    /// PackingLabelConfig is internal, so only code in this assembly can reach it. Deriving from
    /// EntityConfig&lt;PackingLabel&gt; binds its metadata to this entity.
    /// </summary>
    internal class PackingLabelConfig : EntityConfig<PackingLabel>
    {
        /// <summary>
        /// The per-property calls come after MapTable and MapAllProperties. They reach each column
        /// through Meta.Property, passing the public static descriptors declared on the entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            // The table name is the literal PACK_LABEL, so renaming the class or its properties
            // does not change it.
            Meta.MapTable("PACK_LABEL").MapAllProperties();
            // No and PackageNo are the only indexed columns here. Other text keys, such as BoxNo,
            // AsnNo and SourceLabelNo, get no index from this config.
            Meta.Property(PackingLabel.NoProperty).ColumnMeta.HasIndex();
            Meta.Property(PackingLabel.PackageNoProperty).ColumnMeta.HasIndex();
            // Remarks is the only property given an explicit length, 4000, which applies to
            // Remarks and not to Remark.
            Meta.Property(PackingLabel.RemarksProperty).ColumnMeta.HasLength(4000);
            // 物料、包装规则只存Id，不建外键
            Meta.Property(PackingLabel.ItemIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(PackingLabel.ItemPackageRuleIdProperty).ColumnMeta.IgnoreFK();
            // RootId gets the same IgnoreFK call as ItemId and ItemPackageRuleId. Reference ids
            // such as SupplierId, CustomerId and PackingTypeId get no such call here.
            Meta.Property(PackingLabel.RootIdProperty).ColumnMeta.IgnoreFK();
            // EnablePhantoms is a table-level setting on Meta, applied after all column-level
            // calls.
            Meta.EnablePhantoms();
        }
    }
}
