/*
 * Maps the link rows between an improvement experience and quality subcategories to table
 * PDCA_EXP_CATE. Each row holds a nullable association id to an ItemCategory and a required
 * composition id to its owning Experience. Each id is paired with a reference property that
 * resolves it to the entity. ExpQualityCategoryConfig maps all properties to columns and enables
 * phantoms for this entity.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;


namespace CYVIVO.PDCA.Experiences
{
    /// <summary>
    /// 经验质量小类
    /// </summary>
    [CYVIVO.ObjectModel.Label("与质量小类关系")]
    [Serializable]
    [ChildEntity]
    public class ExpQualityCategory : DataEntity
    {
        #region 属性及其访问器
        /// <summary>
        /// 质量小类
        /// </summary>
        [CYVIVO.ObjectModel.Label("质量小类")]
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<ExpQualityCategory>.RegisterRefId<double>(e => e.QualityCategoryId, ReferenceType.Association);
        /// <summary>
        /// Nullable, so a link row can be stored without a category id; the value is read and
        /// written through QualityCategoryIdProperty.
        /// </summary>
        public double? QualityCategoryId
        {
            get { return this.GetRefNullableId<double>(QualityCategoryIdProperty); }
            set { this.SetRefNullableId(QualityCategoryIdProperty, value); }
        }
        /// <summary>
        /// Registered against QualityCategoryIdProperty, so the entity reference and the id above
        /// are two views of the same stored reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.ItemCategory> QualityCategoryProperty = P<ExpQualityCategory>.RegisterRef<CYVIVO.Items.ItemCategory>(e => e.QualityCategory, QualityCategoryIdProperty);
        public CYVIVO.Items.ItemCategory QualityCategory
        {
            get { return GetRefEntity(QualityCategoryProperty); }
            set { SetRefEntity(QualityCategoryProperty, value); }
        }

        /// <summary>
        /// 经验
        /// </summary>
        [CYVIVO.ObjectModel.Label("改善经验库")]
        public static readonly IRefIdProperty ExperienceIdProperty = P<ExpQualityCategory>.RegisterRefId<double>(e => e.ExperienceId, ReferenceType.Composition);
        /// <summary>
        /// Composition reference: the row belongs to an Experience, and the getter casts the stored
        /// id to a non-nullable double.
        /// </summary>
        public double ExperienceId
        {
            get { return (double)this.GetRefId(ExperienceIdProperty); }
            set { this.SetRefId(ExperienceIdProperty, value); }
        }
        public static readonly RefEntityProperty<Experience> ExperienceProperty = P<ExpQualityCategory>.RegisterRef<Experience>(e => e.Experience, ExperienceIdProperty);
        public Experience Experience
        {
            get { return GetRefEntity(ExperienceProperty); }
            set { SetRefEntity(ExperienceProperty, value); }
        }
        #endregion
    }

    //配置
    internal class ExpQualityCategoryConfig : EntityConfig<ExpQualityCategory>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("PDCA_EXP_CATE").MapAllProperties();
            //启用幻象
            this.Meta.EnablePhantoms();
        }
    }
}
