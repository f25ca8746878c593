/*
 * Defines one box-type line of a re-check packing rule. It holds per-box limits on item kinds
 * (ItemQty) and lots (LotQty), a mixing mode, and an optional item category level. It is a child
 * of RePackageRule through a parent reference. Two read-only view properties expose the category
 * level's code and the parent rule's code as values of this row. RePackageController selects these
 * rows by the parent rule's customer and by BoxType, and it returns the first match.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packages;

namespace CYVIVO.Packages.Rules
{
    /// <summary>
    /// 复核装箱规则明细：一个箱型每箱允许的品种数、批次数（0 或空为不限）和混放方式；
    /// 按品类层级不允许混放时，分类层级为混放判断的品类节点
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("复核装箱规则明细")]
    public class RePackageRuleDetail : DataEntity
    {
        /// <summary>
        /// This parent reference ties the detail to its rule. The controller's query navigates
        /// through it to reach RePackageRule.CustomerId.
        /// </summary>
        [Label("复核装箱规则")]
        public static readonly IRefIdProperty RePackageRuleIdProperty = P<RePackageRuleDetail>.RegisterRefId(e => e.RePackageRuleId, ReferenceType.Parent);
        public double RePackageRuleId
        {
            get { return (double)GetRefId(RePackageRuleIdProperty); }
            set { SetRefId(RePackageRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<RePackageRule> RePackageRuleProperty = P<RePackageRuleDetail>.RegisterRef(e => e.RePackageRule, RePackageRuleIdProperty);
        /// <summary>
        /// 复核装箱规则
        /// </summary>
        public RePackageRule RePackageRule
        {
            get { return GetRefEntity(RePackageRuleProperty); }
            set { SetRefEntity(RePackageRuleProperty, value); }
        }

        /// <summary>
        /// BoxType is one half of the lookup key used by RePackageController, together with the
        /// parent rule's customer.
        /// </summary>
        [Label("箱型")]
        public static readonly Property<BoxType> BoxTypeProperty = P<RePackageRuleDetail>.Register(e => e.BoxType);
        /// <summary>
        /// 箱型
        /// </summary>
        public BoxType BoxType
        {
            get { return GetProperty(BoxTypeProperty); }
            set { SetProperty(BoxTypeProperty, value); }
        }

        /// <summary>
        /// This value is nullable. Per the class summary, null or 0 means no limit, while a value
        /// of 3 allows at most three different items in one box.
        /// </summary>
        [Label("品种数")]
        public static readonly Property<int?> ItemQtyProperty = P<RePackageRuleDetail>.Register(e => e.ItemQty);
        /// <summary>
        /// 每箱品种数
        /// </summary>
        public int? ItemQty
        {
            get { return GetProperty(ItemQtyProperty); }
            set { SetProperty(ItemQtyProperty, value); }
        }

        /// <summary>
        /// This follows the same convention as ItemQty: null or 0 leaves the number of lots per box
        /// unrestricted.
        /// </summary>
        [Label("批次数")]
        public static readonly Property<int?> LotQtyProperty = P<RePackageRuleDetail>.Register(e => e.LotQty);
        /// <summary>
        /// 每箱批次数
        /// </summary>
        public int? LotQty
        {
            get { return GetProperty(LotQtyProperty); }
            set { SetProperty(LotQtyProperty, value); }
        }

        /// <summary>
        /// Per the class summary, ItemCategoryLevel is the node used to judge mixing when this mode
        /// disallows mixing by category level.
        /// </summary>
        [Label("混放方式")]
        public static readonly Property<MixedType> MixedTypeProperty = P<RePackageRuleDetail>.Register(e => e.MixedType);
        /// <summary>
        /// 混放方式
        /// </summary>
        public MixedType MixedType
        {
            get { return GetProperty(MixedTypeProperty); }
            set { SetProperty(MixedTypeProperty, value); }
        }

        /// <summary>
        /// This is an optional reference read through GetRefNullableId. It can therefore stay null
        /// for rules whose mixing mode does not depend on a category level.
        /// </summary>
        [Label("分类层级")]
        public static readonly IRefIdProperty ItemCategoryLevelIdProperty = P<RePackageRuleDetail>.RegisterRefId(e => e.ItemCategoryLevelId, ReferenceType.Normal);
        public double? ItemCategoryLevelId
        {
            get { return (double?)GetRefNullableId(ItemCategoryLevelIdProperty); }
            set { SetRefNullableId(ItemCategoryLevelIdProperty, value); }
        }

        public static readonly RefEntityProperty<ItemCategoryLevel> ItemCategoryLevelProperty = P<RePackageRuleDetail>.RegisterRef(e => e.ItemCategoryLevel, ItemCategoryLevelIdProperty);
        /// <summary>
        /// 分类层级
        /// </summary>
        public ItemCategoryLevel ItemCategoryLevel
        {
            get { return GetRefEntity(ItemCategoryLevelProperty); }
            set { SetRefEntity(ItemCategoryLevelProperty, value); }
        }

        /// <summary>
        /// This view property takes its value from the path p.ItemCategoryLevel.Code and has no
        /// setter.
        /// </summary>
        [Label("分类层级编码")]
        public static readonly Property<string> ItemCategoryLevelCodeProperty = P<RePackageRuleDetail>.RegisterView(e => e.ItemCategoryLevelCode, p => p.ItemCategoryLevel.Code);
        /// <summary>
        /// 分类层级编码
        /// </summary>
        public string ItemCategoryLevelCode
        {
            get { return GetProperty(ItemCategoryLevelCodeProperty); }
        }

        /// <summary>
        /// This view property reads the parent rule's Code through RePackageRule and is read-only
        /// like ItemCategoryLevelCode.
        /// </summary>
        [Label("规则编码")]
        public static readonly Property<string> RePacageRuleCodeProperty = P<RePackageRuleDetail>.RegisterView(e => e.RePacageRuleCode, p => p.RePackageRule.Code);
        /// <summary>
        /// 复核装箱规则编码
        /// </summary>
        public string RePacageRuleCode
        {
            get { return GetProperty(RePacageRuleCodeProperty); }
        }
    }

    internal class RePackageRuleDetailConfig : EntityConfig<RePackageRuleDetail>
    {
        protected override void ConfigMeta()
        {
            // View properties are registered with RegisterView rather than Register, and they go
            // through the same MapAllProperties call as the other properties.
            Meta.MapTable().MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
