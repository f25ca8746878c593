/*
 * Query criteria for standard recipes. Each filter value is a managed property registered on the
 * class and held in the property store rather than a backing field. Fetch hands the whole criteria
 * object to the resolved StandardRecipeController's GetList and returns its EntityList. The
 * constructor presets IsHistory to No, so every new query carries that filter value until a caller
 * changes it. State and IsHistory are nullable types, so both filters can be left without a value.
 */
#pragma warning disable 1591

namespace CYVIVO.MES.StandardRecipes
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Services;
    using CYVIVO.MES.StandardRecipes.Enums;

    /// <summary>
    /// 标准配方 - Criteria
    /// </summary>
    [Serializable]
    [QueryEntity]
    public class StandardRecipeCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 配方头Code
        /// </summary>
        [Label("配方编码")]
        public static readonly Property<string> CodeProperty = P<StandardRecipeCriteria>.Register(e => e.Code);
        /// <summary>
        /// Reads and writes go through CodeProperty in the managed property store, and every other
        /// filter below follows the same pattern.
        /// </summary>
        public string Code
        {
            get { return GetProperty<string>(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }


        /// <summary>
        /// 配方头Name
        /// </summary>
        [Label("配方名称")]
        public static readonly Property<string> NameProperty = P<StandardRecipeCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty<string>(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 配方头ProductType
        /// </summary>
        [Label("产品类别")]
        public static readonly Property<string> ProductTypeProperty = P<StandardRecipeCriteria>.Register(e => e.ProductType);
        public string ProductType
        {
            get { return GetProperty<string>(ProductTypeProperty); }
            set { SetProperty(ProductTypeProperty, value); }
        }

        /// <summary>
        /// 配方头ProductSeries
        /// </summary>
        [Label("产品系列")]
        public static readonly Property<string> ProductSeriesProperty = P<StandardRecipeCriteria>.Register(e => e.ProductSeries);
        public string ProductSeries
        {
            get { return GetProperty<string>(ProductSeriesProperty); }
            set { SetProperty(ProductSeriesProperty, value); }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<StandardRecipeCriteria>.Register(e => e.Color);
        public string Color
        {
            get { return GetProperty<string>(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<StandardRecipeState?> StateProperty = P<StandardRecipeCriteria>.Register(e => e.State);
        /// <summary>
        /// Nullable, so a criteria object can hold no state value at all, unlike the non-nullable
        /// State on the export model.
        /// </summary>
        public StandardRecipeState? State
        {
            get { return GetProperty<StandardRecipeState?>(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 是否历史版本
        /// </summary>
        [Label("历史版本")]
        public static readonly Property<YesNo?> IsHistoryProperty = P<StandardRecipeCriteria>.Register(e => e.IsHistory);
        public YesNo? IsHistory
        {
            get { return GetProperty<YesNo?>(IsHistoryProperty); }
            set { SetProperty(IsHistoryProperty, value); }
        }

        #endregion

        public StandardRecipeCriteria()
        {
            // This default is applied on construction only, so assigning null or Yes afterwards
            // replaces it.
            this.IsHistory = YesNo.No;
        }

        protected override EntityList Fetch()
        {
            // GetList receives this criteria object as its filter source, and its second argument
            // is passed as null here.
            return AppRuntime.Service.Resolve<StandardRecipeController>().GetList(this, null);
        }
    }
}
