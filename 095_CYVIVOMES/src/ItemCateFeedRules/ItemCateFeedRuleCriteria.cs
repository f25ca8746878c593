/*
 * Holds the filter values for searching feed rules. It mirrors ItemCateFeedRule's three category
 * ids, each with its ItemCategory reference, and its three nullable settings. Fetch, the override
 * of Criteria's fetch step, resolves ItemCateFeedRuleController and passes this object to
 * GetItems. There a category id of 0 or empty, or a null setting, means no filter. Paging and sort
 * come from the PagingInfo and OrderInfoList members inherited from Criteria.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ItemCateFeedRules
{
    /// <summary>
    /// ItemCateFeedRule names this class as its ConditionQueryType, so it is the query form for
    /// that entity.
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class ItemCateFeedRuleCriteria : Criteria
    {
        #region Entity Proeprty Definition
        /// <summary>大类编码 Property</summary>
		[Label(@"大类编码")]
        public static readonly IRefIdProperty LargeCategoryIdProperty = P<ItemCateFeedRuleCriteria>.RegisterRefId<double>(e => e.LargeCategoryId, ReferenceType.Normal);
        /// <summary>大类编码 Property</summary>
        public double LargeCategoryId
        {
            // Leave at 0 to search every large category; GetItems skips this filter for 0 or
            // empty.
            get { return (double)GetRefId(LargeCategoryIdProperty); }
            set { SetRefId(LargeCategoryIdProperty, value); }
        }
        /// <summary>大类编码 Reference Property</summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ItemCategory> LargeCategoryProperty = P<ItemCateFeedRuleCriteria>.RegisterRef<CYVIVO.Items.ItemCategory>(e => e.LargeCategory, LargeCategoryIdProperty);
        /// <summary>大类编码 Property</summary>
        public CYVIVO.Items.ItemCategory LargeCategory
        {
            get { return GetRefEntity<CYVIVO.Items.ItemCategory>(LargeCategoryProperty); }
            // Setting the entity sets the same link as LargeCategoryId, because both are
            // registered on LargeCategoryIdProperty.
            set { SetRefEntity(LargeCategoryProperty, value); }
        }
        /// <summary>中类编码 Property</summary>
		[Label(@"中类编码")]
        public static readonly IRefIdProperty MiddleCategoryIdProperty = P<ItemCateFeedRuleCriteria>.RegisterRefId<double>(e => e.MiddleCategoryId, ReferenceType.Normal);
        /// <summary>中类编码 Property</summary>
        public double MiddleCategoryId
        {
            // 0 means no middle-category filter; a non-zero value filters on its own, with no
            // check that it lies under the chosen large category.
            get { return (double)GetRefId(MiddleCategoryIdProperty); }
            set { SetRefId(MiddleCategoryIdProperty, value); }
        }
        /// <summary>中类编码 Reference Property</summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ItemCategory> MiddleCategoryProperty = P<ItemCateFeedRuleCriteria>.RegisterRef<CYVIVO.Items.ItemCategory>(e => e.MiddleCategory, MiddleCategoryIdProperty);
        /// <summary>中类编码 Property</summary>
        public CYVIVO.Items.ItemCategory MiddleCategory
        {
            get { return GetRefEntity<CYVIVO.Items.ItemCategory>(MiddleCategoryProperty); }
            set { SetRefEntity(MiddleCategoryProperty, value); }
        }
        /// <summary>小类编码 Property</summary>
		[Label(@"小类编码")]
        public static readonly IRefIdProperty SmallCategoryIdProperty = P<ItemCateFeedRuleCriteria>.RegisterRefId<double>(e => e.SmallCategoryId, ReferenceType.Normal);
        /// <summary>小类编码 Property</summary>
        public double SmallCategoryId
        {
            // 0 means no small-category filter.
            get { return (double)GetRefId(SmallCategoryIdProperty); }
            set { SetRefId(SmallCategoryIdProperty, value); }
        }
        /// <summary>小类编码 Reference Property</summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ItemCategory> SmallCategoryProperty = P<ItemCateFeedRuleCriteria>.RegisterRef<CYVIVO.Items.ItemCategory>(e => e.SmallCategory, SmallCategoryIdProperty);
        /// <summary>小类编码 Property</summary>
        public CYVIVO.Items.ItemCategory SmallCategory
        {
            get { return GetRefEntity<CYVIVO.Items.ItemCategory>(SmallCategoryProperty); }
            set { SetRefEntity(SmallCategoryProperty, value); }
        }
        /// <summary>自动备料 Property</summary>
		[Label(@"自动备料")]
        public static readonly Property<YesNo?> AutoPreparationProperty = P<ItemCateFeedRuleCriteria>.Register<YesNo?>(e => e.AutoPreparation);
        /// <summary>自动备料 Property</summary>
        public YesNo? AutoPreparation
        {
            // Null searches all rules; a YesNo value keeps only rules equal to it, so rules whose
            // AutoPreparation is null do not match a set value.
            get { return GetProperty(AutoPreparationProperty); }
            set { SetProperty(AutoPreparationProperty, value); }
        }
        /// <summary>扣料方式 Property</summary>
		[Label(@"扣料方式")]
        public static readonly Property<MaterialDeductionEnum?> MaterialDeductionProperty = P<ItemCateFeedRuleCriteria>.Register<MaterialDeductionEnum?>(e => e.MaterialDeduction);
        /// <summary>扣料方式 Property</summary>
        public MaterialDeductionEnum? MaterialDeduction
        {
            // Null leaves deduction mode unfiltered; a set value must match exactly.
            get { return GetProperty(MaterialDeductionProperty); }
            set { SetProperty(MaterialDeductionProperty, value); }
        }
        /// <summary>采集方式 Property</summary>
		[Label(@"采集方式")]
        public static readonly Property<AcqMethodEnum?> AcqMethodProperty = P<ItemCateFeedRuleCriteria>.Register<AcqMethodEnum?>(e => e.AcqMethod);
        /// <summary>采集方式 Property</summary>
        public AcqMethodEnum? AcqMethod
        {
            // Null leaves acquisition method unfiltered; a set value must match exactly.
            get { return GetProperty(AcqMethodProperty); }
            set { SetProperty(AcqMethodProperty, value); }
        }
        #endregion //Entity Proeprty Definition
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each call; nothing is cached
            // on this instance.
            var ctrl = AppRuntime.Service.Resolve<ItemCateFeedRuleController>();
            // Returns the paged, sorted list from GetItems as the untyped EntityList the base
            // class expects.
            return ctrl.GetItems(this);
        }
    }
}
