/*
 * Defines the category inspection standard and a criteria type for querying standards. The
 * standard is a root entity that owns a list of CategoryInspectionDetail rows, references a
 * required quality category and records an application scope. The quality category's code and name
 * are read through that reference as view properties, not stored as separate fields. The config
 * maps the standard to its own table and indexes the inspection type column it inherits. The
 * criteria carries filter values: name, version, state, inspection type, effective period and
 * quality category. Its nullable state and type let callers leave those filters unset.
 */
using System;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Standards
{
    /// <summary>
    /// 分类检验标准
    /// </summary>
    [RootEntity]
    [Label("分类检验标准")]
    [DisplayMember("Version")]
    [CriteriaQuery]
    [Serializable]
    public class CategoryInspectionStandard : InspectionStandardBase
    {
        public CategoryInspectionStandard()
        {
            // New standards start as drafts. The base constructor already sets Draft and stamps
            // EffectiveStartTime with the current time, and this line sets Draft again.
            this.State = State.Draft;
        }

        /// <summary>
        /// This list pairs with CategoryInspectionDetail.CategoryInspectionIdProperty, the parent
        /// reference on each detail row.
        /// </summary>
        [Label("检验项目明细")]
        public static readonly ListProperty<EntityList<CategoryInspectionDetail>> DetailListProperty = P<CategoryInspectionStandard>.RegisterList(e => e.DetailList);

        public EntityList<CategoryInspectionDetail> DetailList
        {
            // GetLazyList is how the list is fetched; there is no setter, so callers change the
            // contents rather than replace the list.
            get { return this.GetLazyList(DetailListProperty); }
        }

        /// <summary>
        /// The id is nullable so an unfilled entity can exist, but Required makes a missing quality
        /// category fail validation.
        /// </summary>
        [Required]
        [Label("质量分类编码")]
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<CategoryInspectionStandard>.RegisterRefId(e => e.QualityCategoryId);

        /// <summary>
        /// 数据实体ID（引用属性）。
        /// </summary>
        public Double? QualityCategoryId
        {
            get { return this.GetRefNullableId(QualityCategoryIdProperty); }
            set { this.SetRefNullableId(QualityCategoryIdProperty, value); }
        }

        public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<CategoryInspectionStandard>.RegisterRef(e => e.QualityCategory, QualityCategoryIdProperty);

        public QualityCategory QualityCategory
        {
            get { return this.GetRefEntity(QualityCategoryProperty); }
            set { this.SetRefEntity(QualityCategoryProperty, value); }
        }

        [Label("质量分类编码")]
        public static readonly Property<String> QualityCategoryCodeProperty = P<CategoryInspectionStandard>.RegisterView(e => e.QualityCategoryCode, p => p.QualityCategory.Code);

        public String QualityCategoryCode
        {
            get { return this.GetProperty(QualityCategoryCodeProperty); }
        }

        [Label("质量分类名称")]
        public static readonly Property<String> QualityCategoryNameProperty = P<CategoryInspectionStandard>.RegisterView(e => e.QualityCategoryName, p => p.QualityCategory.Name);

        public String QualityCategoryName
        {
            get { return this.GetProperty(QualityCategoryNameProperty); }
        }

        /// <summary>
        /// 适用范围（内销/外销），内销标准对所有物料适用
        /// </summary>
        [Label("适用范围")]
        public static readonly Property<ApplicationScope> ApplicationScopeProperty = P<CategoryInspectionStandard>.Register(e => e.ApplicationScope);

        public ApplicationScope ApplicationScope
        {
            get { return this.GetProperty(ApplicationScopeProperty); }
            set { this.SetProperty(ApplicationScopeProperty, value); }
        }
    }

    internal class CategoryInspectionStandardConfig : EntityConfig<CategoryInspectionStandard>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("QMS_INSP_CTG_STD").MapAllProperties();
            Meta.EnablePhantoms();

            // InspectionType is inherited from InspectionStandardBase; the index is added on this
            // entity's table.
            Meta.Property(CategoryInspectionStandard.InspectionTypeProperty).ColumnMeta.HasIndex();
        }
    }

    /// <summary>
    /// 分类检验标准统一查询
    /// </summary>
    [QueryEntity]
    [Serializable]
    public class CategoryInspectionStandardCriteria : Criteria
    {
        public static readonly Property<string> NameProperty = P<CategoryInspectionStandardCriteria>.Register(e => e.Name);

        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
        public static readonly Property<string> VersionProperty = P<CategoryInspectionStandardCriteria>.Register(e => e.Version);

        public string Version
        {
            get { return this.GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }
        /// <summary>
        /// Nullable here, unlike the non-nullable State on the entity, so a criteria can hold no
        /// state value.
        /// </summary>
        public static readonly Property<State?> StateProperty = P<CategoryInspectionStandardCriteria>.Register(e => e.State);

        public State? State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<CategoryInspectionStandardCriteria>.Register(e => e.InspectionType);

        public InspectionType? InspectionType
        {
            get { return this.GetProperty(InspectionTypeProperty); }
            set { this.SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// Non-nullable, so this field always holds a value; if never set it is DateTime's default,
        /// not null. The end time below is nullable.
        /// </summary>
        public static readonly Property<DateTime> EffectiveStartTimeProperty = P<CategoryInspectionStandardCriteria>.Register(e => e.EffectiveStartTime);

        public DateTime EffectiveStartTime
        {
            get { return this.GetProperty(EffectiveStartTimeProperty); }
            set { this.SetProperty(EffectiveStartTimeProperty, value); }
        }
        public static readonly Property<DateTime?> EffectiveEndTimeProperty = P<CategoryInspectionStandardCriteria>.Register(e => e.EffectiveEndTime);

        public DateTime? EffectiveEndTime
        {
            get { return this.GetProperty(EffectiveEndTimeProperty); }
            set { this.SetProperty(EffectiveEndTimeProperty, value); }
        }

        /// <summary>
        /// Holds CategoryInspectionDetail rows, the same type as the standard's DetailList, under
        /// the name CateoryInspItemList.
        /// </summary>
        public static readonly ListProperty<EntityList<CategoryInspectionDetail>> CateoryInspItemListProperty = P<CategoryInspectionStandardCriteria>.RegisterList(e => e.CateoryInspItemList);

        public EntityList<CategoryInspectionDetail> CateoryInspItemList
        {
            get { return this.GetLazyList(CateoryInspItemListProperty); }
        }

        /// <summary>
        /// Unlike the entity's quality category id, this one is not marked Required, so the filter
        /// can be left empty.
        /// </summary>
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<CategoryInspectionStandardCriteria>.RegisterRefId(e => e.QualityCategoryId);

        /// <summary>
        /// 数据实体ID（引用属性）。
        /// </summary>
        public Double? QualityCategoryId
        {
            get { return this.GetRefNullableId(QualityCategoryIdProperty); }
            set { this.SetRefNullableId(QualityCategoryIdProperty, value); }
        }

        public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<CategoryInspectionStandardCriteria>.RegisterRef(e => e.QualityCategory, QualityCategoryIdProperty);

        public QualityCategory QualityCategory
        {
            get { return this.GetRefEntity(QualityCategoryProperty); }
            set { this.SetRefEntity(QualityCategoryProperty, value); }
        }
    }
}
