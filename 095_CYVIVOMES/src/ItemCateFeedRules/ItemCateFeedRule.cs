/*
 * Defines a stored feed rule keyed by a three-level item category (large, middle, small), with
 * three optional settings for automatic preparation, material deduction and acquisition method.
 * Each category level is a double id paired with a reference property that resolves the
 * ItemCategory entity. Three read-only view properties expose those categories' names.
 * ItemCateFeedRuleConfig maps the entity to the MES_Feed_Rule table. ItemCateFeedRuleController
 * queries these rows and matches them to items through SmallCategoryId.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.MES.WorkOrders;
using CYVIVO.MES;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ItemCateFeedRules
{
    /// <summary>MES_Feed_Rule 物料分类投料规则 entity class</summary>
    [Serializable]
    [RootEntity, ConditionQueryType(typeof(ItemCateFeedRuleCriteria)), CYVIVO.ObjectModel.Label(@"物料分类投料规则"), CYVIVO.ObjectModel.DisplayMember(@"LargeCategory")]
    public class ItemCateFeedRule: DataEntity 
    {
        #region Entity Property Definition
        /// <summary>大类编码 Property</summary>
		[Label(@"大类编码")]
        public static readonly IRefIdProperty LargeCategoryIdProperty = P<ItemCateFeedRule>.RegisterRefId<double>(e => e.LargeCategoryId, ReferenceType.Normal);
        /// <summary>大类编码 Property</summary>
        public double LargeCategoryId
        {
            // Reads the id from the framework's ref-id storage and unboxes it as double, which
            // matches the RegisterRefId<double> registration; the class keeps no field of its own
            // for it.
            get { return (double)GetRefId(LargeCategoryIdProperty); }
            // LargeCategoryProperty is registered on top of this same id property, so the id and
            // the entity reference describe one link.
            set { SetRefId(LargeCategoryIdProperty, value); }
        }
        /// <summary>大类编码 Reference Property</summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ItemCategory> LargeCategoryProperty = P<ItemCateFeedRule>.RegisterRef<CYVIVO.Items.ItemCategory>(e => e.LargeCategory, LargeCategoryIdProperty);
        /// <summary>大类编码 Property</summary>
        public CYVIVO.Items.ItemCategory LargeCategory
        {
            // Resolves the ItemCategory for the id stored under LargeCategoryIdProperty through
            // GetRefEntity.
            get { return GetRefEntity<CYVIVO.Items.ItemCategory>(LargeCategoryProperty); }
            set { SetRefEntity(LargeCategoryProperty, value); }
        }
        /// <summary>中类编码 Property</summary>
		[Label(@"中类编码")]
        public static readonly IRefIdProperty MiddleCategoryIdProperty = P<ItemCateFeedRule>.RegisterRefId<double>(e => e.MiddleCategoryId, ReferenceType.Normal);
        /// <summary>中类编码 Property</summary>
        public double MiddleCategoryId
        {
            // Same id pattern as LargeCategoryId, for the middle level; GetItems filters on it
            // only when it is non-zero.
            get { return (double)GetRefId(MiddleCategoryIdProperty); }
            set { SetRefId(MiddleCategoryIdProperty, value); }
        }
        /// <summary>中类编码 Reference Property</summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ItemCategory> MiddleCategoryProperty = P<ItemCateFeedRule>.RegisterRef<CYVIVO.Items.ItemCategory>(e => e.MiddleCategory, MiddleCategoryIdProperty);
        /// <summary>中类编码 Property</summary>
        public CYVIVO.Items.ItemCategory MiddleCategory
        {
            // Resolves the middle-level ItemCategory from MiddleCategoryIdProperty.
            get { return GetRefEntity<CYVIVO.Items.ItemCategory>(MiddleCategoryProperty); }
            set { SetRefEntity(MiddleCategoryProperty, value); }
        }
        /// <summary>小类编码 Property</summary>
		[Label(@"小类编码")]
        public static readonly IRefIdProperty SmallCategoryIdProperty = P<ItemCateFeedRule>.RegisterRefId<double>(e => e.SmallCategoryId, ReferenceType.Normal);
        /// <summary>小类编码 Property</summary>
        public double SmallCategoryId
        {
            // The small-category id is the only level the controller uses to match rules to items,
            // in both GetItemCateFeedRules and GetItemCateFeedRule.
            get { return (double)GetRefId(SmallCategoryIdProperty); }
            set { SetRefId(SmallCategoryIdProperty, value); }
        }
        /// <summary>小类编码 Reference Property</summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ItemCategory> SmallCategoryProperty = P<ItemCateFeedRule>.RegisterRef<CYVIVO.Items.ItemCategory>(e => e.SmallCategory, SmallCategoryIdProperty);
        /// <summary>小类编码 Property</summary>
        public CYVIVO.Items.ItemCategory SmallCategory
        {
            // Resolves the small-level ItemCategory from SmallCategoryIdProperty.
            get { return GetRefEntity<CYVIVO.Items.ItemCategory>(SmallCategoryProperty); }
            set { SetRefEntity(SmallCategoryProperty, value); }
        }
        /// <summary>自动备料 Property</summary>
		[Label(@"自动备料")]
        public static readonly Property<YesNo?> AutoPreparationProperty = P<ItemCateFeedRule>.Register<YesNo?>(e => e.AutoPreparation);
        /// <summary>自动备料 Property</summary>
        public YesNo? AutoPreparation
        {
            // Nullable, so a rule may carry no YesNo value; on the criteria side a null here means
            // GetItems skips this filter.
            get { return GetProperty(AutoPreparationProperty); }
            set { SetProperty(AutoPreparationProperty, value); }
        }
        /// <summary>扣料方式 Property</summary>
		[Label(@"扣料方式")]
        public static readonly Property<MaterialDeductionEnum?> MaterialDeductionProperty = P<ItemCateFeedRule>.Register<MaterialDeductionEnum?>(e => e.MaterialDeduction);
        /// <summary>扣料方式 Property</summary>
        public MaterialDeductionEnum? MaterialDeduction
        {
            // Nullable deduction mode; a null criteria value leaves this column unfiltered in
            // GetItems.
            get { return GetProperty(MaterialDeductionProperty); }
            set { SetProperty(MaterialDeductionProperty, value); }
        }
        /// <summary>采集方式 Property</summary>
		[Label(@"采集方式")]
        public static readonly Property<AcqMethodEnum?> AcqMethodProperty = P<ItemCateFeedRule>.Register<AcqMethodEnum?>(e => e.AcqMethod);
        /// <summary>采集方式 Property</summary>
        public AcqMethodEnum? AcqMethod
        {
            // Nullable acquisition method; it is handled the same way as the two settings above
            // when filtering.
            get { return GetProperty(AcqMethodProperty); }
            set { SetProperty(AcqMethodProperty, value); }
        }
        /// <summary>大类名称 Property</summary>
		[Label(@"大类名称")]
        public static readonly Property<string> LargeCategoryNameProperty = P<ItemCateFeedRule>.RegisterView<string>(e => e.LargeCategoryName, p => p.LargeCategory.Name);
        /// <summary>大类名称 Property</summary>
        public string LargeCategoryName
        {
            // Read-only view of LargeCategory.Name registered with RegisterView and given no
            // setter; GetItems requests view properties with LoadWithViewProperty when it loads
            // rules.
            get { return GetProperty(LargeCategoryNameProperty); }
        }
        /// <summary>中类名称 Property</summary>
		[Label(@"中类名称")]
        public static readonly Property<string> MiddleCategoryNameProperty = P<ItemCateFeedRule>.RegisterView<string>(e => e.MiddleCategoryName, p => p.MiddleCategory.Name);
        /// <summary>中类名称 Property</summary>
        public string MiddleCategoryName
        {
            // Same read-only view, taken from MiddleCategory.Name.
            get { return GetProperty(MiddleCategoryNameProperty); }
        }
        /// <summary>小类名称 Property</summary>
		[Label(@"小类名称")]
        public static readonly Property<string> SmallCategoryNameProperty = P<ItemCateFeedRule>.RegisterView<string>(e => e.SmallCategoryName, p => p.SmallCategory.Name);
        /// <summary>小类名称 Property</summary>
        public string SmallCategoryName
        {
            // Same read-only view, taken from SmallCategory.Name.
            get { return GetProperty(SmallCategoryNameProperty); }
        }
        #endregion //Entity Property Definition
    }
    /// <summary>
    /// Metadata configuration for ItemCateFeedRule through EntityConfig&lt;ItemCateFeedRule&gt;; it
    /// is internal, so only this assembly sees it.
    /// </summary>
    internal class ItemCateFeedRuleConfig: EntityConfig<ItemCateFeedRule>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to MES_Feed_Rule with MapAllProperties rather than one mapping call
            // per column.
            Meta.MapTable(@"MES_Feed_Rule").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
