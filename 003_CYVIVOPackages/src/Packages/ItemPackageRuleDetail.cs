/*
 * Child entity for one packaging level of an ItemPackageRule, stored in ITEM_PACKAGE_RULE_DTL. Its
 * parent id is registered with ReferenceType.Parent, which matches it to the rule's
 * ItemPackageRuleDetailList. It stores quantities, flags, dimensions and a sequence number. It
 * also holds optional references to a number rule, a print template and a source id, plus
 * read-only view properties that copy codes, names and the unit type from the referenced
 * PackingUnit, NumberRule and PrintTemplate. Every value goes through a static property registered
 * once and read or written with GetProperty/SetProperty or the reference id helpers.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packages;
using CYVIVO.Common.Prints;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 物料包装规则明细：一级包装。Qty 为该级包装所含的主单位数量，LevelQty 为所含下一级包装的数量
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("物料包装规则明细")]
    public class ItemPackageRuleDetail : DataEntity
    {
        #region 属性

        [Label("物料包装规则")]
        public static readonly IRefIdProperty ItemPackageRuleIdProperty = P<ItemPackageRuleDetail>.RegisterRefId(e => e.ItemPackageRuleId, ReferenceType.Parent);
        public double ItemPackageRuleId
        {
            get { return (double)GetRefId(ItemPackageRuleIdProperty); }
            set { SetRefId(ItemPackageRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<ItemPackageRule> ItemPackageRuleProperty = P<ItemPackageRuleDetail>.RegisterRef(e => e.ItemPackageRule, ItemPackageRuleIdProperty);
        /// <summary>
        /// 物料包装规则
        /// </summary>
        public ItemPackageRule ItemPackageRule
        {
            get { return GetRefEntity(ItemPackageRuleProperty); }
            set { SetRefEntity(ItemPackageRuleProperty, value); }
        }

        [Label("包装单位")]
        public static readonly IRefIdProperty PackageUnitIdProperty = P<ItemPackageRuleDetail>.RegisterRefId(e => e.PackageUnitId, ReferenceType.Normal);
        public double PackageUnitId
        {
            get { return (double)GetRefId(PackageUnitIdProperty); }
            set { SetRefId(PackageUnitIdProperty, value); }
        }

        public static readonly RefEntityProperty<PackingUnit> PackageUnitProperty = P<ItemPackageRuleDetail>.RegisterRef(e => e.PackageUnit, PackageUnitIdProperty);
        /// <summary>
        /// 包装单位
        /// </summary>
        public PackingUnit PackageUnit
        {
            get { return GetRefEntity(PackageUnitProperty); }
            set { SetRefEntity(PackageUnitProperty, value); }
        }

        [Label("包装单位编码")]
        public static readonly Property<string> PackageUnitCodeProperty = P<ItemPackageRuleDetail>.RegisterView<string>(e => e.PackageUnitCode, p => p.PackageUnit.Code);
        /// <summary>
        /// 包装单位编码
        /// </summary>
        public string PackageUnitCode
        {
            get { return GetProperty(PackageUnitCodeProperty); }
        }

        [Label("包装单位名称")]
        public static readonly Property<string> PackageUnitNameProperty = P<ItemPackageRuleDetail>.RegisterView<string>(e => e.PackageUnitName, p => p.PackageUnit.Name);
        /// <summary>
        /// 包装单位名称
        /// </summary>
        public string PackageUnitName
        {
            get { return GetProperty(PackageUnitNameProperty); }
        }

        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<ItemPackageRuleDetail>.RegisterView<string>(e => e.UnitName, p => p.PackageUnit.Name);
        /// <summary>
        /// 单位（本级包装的单位名称）
        /// </summary>
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
        }

        [Label("包装单位类型")]
        public static readonly Property<PackageUnitType> PackageUnitTypeProperty = P<ItemPackageRuleDetail>.RegisterView<PackageUnitType>(e => e.PackageUnitType, p => p.PackageUnit.PackageUnitType);
        /// <summary>
        /// 包装单位类型
        /// </summary>
        public PackageUnitType PackageUnitType
        {
            get { return GetProperty(PackageUnitTypeProperty); }
        }

        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ItemPackageRuleDetail>.Register(e => e.Qty);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("层级数量")]
        public static readonly Property<decimal> LevelQtyProperty = P<ItemPackageRuleDetail>.Register(e => e.LevelQty);
        /// <summary>
        /// 层级数量
        /// </summary>
        public decimal LevelQty
        {
            get { return GetProperty(LevelQtyProperty); }
            set { SetProperty(LevelQtyProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<ItemPackageRuleDetail>.Register(e => e.Description);
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        [Label("是否主单位")]
        public static readonly Property<bool> IsMasterUnitProperty = P<ItemPackageRuleDetail>.Register(e => e.IsMasterUnit);
        /// <summary>
        /// 是否主单位
        /// </summary>
        public bool IsMasterUnit
        {
            get { return GetProperty(IsMasterUnitProperty); }
            set { SetProperty(IsMasterUnitProperty, value); }
        }

        [Label("是否最小包装")]
        public static readonly Property<bool> IsMinPackingProperty = P<ItemPackageRuleDetail>.Register(e => e.IsMinPacking);
        /// <summary>
        /// 是否最小包装
        /// </summary>
        public bool IsMinPacking
        {
            get { return GetProperty(IsMinPackingProperty); }
            set { SetProperty(IsMinPackingProperty, value); }
        }

        [Label("是否序列号管理")]
        public static readonly Property<bool> IsSequenceProperty = P<ItemPackageRuleDetail>.Register(e => e.IsSequence);
        /// <summary>
        /// 是否序列号管理
        /// </summary>
        public bool IsSequence
        {
            get { return GetProperty(IsSequenceProperty); }
            set { SetProperty(IsSequenceProperty, value); }
        }

        [Label("是否包装")]
        public static readonly Property<bool> IsPackageProperty = P<ItemPackageRuleDetail>.Register(e => e.IsPackage);
        /// <summary>
        /// 是否包装
        /// </summary>
        public bool IsPackage
        {
            get { return GetProperty(IsPackageProperty); }
            set { SetProperty(IsPackageProperty, value); }
        }

        [Label("是否打印")]
        public static readonly Property<bool> IsPrintProperty = P<ItemPackageRuleDetail>.Register(e => e.IsPrint);
        /// <summary>
        /// 是否打印
        /// </summary>
        public bool IsPrint
        {
            get { return GetProperty(IsPrintProperty); }
            set { SetProperty(IsPrintProperty, value); }
        }

        [Label("是否入库标签")]
        public static readonly Property<bool> IsInStockLabelProperty = P<ItemPackageRuleDetail>.Register(e => e.IsInStockLabel);
        /// <summary>
        /// 是否入库标签
        /// </summary>
        public bool IsInStockLabel
        {
            get { return GetProperty(IsInStockLabelProperty); }
            set { SetProperty(IsInStockLabelProperty, value); }
        }

        [Label("是否出库标签")]
        public static readonly Property<bool> IsOutStockLabelProperty = P<ItemPackageRuleDetail>.Register(e => e.IsOutStockLabel);
        /// <summary>
        /// 是否出库标签
        /// </summary>
        public bool IsOutStockLabel
        {
            get { return GetProperty(IsOutStockLabelProperty); }
            set { SetProperty(IsOutStockLabelProperty, value); }
        }

        [Label("长")]
        public static readonly Property<decimal> LengthProperty = P<ItemPackageRuleDetail>.Register(e => e.Length);
        /// <summary>
        /// 长
        /// </summary>
        public decimal Length
        {
            get { return GetProperty(LengthProperty); }
            set { SetProperty(LengthProperty, value); }
        }

        [Label("宽")]
        public static readonly Property<decimal> WidthProperty = P<ItemPackageRuleDetail>.Register(e => e.Width);
        /// <summary>
        /// 宽
        /// </summary>
        public decimal Width
        {
            get { return GetProperty(WidthProperty); }
            set { SetProperty(WidthProperty, value); }
        }

        [Label("高")]
        public static readonly Property<decimal> HeightProperty = P<ItemPackageRuleDetail>.Register(e => e.Height);
        /// <summary>
        /// 高
        /// </summary>
        public decimal Height
        {
            get { return GetProperty(HeightProperty); }
            set { SetProperty(HeightProperty, value); }
        }

        [Label("体积")]
        public static readonly Property<decimal> VolumeProperty = P<ItemPackageRuleDetail>.Register(e => e.Volume);
        /// <summary>
        /// 体积
        /// </summary>
        public decimal Volume
        {
            get { return GetProperty(VolumeProperty); }
            set { SetProperty(VolumeProperty, value); }
        }

        [Label("重量")]
        public static readonly Property<decimal> WeightProperty = P<ItemPackageRuleDetail>.Register(e => e.Weight);
        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight
        {
            get { return GetProperty(WeightProperty); }
            set { SetProperty(WeightProperty, value); }
        }

        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<ItemPackageRuleDetail>.RegisterRefId(e => e.NumberRuleId, ReferenceType.Normal);
        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<ItemPackageRuleDetail>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        /// <summary>
        /// 编码规则
        /// </summary>
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        [Label("编码规则编码")]
        public static readonly Property<string> NumberRuleCodeProperty = P<ItemPackageRuleDetail>.RegisterView<string>(e => e.NumberRuleCode, p => p.NumberRule.Code);
        /// <summary>
        /// 编码规则编码
        /// </summary>
        public string NumberRuleCode
        {
            get { return GetProperty(NumberRuleCodeProperty); }
        }

        [Label("打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<ItemPackageRuleDetail>.RegisterRefId(e => e.PrintTemplateId, ReferenceType.Normal);
        public double? PrintTemplateId
        {
            get { return GetRefNullableId(PrintTemplateIdProperty); }
            set { SetRefNullableId(PrintTemplateIdProperty, value); }
        }

        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty = P<ItemPackageRuleDetail>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        /// <summary>
        /// 打印模板
        /// </summary>
        public PrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }

        [Label("打印模板名称")]
        public static readonly Property<string> PrintTemplateNameProperty = P<ItemPackageRuleDetail>.RegisterView<string>(e => e.PrintTemplateName, p => p.PrintTemplate.FileName);
        /// <summary>
        /// 打印模板名称（模板文件名）
        /// </summary>
        public string PrintTemplateName
        {
            get { return GetProperty(PrintTemplateNameProperty); }
        }

        [Label("序号")]
        public static readonly Property<int> FSEQUENCEProperty = P<ItemPackageRuleDetail>.Register(e => e.FSEQUENCE);
        /// <summary>
        /// 序号
        /// </summary>
        public int FSEQUENCE
        {
            get { return GetProperty(FSEQUENCEProperty); }
            set { SetProperty(FSEQUENCEProperty, value); }
        }

        [Label("来源Id")]
        public static readonly IRefIdProperty SourceIdProperty = P<ItemPackageRuleDetail>.RegisterRefId(e => e.SourceId, ReferenceType.Normal);
        public double? SourceId
        {
            get { return GetRefNullableId(SourceIdProperty); }
            set { SetRefNullableId(SourceIdProperty, value); }
        }

        #endregion
    }

    internal class ItemPackageRuleDetailConfig : EntityConfig<ItemPackageRuleDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the detail onto ITEM_PACKAGE_RULE_DTL, with phantom support enabled the same
            // way as for ItemPackageRule.
            Meta.MapTable("ITEM_PACKAGE_RULE_DTL").MapAllProperties();
            Meta.EnablePhantoms();
            // 包装层级按排序号从内到外（包装采集按 GetIndex 找上一层）
            Meta.EnableSort();
        }
    }
}
