/*
 * Child detail line of a standard recipe, built on RecipeDetailBase. It adds a parent link back to
 * StandardRecipe, held both as an id and as a resolved entity reference. It also adds a read-only
 * view of the parent's recipe category. StandardRecipeDtlConfig maps the entity to table
 * STANDARD_RECIPE_DTL but leaves the inherited ItemId without a column.
 */
#pragma warning disable 1591

namespace CYVIVO.MES.StandardRecipes
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.Items;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.MES.Recipes;
    using CYVIVO.Services;
    using CYVIVO.MES.StandardRecipes.Enums;

    /// <summary>
    /// 标准配方信息
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("标准配方管理明细")]
    public class StandardRecipeDtl : RecipeDetailBase
    {
        #region 属性
        /// <summary>
        /// 标准配方管理Ref
        /// </summary>
        [Label("标准配方管理")]
        public static readonly IRefIdProperty StandardRecipeIdProperty = P<StandardRecipeDtl>.RegisterRefId<double>(e => e.StandardRecipeId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, which makes this id the owning recipe's key rather
        /// than a plain lookup.
        /// </summary>
        public double StandardRecipeId
        {
            get
            {
                return GetRefId(StandardRecipeIdProperty);
            }
            set
            {
                SetRefId(StandardRecipeIdProperty, value);
            }
        }

        /// <summary>
        /// The entity reference is tied to StandardRecipeIdProperty, so setting either side
        /// describes the same parent link.
        /// </summary>
        public static readonly RefEntityProperty<StandardRecipe> StandardRecipeProperty = P<StandardRecipeDtl>.RegisterRef(e => e.StandardRecipe, StandardRecipeIdProperty);
        public StandardRecipe StandardRecipe
        {
            get
            {
                return GetRefEntity<StandardRecipe>(StandardRecipeProperty);
            }
            set
            {
                SetRefEntity(StandardRecipeProperty, value);
            }
        }


        /// <summary>
        /// 配方类别
        /// </summary>
        [Label("配方类别")]
        public static readonly Property<StandardRecipeCate> RecipeCateViewProperty = P<StandardRecipeDtl>.RegisterView(e => e.RecipeCateView, p => p.StandardRecipe.RecipeCate);
        /// <summary>
        /// Has no setter, because the value is read through the path StandardRecipe.RecipeCate and
        /// so follows whatever category the parent recipe has.
        /// </summary>
        public StandardRecipeCate RecipeCateView
        {
            get
            {
                return GetProperty(RecipeCateViewProperty);
            }
        }
        #endregion
    }

    internal class StandardRecipeDtlConfig : EntityConfig<StandardRecipeDtl>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("STANDARD_RECIPE_DTL").MapAllProperties();
            // Comes after MapAllProperties, so ItemId is first mapped with everything else and
            // then taken back out of the column mapping.
            this.Meta.Property(RecipeDetailBase.ItemIdProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
            this.Meta.DisableInvOrg();
        }
    }
}
