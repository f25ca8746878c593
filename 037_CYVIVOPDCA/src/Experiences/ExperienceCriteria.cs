/*
 * Holds the search conditions for the improvement experience list. These are a reason text, a
 * defect level, references to a defect and to a quality category by nullable id, and nullable
 * quality type and reason category enums. Each condition is a registered property, stored through
 * the same property system as other entities. Fetch resolves ExperienceController from the service
 * container and passes this object to GetExperienceList. That method skips every condition left
 * null or empty, so an empty criteria returns all experiences.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.DataAuth;
using CYVIVO.Defects;
using CYVIVO.Items;
using CYVIVO.PDCA.Common;

namespace CYVIVO.PDCA.Experiences
{
    /// <summary>
    /// 改善经验库查询实体
    /// </summary>
    [QueryEntity]
    [CYVIVO.ObjectModel.Label("改善经验库查询实体")]
    [Serializable]
    public class ExperienceCriteria : Criteria
    {
        #region 属性及其访问器
        /// <summary>
        /// 原因
        /// </summary>
        [CYVIVO.ObjectModel.Label("原因")]
        public static readonly CYVIVO.Domain.Property<string> ReasonProperty = P<ExperienceCriteria>.Register<string>(e => e.Reason);
        public string Reason
        {
            get { return this.GetProperty(ReasonProperty); }
            set { this.SetProperty(ReasonProperty, value); }
        }

        /// <summary>
        /// 问题等级
        /// </summary>
        [CYVIVO.ObjectModel.Label("问题等级")]
        public static readonly CYVIVO.Domain.Property<string> DefectLevelProperty = P<ExperienceCriteria>.Register<string>(e => e.DefectLevel);
        public string DefectLevel
        {
            get { return this.GetProperty(DefectLevelProperty); }
            set { this.SetProperty(DefectLevelProperty, value); }
        }

        /// <summary>
        /// 缺陷描述Id
        /// </summary>
        public static readonly IRefIdProperty DefectIdProperty = P<ExperienceCriteria>.RegisterRefId<double>(e => e.DefectId);
        /// <summary>
        /// GetExperienceList does not read DefectId; it filters on the Defect reference and
        /// compares its Code exactly.
        /// </summary>
        public double? DefectId
        {
            get { return this.GetRefNullableId<double>(DefectIdProperty); }
            set { this.SetRefNullableId(DefectIdProperty, value); }
        }

        /// <summary>
        /// 缺陷描述
        /// </summary>
        public static readonly RefEntityProperty<Defect> DefectProperty = P<ExperienceCriteria>.RegisterRef<Defect>(e => e.Defect, DefectIdProperty);
        public Defect Defect
        {
            get { return GetRefEntity(DefectProperty); }
            set { this.SetRefEntity(DefectProperty, value); }
        }

        /// <summary>
        /// 质量小类
        /// </summary>
        public static readonly IRefIdProperty QualityCategoryIdProperty = P<ExperienceCriteria>.RegisterRefId<double>(e => e.QualityCategoryId);
        /// <summary>
        /// The search uses QualityCategory.Code as a substring of the experience's quality category
        /// text, not this id.
        /// </summary>
        public double? QualityCategoryId
        {
            get { return this.GetRefNullableId<double>(QualityCategoryIdProperty); }
            set { this.SetRefNullableId(QualityCategoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<QualityCategory> QualityCategoryProperty = P<ExperienceCriteria>.RegisterRef<QualityCategory>(e => e.QualityCategory, QualityCategoryIdProperty);
        public QualityCategory QualityCategory
        {
            get { return GetRefEntity(QualityCategoryProperty); }
            set { this.SetRefEntity(QualityCategoryProperty, value); }
        }

        /// <summary>
        /// 质量类型
        /// </summary>
        [CYVIVO.ObjectModel.Label("质量类型")]
        public static readonly CYVIVO.Domain.Property<QualityType?> QualityTypeProperty = P<ExperienceCriteria>.Register<QualityType?>(e => e.QualityType);
        /// <summary>
        /// Nullable so that leaving it unset means no filter; GetExperienceList tests HasValue
        /// before filtering on it.
        /// </summary>
        public QualityType? QualityType
        {
            get { return this.GetProperty(QualityTypeProperty); }
            set { this.SetProperty(QualityTypeProperty, value); }
        }

        /// <summary>
        /// 原因类别
        /// </summary>
        [CYVIVO.ObjectModel.Label("原因类别")]
        public static readonly CYVIVO.Domain.Property<ReasonCategory?> ReasonCategoryProperty = P<ExperienceCriteria>.Register<ReasonCategory?>(e => e.ReasonCategory);
        /// <summary>
        /// Nullable for the same reason as QualityType: no value means no reason-category filter.
        /// </summary>
        public ReasonCategory ? ReasonCategory
        {
            get { return this.GetProperty(ReasonCategoryProperty); }
            set { this.SetProperty(ReasonCategoryProperty, value); }
        }
        #endregion

        /// <summary>
        /// Also passes this.PagingInfo as info, but because criteria is non-null GetExperienceList
        /// takes the paging from this object anyway.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ExperienceController>().GetExperienceList(this, this.PagingInfo);
        }
    }
}
