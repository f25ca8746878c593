/*
 * Represents one line of a product batch recipe as a child entity built on RecipeDetailBase. A
 * line stores actual and calculated quantities, a parent link to its ProductBatchRecipe, an
 * optional link to a standard recipe detail, a source id, piping fields, a cumulative fed quantity
 * and three flags. ProductBatchRecipeDetailConfig maps the entity to table PRO_BATCH_RECIPE_DTL,
 * keeps the three flags out of column mapping and enables phantoms. ActualCalculationQty is not
 * computed here: ProductBatchRecipeOnSubmitted writes it straight to the table after the parent
 * recipe is saved.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.MES.Recipes;

namespace CYVIVO.MES.ProductBatchRecipes
{
    /// <summary>
    /// 产品批次配方明细
    /// </summary>
    [Serializable]
    [Label("产品批次配方明细")]
    [ChildEntity]
    public class ProductBatchRecipeDetail : RecipeDetailBase
    {
        #region Properties

        /// <summary>
        /// 实际数量
        /// </summary>
        [Label("实际数量")]
        public static readonly Property<decimal> ActualQtyProperty = P<ProductBatchRecipeDetail>.Register(e => e.ActualQty);
        public decimal ActualQty
        {
            get { return GetProperty(ActualQtyProperty); }
            set { SetProperty(ActualQtyProperty, value); }
        }

        /// <summary>
        /// 实际测算数量
        /// </summary>
        [Label("实际测算数量")]
        public static readonly Property<decimal?> ActualCalculationQtyProperty = P<ProductBatchRecipeDetail>.Register(e => e.ActualCalculationQty);
        /// <summary>
        /// The submit handler sets this to the parent's ActualWeigh * Rate / 100, and only for
        /// lines whose Rate is above zero. For example, ActualWeigh 500 and Rate 20 give 100. Lines
        /// with Rate 0 or below are left as they were.
        /// </summary>
        public decimal? ActualCalculationQty
        {
            get { return GetProperty(ActualCalculationQtyProperty); }
            set { SetProperty(ActualCalculationQtyProperty, value); }
        }

        /// <summary>
        /// 产品批次配方
        /// </summary>
        [Label("产品批次配方")]
        public static readonly IRefIdProperty ProductBatchRecipeIdProperty = P<ProductBatchRecipeDetail>.RegisterRefId(e => e.ProductBatchRecipeId, ReferenceType.Parent);
        /// <summary>
        /// ReferenceType.Parent makes the owning ProductBatchRecipe this line's parent. The getter
        /// casts the stored nullable id to a non-nullable double, so it expects a parent id to have
        /// been set before it is read.
        /// </summary>
        public double ProductBatchRecipeId
        {
            get { return (double)GetRefNullableId(ProductBatchRecipeIdProperty); }
            set { SetRefNullableId(ProductBatchRecipeIdProperty, value); }
        }

        /// <summary>
        /// This is registered against ProductBatchRecipeIdProperty, so the entity view and the id
        /// view of the parent both use that single stored id.
        /// </summary>
        public static readonly RefEntityProperty<MES.ProductBatchRecipes.ProductBatchRecipe> ProductBatchRecipeProperty = P<ProductBatchRecipeDetail>.RegisterRef(e => e.ProductBatchRecipe, ProductBatchRecipeIdProperty);
        public ProductBatchRecipe ProductBatchRecipe
        {
            get { return GetRefEntity(ProductBatchRecipeProperty); }
            set { SetRefEntity(ProductBatchRecipeProperty, value); }
        }

        /// <summary>
        /// 标准配方明细
        /// </summary>
        [Label("标准配方明细")]
        public static readonly IRefIdProperty StandardRecipeDetailIdProperty = P<ProductBatchRecipeDetail>.RegisterRefId(e => e.StandardRecipeDetailId, ReferenceType.Normal);
        /// <summary>
        /// ReferenceType.Normal and a nullable id mean a line does not have to be linked to a
        /// standard recipe detail.
        /// </summary>
        public double? StandardRecipeDetailId
        {
            get { return (double?)GetRefNullableId(StandardRecipeDetailIdProperty); }
            set { SetRefNullableId(StandardRecipeDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<MES.StandardRecipes.StandardRecipeDtl> StandardRecipeDetailProperty = P<ProductBatchRecipeDetail>.RegisterRef(e => e.StandardRecipeDetail, StandardRecipeDetailIdProperty);
        public CYVIVO.MES.StandardRecipes.StandardRecipeDtl StandardRecipeDetail
        {
            get { return GetRefEntity(StandardRecipeDetailProperty); }
            set { SetRefEntity(StandardRecipeDetailProperty, value); }
        }

        /// <summary>
        /// 升级前配方明细
        /// </summary>
        [Label("升级前配方明细")]
        public static readonly Property<double?> SourceIdProperty = P<ProductBatchRecipeDetail>.Register(e => e.SourceId);
        /// <summary>
        /// Unlike the two id properties above, this is a plain nullable value and is not registered
        /// as a reference, so no entity is resolved from it.
        /// </summary>
        public double? SourceId
        {
            get { return GetProperty(SourceIdProperty); }
            set { SetProperty(SourceIdProperty, value); }
        }

        /// <summary>
        /// 管道状态名称
        /// </summary>
        [Label("管道状态名称")]
        public static readonly Property<string> PipingStateProperty = P<ProductBatchRecipeDetail>.Register(e => e.PipingState);
        public string PipingState
        {
            get { return GetProperty(PipingStateProperty); }
            set { SetProperty(PipingStateProperty, value); }
        }

        /// <summary>
        /// 管道占比名称
        /// </summary>
        [Label("管道占比名称")]
        public static readonly Property<string> PipingProportionProperty = P<ProductBatchRecipeDetail>.Register(e => e.PipingProportion);
        public string PipingProportion
        {
            get { return GetProperty(PipingProportionProperty); }
            set { SetProperty(PipingProportionProperty, value); }
        }

        /// <summary>
        /// This is a normal mapped property that holds the running total fed for the line, kept
        /// separate from the single ActualQty value.
        /// </summary>
        [Label("累计投料量")]
        public static readonly Property<decimal> SumActualQtyProperty = P<ProductBatchRecipeDetail>.Register(e => e.SumActualQty);
        /// <summary>
        /// 累计投料量
        /// </summary>
        public decimal SumActualQty
        {
            get { return GetProperty(SumActualQtyProperty); }
            set { SetProperty(SumActualQtyProperty, value); }
        }

        /// <summary>
        /// The config below excludes this from column mapping, so it has no table column and exists
        /// only on the in-memory entity.
        /// </summary>
        [Label("是否启用")]
        public static readonly Property<YesNo?> InUseCbxProperty = P<ProductBatchRecipeDetail>.Register(e => e.InUseCbx);
        /// <summary>
        /// 是否启用
        /// </summary>
        public YesNo? InUseCbx
        {
            get { return GetProperty(InUseCbxProperty); }
            set { SetProperty(InUseCbxProperty, value); }
        }

        /// <summary>
        /// This is also unmapped in the config. Unlike the other two flags it is a non-nullable
        /// YesNo, so it always holds a value and cannot be null.
        /// </summary>
        [Label("色母先下")]
        public static readonly Property<YesNo> IsFirstShowProperty = P<ProductBatchRecipeDetail>.Register(e => e.IsFirstShow);
        /// <summary>
        /// 色母先下
        /// </summary>
        public YesNo IsFirstShow
        {
            get { return GetProperty(IsFirstShowProperty); }
            set { SetProperty(IsFirstShowProperty, value); }
        }

        /// <summary>
        /// This is the third unmapped flag. It keeps its lower-case name, which its registration
        /// lambda and the config both refer to.
        /// </summary>
        [Label("配方匹配标志（CS端用）")]
        public static readonly Property<YesNo?> matchFlagProperty = P<ProductBatchRecipeDetail>.Register(e => e.matchFlag);
        /// <summary>
        /// 配方匹配标志（CS端用）
        /// </summary>
        public YesNo? matchFlag
        {
            get { return GetProperty(matchFlagProperty); }
            set { SetProperty(matchFlagProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// This supplies the entity's table and column metadata through the framework's ConfigMeta
    /// hook.
    /// </summary>
    internal class ProductBatchRecipeDetailConfig : EntityConfig<ProductBatchRecipeDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties runs first and maps every property to a column. The three
            // DontMapColumn calls that follow then remove the in-memory flags, so they must come
            // after it.
            Meta.MapTable("PRO_BATCH_RECIPE_DTL").MapAllProperties();
            Meta.Property(ProductBatchRecipeDetail.InUseCbxProperty).DontMapColumn();
            Meta.Property(ProductBatchRecipeDetail.IsFirstShowProperty).DontMapColumn();
            Meta.Property(ProductBatchRecipeDetail.matchFlagProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }

    }
}
