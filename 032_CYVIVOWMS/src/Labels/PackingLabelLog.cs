/*
 * Defines the packing label log entity. It records a label's code, quantities, lot, print and
 * state flags and the operation type, together with references to the label, enterprise, work
 * order, item, packing rule and packing type. Each field is a registered managed property read
 * through GetProperty or the reference-id helpers. Several read-only view properties pull codes
 * and names from the referenced Item, PackingUnit and ItemPackageRule. PackingLabelLogConfig maps
 * the entity to the PACK_LABEL_LOG table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using CYVIVO.Packages.Packages;

namespace CYVIVO.WMS.Labels
{
    /// <summary>
    /// 包装标签日志
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("No")]
    [Label("包装标签日志")]
    public class PackingLabelLog : DataEntity
    {
        /// <summary>
        /// This is the only non-nullable reference id on the log, since the enterprise, work order,
        /// item, packing rule and packing type ids are all double?. No entity property is
        /// registered for it, so only the id is reachable.
        /// </summary>
        [Label("标签Id")]
        public static readonly IRefIdProperty PackingLabelIdProperty = P<PackingLabelLog>.RegisterRefId(e => e.PackingLabelId, ReferenceType.Normal);
        /// <summary>
        /// 标签Id
        /// </summary>
        public double PackingLabelId
        {
            // The getter uses GetRefId rather than GetRefNullableId, in keeping with the
            // non-nullable double type.
            get { return GetRefId(PackingLabelIdProperty); }
            set { SetRefId(PackingLabelIdProperty, value); }
        }

        /// <summary>
        /// The ASN number is kept as plain text, not as a reference id to another entity.
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<PackingLabelLog>.Register(e => e.AsnNo);
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// The line number is a string, so values compare and sort as text, e.g. "10" comes before
        /// "9".
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<PackingLabelLog>.Register(e => e.LineNo);
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// This is the property named in the class's DisplayMember attribute, so a log entry is
        /// shown by its label code.
        /// </summary>
        [Label("标签编码")]
        public static readonly Property<string> NoProperty = P<PackingLabelLog>.Register(e => e.No);
        /// <summary>
        /// 标签编码
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// The nullable helpers let an entry have no enterprise at all, so readers must check
        /// HasValue.
        /// </summary>
        [Label("企业")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<PackingLabelLog>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Normal);
        /// <summary>
        /// 企业
        /// </summary>
        public double? EnterpriseId
        {
            get { return GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }

        /// <summary>
        /// This is nullable like EnterpriseId and is set through SetRefNullableId.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<PackingLabelLog>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// 工单
        /// </summary>
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// This is a nullable enum, so an entry may carry no label status, unlike OperateType,
        /// which is non-nullable.
        /// </summary>
        [Label("标签状态")]
        public static readonly Property<LabelStatus?> LabelStatusProperty = P<PackingLabelLog>.Register(e => e.LabelStatus);
        /// <summary>
        /// 标签状态
        /// </summary>
        public LabelStatus? LabelStatus
        {
            get { return GetProperty(LabelStatusProperty); }
            set { SetProperty(LabelStatusProperty, value); }
        }

        /// <summary>
        /// The printed flag is stored apart from PrintTimes, and this class derives neither from
        /// the other.
        /// </summary>
        [Label("是否打印")]
        public static readonly Property<bool> IsPrintedProperty = P<PackingLabelLog>.Register(e => e.IsPrinted);
        /// <summary>
        /// 是否打印
        /// </summary>
        public bool IsPrinted
        {
            get { return GetProperty(IsPrintedProperty); }
            set { SetProperty(IsPrintedProperty, value); }
        }

        /// <summary>
        /// This is a plain int column, and no code here raises it when IsPrinted changes.
        /// </summary>
        [Label("打印次数")]
        public static readonly Property<int> PrintTimesProperty = P<PackingLabelLog>.Register(e => e.PrintTimes);
        /// <summary>
        /// 打印次数
        /// </summary>
        public int PrintTimes
        {
            get { return GetProperty(PrintTimesProperty); }
            set { SetProperty(PrintTimesProperty, value); }
        }

        /// <summary>
        /// This is free text, and this class puts no format on it.
        /// </summary>
        [Label("生成批次标识")]
        public static readonly Property<string> GenerateLotFlagProperty = P<PackingLabelLog>.Register(e => e.GenerateLotFlag);
        /// <summary>
        /// 生成批次标识
        /// </summary>
        public string GenerateLotFlag
        {
            get { return GetProperty(GenerateLotFlagProperty); }
            set { SetProperty(GenerateLotFlagProperty, value); }
        }

        /// <summary>
        /// The opening project number is stored as text, with no reference to a project entity.
        /// </summary>
        [Label("期初项目号")]
        public static readonly Property<string> InitProjectNoProperty = P<PackingLabelLog>.Register(e => e.InitProjectNo);
        /// <summary>
        /// 期初项目号
        /// </summary>
        public string InitProjectNo
        {
            get { return GetProperty(InitProjectNoProperty); }
            set { SetProperty(InitProjectNoProperty, value); }
        }

        /// <summary>
        /// This pairs with InitProjectNo as a second text field with no reference behind it.
        /// </summary>
        [Label("期初任务号")]
        public static readonly Property<string> InitTaskNoProperty = P<PackingLabelLog>.Register(e => e.InitTaskNo);
        /// <summary>
        /// 期初任务号
        /// </summary>
        public string InitTaskNo
        {
            get { return GetProperty(InitTaskNoProperty); }
            set { SetProperty(InitTaskNoProperty, value); }
        }

        /// <summary>
        /// The parent package is recorded by its code as text rather than by a reference id.
        /// </summary>
        [Label("父级包装编码")]
        public static readonly Property<string> PackageNoProperty = P<PackingLabelLog>.Register(e => e.PackageNo);
        /// <summary>
        /// 父级包装编码
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }

        /// <summary>
        /// The lot is kept as text, not as a reference to a lot entity.
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<PackingLabelLog>.Register(e => e.LotCode);
        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// This is declared before ItemProperty because static initializers run top to bottom, and
        /// RegisterRef at ItemProperty needs this field already assigned.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingLabelLog>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// This must stay above ItemPackageRuleProperty further down, for the same
        /// initializer-order reason as ItemIdProperty.
        /// </summary>
        [Label("包装规则")]
        public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<PackingLabelLog>.RegisterRefId(e => e.ItemPackageRuleId, ReferenceType.Normal);
        /// <summary>
        /// 包装规则
        /// </summary>
        public double? ItemPackageRuleId
        {
            get { return GetRefNullableId(ItemPackageRuleIdProperty); }
            set { SetRefNullableId(ItemPackageRuleIdProperty, value); }
        }

        /// <summary>
        /// This is non-nullable here, while PackingLabelLogCriteria declares the same field as
        /// OperateType? so it can be left unset.
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OperateType> OperateTypeProperty = P<PackingLabelLog>.Register(e => e.OperateType);
        /// <summary>
        /// 操作类型
        /// </summary>
        public OperateType OperateType
        {
            get { return GetProperty(OperateTypeProperty); }
            set { SetProperty(OperateTypeProperty, value); }
        }

        /// <summary>
        /// This must stay above PackingTypeProperty, which is registered with this id property.
        /// </summary>
        [Label("包装类型")]
        public static readonly IRefIdProperty PackingTypeIdProperty = P<PackingLabelLog>.RegisterRefId(e => e.PackingTypeId, ReferenceType.Normal);
        /// <summary>
        /// 包装类型
        /// </summary>
        public double? PackingTypeId
        {
            get { return GetRefNullableId(PackingTypeIdProperty); }
            set { SetRefNullableId(PackingTypeIdProperty, value); }
        }

        /// <summary>
        /// This is paired with ItemIdProperty through RegisterRef, and the ItemCode, ItemName and
        /// ItemUnitName view properties read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PackingLabelLog>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// This is registered with RegisterView over p.Item.Code, so it has only a getter and is
        /// derived from the referenced item rather than stored by a setter.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PackingLabelLog>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// It is derived the same way as ItemCode, from p.Item.Name.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PackingLabelLog>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// This goes two references deep, from Item to Item.Unit, to reach the unit name.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<PackingLabelLog>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// This is typed as PackingUnit, and PackingTypeName and PackingTypeCode read Name and Code
        /// from this PackingUnit.
        /// </summary>
        public static readonly RefEntityProperty<PackingUnit> PackingTypeProperty = P<PackingLabelLog>.RegisterRef(e => e.PackingType, PackingTypeIdProperty);
        /// <summary>
        /// 包装类型
        /// </summary>
        public PackingUnit PackingType
        {
            get { return GetRefEntity(PackingTypeProperty); }
            set { SetRefEntity(PackingTypeProperty, value); }
        }

        /// <summary>
        /// This is a read-only view over p.PackingType.Name.
        /// </summary>
        [Label("包装类型名称")]
        public static readonly Property<string> PackingTypeNameProperty = P<PackingLabelLog>.RegisterView(e => e.PackingTypeName, p => p.PackingType.Name);
        /// <summary>
        /// 包装类型名称
        /// </summary>
        public string PackingTypeName
        {
            get { return GetProperty(PackingTypeNameProperty); }
        }

        /// <summary>
        /// Qty and PackedQty are independent decimal columns, and nothing in this class computes
        /// one from the other.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<PackingLabelLog>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// This is a stored flag set directly by callers and is not derived from LabelStatus.
        /// </summary>
        [Label("是否作废")]
        public static readonly Property<bool> IsScrappedProperty = P<PackingLabelLog>.Register(e => e.IsScrapped);
        /// <summary>
        /// 是否作废
        /// </summary>
        public bool IsScrapped
        {
            get { return GetProperty(IsScrappedProperty); }
            set { SetProperty(IsScrappedProperty, value); }
        }

        /// <summary>
        /// It marks the entry as serial-numbered and is stored as a plain bool.
        /// </summary>
        [Label("是否序列号")]
        public static readonly Property<bool> IsSequenceProperty = P<PackingLabelLog>.Register(e => e.IsSequence);
        /// <summary>
        /// 是否序列号
        /// </summary>
        public bool IsSequence
        {
            get { return GetProperty(IsSequenceProperty); }
            set { SetProperty(IsSequenceProperty, value); }
        }

        /// <summary>
        /// This is a plain stored flag, and ItemId stays a single nullable reference whatever its
        /// value.
        /// </summary>
        [Label("是否混包")]
        public static readonly Property<bool> IsMixPackingProperty = P<PackingLabelLog>.Register(e => e.IsMixPacking);
        /// <summary>
        /// 是否混包
        /// </summary>
        public bool IsMixPacking
        {
            get { return GetProperty(IsMixPackingProperty); }
            set { SetProperty(IsMixPackingProperty, value); }
        }

        /// <summary>
        /// This is free text describing the change, with no format imposed here.
        /// </summary>
        [Label("变更说明")]
        public static readonly Property<string> ChangeDescProperty = P<PackingLabelLog>.Register(e => e.ChangeDesc);
        /// <summary>
        /// 变更说明
        /// </summary>
        public string ChangeDesc
        {
            get { return GetProperty(ChangeDescProperty); }
            set { SetProperty(ChangeDescProperty, value); }
        }

        /// <summary>
        /// This is stored text registered with Register, not a view, unlike DefinitionName on
        /// PackingLabelItemExtProp.
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropNameProperty = P<PackingLabelLog>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// The order number is kept as text with no reference id.
        /// </summary>
        [Label("订单号")]
        public static readonly Property<string> OrderNoProperty = P<PackingLabelLog>.Register(e => e.OrderNo);
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// The type is written with its full namespace, and the field is paired with
        /// ItemPackageRuleIdProperty for the ItemPackageRuleCode view.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Packages.ItemPackageRule> ItemPackageRuleProperty = P<PackingLabelLog>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);
        /// <summary>
        /// 包装规则
        /// </summary>
        public CYVIVO.Packages.ItemPackageRule ItemPackageRule
        {
            get { return GetRefEntity(ItemPackageRuleProperty); }
            set { SetRefEntity(ItemPackageRuleProperty, value); }
        }

        /// <summary>
        /// This is a read-only view over p.ItemPackageRule.Code.
        /// </summary>
        [Label("包装规则编码")]
        public static readonly Property<string> ItemPackageRuleCodeProperty = P<PackingLabelLog>.RegisterView(e => e.ItemPackageRuleCode, p => p.ItemPackageRule.Code);
        /// <summary>
        /// 包装规则编码
        /// </summary>
        public string ItemPackageRuleCode
        {
            get { return GetProperty(ItemPackageRuleCodeProperty); }
        }

        /// <summary>
        /// This is a read-only view over p.PackingType.Code, alongside PackingTypeName.
        /// </summary>
        [Label("包装类型编码")]
        public static readonly Property<string> PackingTypeCodeProperty = P<PackingLabelLog>.RegisterView(e => e.PackingTypeCode, p => p.PackingType.Code);
        /// <summary>
        /// 包装类型编码
        /// </summary>
        public string PackingTypeCode
        {
            get { return GetProperty(PackingTypeCodeProperty); }
        }

        /// <summary>
        /// This is a stored decimal set by callers and is not derived from Qty.
        /// </summary>
        [Label("已包装数量")]
        public static readonly Property<decimal> PackedQtyProperty = P<PackingLabelLog>.Register(e => e.PackedQty);
        /// <summary>
        /// 已包装数量
        /// </summary>
        public decimal PackedQty
        {
            get { return GetProperty(PackedQtyProperty); }
            set { SetProperty(PackedQtyProperty, value); }
        }

    }

    internal class PackingLabelLogConfig : EntityConfig<PackingLabelLog>
    {
        protected override void ConfigMeta()
        {
            // This maps the entity to the named table PACK_LABEL_LOG with every registered
            // property.
            Meta.MapTable("PACK_LABEL_LOG").MapAllProperties();
        }
    }
}
