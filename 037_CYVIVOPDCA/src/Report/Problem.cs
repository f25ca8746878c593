/*
 * Defines a Problem, a child of an Improvement that records one issue with its description, level,
 * remark, quality type, rectification flag and an optional Defect reference. It holds lists of
 * measures, defect pictures and reason analyses, and exposes read-only view values taken through
 * its Defect and Improvement references. ProblemController loads problems for an improvement with
 * those view values filled. ProblemDefectIdRule requires a Defect while the improvement is
 * Registered or in ReasonAnalysis and the problem is being submitted. IsSubmit is not stored; the
 * constructor turns it on, and setting it to false skips that rule.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;


using CYVIVO;
using CYVIVO.QMS;
using CYVIVO.PDCA.Report;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WorkFlow;
using CYVIVO.WorkFlow.Base;

using CYVIVO.Common;

using CYVIVO.Resources;
using CYVIVO.Resources.Employees;

using CYVIVO.DataAuth;

using CYVIVO.Warehouses;

using CYVIVO.Defects;
using CYVIVO.Defects.Defects;

using CYVIVO.CSM;

using CYVIVO.Items;

using CYVIVO.PDCA.Common;
using CYVIVO.Domain.Validation;

namespace CYVIVO.PDCA.Report
{
    [Label("问题列表")]
    [DisplayMember("DefectDescritption")]
    [Serializable]
    [ChildEntity]
    public class Problem : DataEntity
    {
        /// <summary>
        /// IsSubmit has no column, so it is never read from storage; starting it at true makes
        /// ProblemDefectIdRule apply unless a caller sets it to false.
        /// </summary>
        public Problem()
        {
            IsSubmit = true;
        }

        [Label("问题等级")]
        public static readonly Property<String> DefectLevelProperty = P<Problem>.Register(e => e.DefectLevel);
        public String DefectLevel
        {
            get { return this.GetProperty(DefectLevelProperty); }
            set { this.SetProperty(DefectLevelProperty, value); }
        }

        /// <summary>
        /// Required, and given a 4000-length column in ProblemConfig; GetProblemListByImprove
        /// matches its keyword against this text.
        /// </summary>
        [Label("问题描述"), Required]
        public static readonly Property<String> DefectDescritptionProperty = P<Problem>.Register(e => e.DefectDescritption);
        public String DefectDescritption
        {
            get { return this.GetProperty(DefectDescritptionProperty); }
            set { this.SetProperty(DefectDescritptionProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<Problem>.Register(e => e.Remark);
        public String Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        [Label("质量类型")]
        public static readonly Property<QualityType> QualityTypeProperty = P<Problem>.Register(e => e.QualityType);
        public QualityType QualityType
        {
            get { return this.GetProperty(QualityTypeProperty); }
            set { this.SetProperty(QualityTypeProperty, value); }
        }

        [Label("是否整改")]
        public static readonly Property<YesNo> IsRectifyedProperty = P<Problem>.Register(e => e.IsRectifyed);
        public YesNo IsRectifyed
        {
            get { return this.GetProperty(IsRectifyedProperty); }
            set { this.SetProperty(IsRectifyedProperty, value); }
        }

        [Label("缺陷代码描述")]
        public static readonly IRefIdProperty DefectIdProperty = P<Problem>.RegisterRefId(e => e.DefectId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a problem may exist without a defect code, but ProblemDefectIdRule rejects
        /// that in the states it checks.
        /// </summary>
        public double? DefectId
        {
            get { return (double?)this.GetRefId(DefectIdProperty); }
            set { this.SetRefId(DefectIdProperty, value); }
        }
        public static readonly RefEntityProperty<Defect> DefectProperty = P<Problem>.RegisterRef(e => e.Defect, DefectIdProperty);
        public Defect Defect
        {
            get { return this.GetRefEntity(DefectProperty); }
            set { this.SetRefEntity(DefectProperty, value); }
        }

        #region 改善过程确认

        /// <summary>
        /// Aggregation list whose loader is LoadConfirmationList, which returns a new empty list,
        /// so the lazy getter starts from an empty list rather than loaded rows.
        /// </summary>
        [Label("改善过程确认")]
        public static readonly ListProperty<CYVIVO.Domain.EntityList<ImproveMeasures>> ConfirmationListProperty = P<Problem>.RegisterList(e => e.ConfirmationList,
            new ListPropertyMeta
            {
                HasManyType = HasManyType.Aggregation,
                DataProvider = new ListLoaderProvider(e => (e as Problem).LoadConfirmationList())
            });

        private CYVIVO.Domain.EntityList<ImproveMeasures> LoadConfirmationList()
        {
            var result = new EntityList<ImproveMeasures>();
            return result;
        }

        public CYVIVO.Domain.EntityList<ImproveMeasures> ConfirmationList
        {
            get { return this.GetLazyList(ConfirmationListProperty); }
        }
        #endregion

        /// <summary>
        /// Holds the same ImproveMeasures type as ConfirmationList but is registered without a
        /// custom loader.
        /// </summary>
        [Label("改善对策")]
        public static readonly ListProperty<CYVIVO.Domain.EntityList<ImproveMeasures>> MeasureListProperty = P<Problem>.RegisterList(e => e.MeasureList);
        public CYVIVO.Domain.EntityList<ImproveMeasures> MeasureList
        {
            get { return this.GetLazyList(MeasureListProperty); }
        }

        [Label("不良图片")]
        public static readonly ListProperty<CYVIVO.Domain.EntityList<DefectPicture>> DefectPictureListProperty = P<Problem>.RegisterList(e => e.DefectPictureList);
        public CYVIVO.Domain.EntityList<DefectPicture> DefectPictureList
        {
            get { return this.GetLazyList(DefectPictureListProperty); }
        }

        [Label("原因分析")]
        public static readonly ListProperty<CYVIVO.Domain.EntityList<ReasonAnalysis>> ReasonAnalysisListProperty = P<Problem>.RegisterList(e => e.ReasonAnalysisList);
        public CYVIVO.Domain.EntityList<ReasonAnalysis> ReasonAnalysisList
        {
            get { return this.GetLazyList(ReasonAnalysisListProperty); }
        }

        [Label("改善清单")]
        public static readonly IRefIdProperty ImprovementIdProperty = P<Problem>.RegisterRefId(e => e.ImprovementId, ReferenceType.Parent);
        /// <summary>
        /// Parent reference to the owning Improvement; the getter casts to a non-nullable double,
        /// and both controller queries filter on this id.
        /// </summary>
        public double ImprovementId
        {
            get { return (double)this.GetRefId(ImprovementIdProperty); }
            set { this.SetRefId(ImprovementIdProperty, value); }
        }
        public static readonly RefEntityProperty<Improvement> ImprovementProperty = P<Problem>.RegisterRef(e => e.Improvement, ImprovementIdProperty);
        public Improvement Improvement
        {
            get { return this.GetRefEntity(ImprovementProperty); }
            set { this.SetRefEntity(ImprovementProperty, value); }
        }

        #region 是否手工新建
        [Label("是否手工新建")]
        public static readonly Property<bool> IsManuallyBuildProperty = P<Problem>.Register(e => e.IsManuallyBuild);
        /// <summary>
        /// Stored flag of the problem itself, separate from ImprovementIsManuallyBuild, which reads
        /// the same-named flag of the parent Improvement.
        /// </summary>
        public bool IsManuallyBuild
        {
            get { return this.GetProperty(IsManuallyBuildProperty); }
            set { this.SetProperty(IsManuallyBuildProperty, value); }
        }
        #endregion
        #region 是否提交
        [Label("是否提交")]
        public static readonly Property<bool> IsSubmitProperty = P<Problem>.Register(e => e.IsSubmit);
        public bool IsSubmit
        {
            get { return this.GetProperty(IsSubmitProperty); }
            set { this.SetProperty(IsSubmitProperty, value); }
        }
        #endregion

        /// <summary>
        /// View properties are read-only and follow the reference path given, here Defect, then its
        /// DefectGrade, then Name; ProblemController loads them through LoadWithViewProperty.
        /// </summary>
        [Label("缺陷问题等级")]
        public static readonly Property<String> DefectDefectLevelProperty = P<Problem>.RegisterView(e => e.DefectDefectLevel, p => p.Defect.DefectGrade.Name);
        public String DefectDefectLevel
        {
            get { return this.GetProperty(DefectDefectLevelProperty); }
        }

        [Label("严重度")]
        public static readonly Property<DefectSeverity> DefectDefectSeverityProperty = P<Problem>.RegisterView(e => e.DefectDefectSeverity, p => p.Defect.DefectGrade.DefectSeverity);
        public DefectSeverity DefectDefectSeverity
        {
            get { return this.GetProperty(DefectDefectSeverityProperty); }
        }

        [Label("缺陷代码描述")]
        public static readonly Property<String> DefectCodeDescritptionProperty = P<Problem>.RegisterView(e => e.DefectCodeDescritption, p => p.Defect.Description);
        [Label("缺陷代码描述")]
        public String DefectCodeDescritption
        {
            get { return this.GetProperty(DefectCodeDescritptionProperty); }
        }

        /// <summary>
        /// Exposes the parent Improvement's State as an int view value, with no label of its own.
        /// </summary>
        public static readonly Property<int> ImprovementStateProperty = P<Problem>.RegisterView(e => e.ImprovementState, p => p.Improvement.State);
        public int ImprovementState
        {
            get { return this.GetProperty(ImprovementStateProperty); }
        }

        public static readonly Property<bool> ImprovementIsManuallyBuildProperty = P<Problem>.RegisterView(e => e.ImprovementIsManuallyBuild, p => p.Improvement.IsManuallyBuild);
        public bool ImprovementIsManuallyBuild
        {
            get { return this.GetProperty(ImprovementIsManuallyBuildProperty); }
        }

        [Label("缺陷代码")]
        public static readonly Property<String> DefectCodeProperty = P<Problem>.RegisterView(e => e.DefectCode, p => p.Defect.Code);
        public String DefectCode
        {
            get { return this.GetProperty(DefectCodeProperty); }
        }
    }

    internal class ProblemConfig : EntityConfig<Problem>
    {
        protected override void ConfigMeta()
        {
            // Maps all properties to PDCA_PROLEM first, so the length overrides and the IsSubmit
            // exclusion that follow adjust properties already mapped.
            this.Meta.MapTable("PDCA_PROLEM").MapAllProperties();
            this.Meta.Property(Problem.DefectDescritptionProperty)
             .ColumnMeta
             .HasLength(4000);
            this.Meta.Property(Problem.RemarkProperty)
             .ColumnMeta
             .HasLength(4000);
            // IsSubmit lives in memory only, which is why the constructor gives it a value.
            this.Meta.Property( Problem.IsSubmitProperty )
                .DontMapColumn();

            Meta.EnablePhantoms();
        }
    }

    public class ProblemController : DomainController
    {
        /// <summary>
        /// Both filters are optional: a null improvementId or an empty keyword adds no condition,
        /// so passing neither returns problems of every improvement. The keyword matches as a
        /// substring of DefectDescritption; for example "scratch" keeps a problem described as
        /// "surface scratch on lid". Results are eager-loaded with view properties so DefectCode
        /// and the grade values are filled.
        /// </summary>
        public virtual EntityList<Problem> GetProblemListByImprove(double? improvementId, PagingInfo pagingInfo = null, String keyword = null)
        {
            var queryer = Query<Problem>();
            if (improvementId.HasValue)
                queryer.Where(p => p.ImprovementId == improvementId);
            if (keyword.IsNotEmpty())
                queryer.Where(p => p.DefectDescritption.Contains(keyword));
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取已整改的问题
        /// </summary>
        public virtual EntityList<Problem> GetRectifyedProblemListByImprove(double? improvementId, PagingInfo pagingInfo = null, IList<OrderInfo> orderInfos = null)
        {
            // Always restricted to problems whose IsRectifyed is Yes; the improvement id is
            // optional, and orderInfos is applied only when it has items.
            var queryer = Query<Problem>().Where(p => p.IsRectifyed == YesNo.Yes);
            if (improvementId.HasValue)
                queryer.Where(p => p.ImprovementId == improvementId);
            if (orderInfos.IsNotEmpty())
                queryer.OrderBy(orderInfos);
            return queryer.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

    }

    /// <summary>
    /// PDCA清单问题页签中缺陷代码描述非空检查
    /// </summary>
    [DisplayName("改善清单问题列表中缺陷代码描述非空验证")]
    [Description("缺陷代码描述 不能为空")]
    public class ProblemDefectIdRule : PropertyRule<Problem>
    {
        /// <summary>
        /// Attaches the rule to DefectIdProperty, although the check below reads the Defect entity
        /// rather than the id.
        /// </summary>
        protected override IManagedProperty Property { get { return Problem.DefectIdProperty; } }
        /// <summary>
        /// The check fires only when all three hold: the parent Improvement is Registered or in
        /// ReasonAnalysis, IsSubmit is true, and no Defect is referenced. For example, a new
        /// problem (IsSubmit true) under a Registered improvement with no Defect is broken; the
        /// same problem with IsSubmit false, or under an improvement in any other state, passes.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var problem = entity as Problem;
            var improvement = problem.Improvement;
            var needCheck =
                (improvement.State == BillState.Registered
                || improvement.State == BillState.ReasonAnalysis)
                && problem.IsSubmit
                && problem.Defect == null;

            // The message is localized through L10N and set as BrokenDescription only when
            // needCheck is true; otherwise the rule leaves e untouched.
            var BrokenDescription = "缺陷代码描述 不能为空".L10N();
            if (needCheck)
                e.BrokenDescription = BrokenDescription;
        }
    }
}
