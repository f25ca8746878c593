/*
 * Root entity for one item's packaging rule, stored in ITEM_PACKAGE_RULE. It keeps its own code,
 * name, description, default flag and receiving level. It also holds a required reference to an
 * Item, an optional one to a PackageRule, and read-only view values taken from those references.
 * Its packaging levels live in ItemPackageRuleDetail children, reached through
 * ItemPackageRuleDetailList. Each value is declared once as a static registered property and is
 * read or written through the base-class helpers, while ItemPackageRuleConfig supplies the table
 * mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 物料包装规则：一个物料的各级包装（明细为各级包装单位及其数量），IsDefault 为物料的默认规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("物料包装规则")]
    [DisplayMember(nameof(Code))]
    public class ItemPackageRule : DataEntity
    {
        #region 属性

        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ItemPackageRule>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ItemPackageRule>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<ItemPackageRule>.Register(e => e.Description);
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// Stored per rule; this entity does not itself limit an item to a single default rule.
        /// </summary>
        [Label("是否默认")]
        public static readonly Property<bool> IsDefaultProperty = P<ItemPackageRule>.Register(e => e.IsDefault);
        /// <summary>
        /// 是否默认
        /// </summary>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        [Label("收货包装层级")]
        public static readonly Property<int> PackageLevelProperty = P<ItemPackageRule>.Register(e => e.PackageLevel);
        /// <summary>
        /// 收货包装层级（按送货收货时取顺序号为该层级的规则明细）
        /// </summary>
        public int PackageLevel
        {
            // Plain int, so an unset level reads as 0.
            get { return GetProperty(PackageLevelProperty); }
            set { SetProperty(PackageLevelProperty, value); }
        }

        /// <summary>
        /// The item id is read with GetRefId and cast to double, while PackageRuleId uses the
        /// nullable helpers. An item is therefore expected on every rule, and a package rule is
        /// optional.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemPackageRule>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemPackageRule>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ItemPackageRule>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemPackageRule>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("包装规则")]
        public static readonly IRefIdProperty PackageRuleIdProperty = P<ItemPackageRule>.RegisterRefId(e => e.PackageRuleId, ReferenceType.Normal);
        public double? PackageRuleId
        {
            get { return GetRefNullableId(PackageRuleIdProperty); }
            set { SetRefNullableId(PackageRuleIdProperty, value); }
        }

        /// <summary>
        /// Entity side of PackageRuleId; the two are registered together, so PackageRule and
        /// PackageRuleId describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<PackageRule> PackageRuleProperty = P<ItemPackageRule>.RegisterRef(e => e.PackageRule, PackageRuleIdProperty);
        /// <summary>
        /// 包装规则
        /// </summary>
        public PackageRule PackageRule
        {
            get { return GetRefEntity(PackageRuleProperty); }
            set { SetRefEntity(PackageRuleProperty, value); }
        }

        [Label("包装规则编码")]
        public static readonly Property<string> PackageRuleCodeProperty = P<ItemPackageRule>.RegisterView<string>(e => e.PackageRuleCode, p => p.PackageRule.Code);
        /// <summary>
        /// 包装规则编码
        /// </summary>
        public string PackageRuleCode
        {
            get { return GetProperty(PackageRuleCodeProperty); }
        }


        /// <summary>
        /// Fetched with GetLazyList and exposed without a setter, so details are added to or
        /// removed from the returned list. Each child points back to this rule through its Parent
        /// reference.
        /// </summary>
        public static readonly ListProperty<EntityList<ItemPackageRuleDetail>> ItemPackageRuleDetailListProperty = P<ItemPackageRule>.RegisterList(e => e.ItemPackageRuleDetailList);
        /// <summary>
        /// 包装规则明细（各级包装）
        /// </summary>
        public EntityList<ItemPackageRuleDetail> ItemPackageRuleDetailList
        {
            get { return GetLazyList(ItemPackageRuleDetailListProperty); }
        }

        #endregion
    }

    internal class ItemPackageRuleConfig : EntityConfig<ItemPackageRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ITEM_PACKAGE_RULE").MapAllProperties();
            // Only the item reference is marked IgnoreFK, so ITEM_ID gets no foreign key; no such
            // call is made for PackageRuleId.
            Meta.Property(ItemPackageRule.ItemIdProperty).ColumnMeta.IgnoreFK();
            Meta.EnablePhantoms();
        }
    }
}
