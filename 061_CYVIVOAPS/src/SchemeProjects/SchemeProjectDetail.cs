/*
 * Holds one detail row of a scheduling scheme, linked to its SchemeProject through a parent
 * reference. A row carries a sequence number, a free-text rule parameter string, an optimization
 * target id, and an assign direction with a switch flag. It also has three lazily loaded child
 * lists for sort rules, where rules and constraint executions. The remaining strings come in code
 * and caption pairs for the adjusting, choosing, generating, choose result and updating steps. The
 * config maps rows to APS_SCHEME_PROJECT_DTL, gives RuleParams an unbounded column and enables
 * phantoms.
 */
using CYVIVO.APS.Common.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.SchemeProjects
{
    [Serializable]
    [ChildEntity]
    [Label("排程方案明细")]
    public class SchemeProjectDetail : DataEntity
    {
        /// <summary>
        /// Plain int with no validation attributes, so zero, negative or repeated values within one
        /// scheme are not rejected by anything declared here.
        /// </summary>
        [Label("序号")]
        public static readonly Property<int> SeqProperty = P<SchemeProjectDetail>.Register(e => e.Seq);
        public int Seq
        {
            get { return base.GetProperty(SeqProperty); }
            set { this.SetProperty(SeqProperty, value); }
        }

        /// <summary>
        /// Kept as a single string. The config widens only this column to MAX; the other strings in
        /// this class get no explicit column length from it.
        /// </summary>
        [Label("规则参数")]
        public static readonly Property<string> RuleParamsProperty = P<SchemeProjectDetail>.Register(e => e.RuleParams);
        public string RuleParams
        {
            get { return base.GetProperty(RuleParamsProperty); }
            set { this.SetProperty(RuleParamsProperty, value); }
        }

        /// <summary>
        /// Lazy child list of sort rules. SchemeProjectController.GetSchemeProject eager-loads it
        /// through this same property object, so replacing the field means updating that query too.
        /// </summary>
        public static readonly ListProperty<EntityList<ProjectSortRule>> ProjectSortRulesListProperty = P<SchemeProjectDetail>.RegisterList(e => e.ProjectSortRulesList);
        public EntityList<ProjectSortRule> ProjectSortRulesList
        {
            get { return base.GetLazyList(ProjectSortRulesListProperty); }
        }

        /// <summary>
        /// Where rules load the same way: lazily on direct access, and eagerly when read through
        /// the scheme controller.
        /// </summary>
        public static readonly ListProperty<EntityList<ProjectWhereRule>> ProjectWhereRuleListProperty = P<SchemeProjectDetail>.RegisterList(e => e.ProjectWhereRuleList);
        public EntityList<ProjectWhereRule> ProjectWhereRuleList
        {
            get { return base.GetLazyList(ProjectWhereRuleListProperty); }
        }

        /// <summary>
        /// 优化目标方案Id
        /// </summary>
        [Label("优化目标方案Id")]
        public static readonly Property<double> OptimizeTargetProjectIdProperty = P<SchemeProjectDetail>.Register(e => e.OptimizeTargetProjectId);
        /// <summary>
        /// Registered with Register rather than RegisterRefId, so it stores only a double value. No
        /// reference entity is attached, and nothing declared here checks that the id matches an
        /// existing scheme.
        /// </summary>
        public double OptimizeTargetProjectId
        {
            get { return base.GetProperty(OptimizeTargetProjectIdProperty); }
            set { this.SetProperty(OptimizeTargetProjectIdProperty, value); }
        }

        /// <summary>
        /// 分配方向
        /// </summary>
        [Label("分配方向")]
        public static readonly Property<AssignDirection> AssignDirectionProperty = P<SchemeProjectDetail>.Register(e => e.AssignDirection);
        /// <summary>
        /// Enum value of a non-nullable type, so an unset row holds the enum's zero value.
        /// </summary>
        public AssignDirection AssignDirection
        {
            get { return base.GetProperty(AssignDirectionProperty); }
            set { this.SetProperty(AssignDirectionProperty, value); }
        }

        /// <summary>
        /// 是否切换方向
        /// </summary>
        [Label("是否切换方向")]
        public static readonly Property<bool> SwitchDirectionProperty = P<SchemeProjectDetail>.Register(e => e.SwitchDirection);
        /// <summary>
        /// Stored as a separate flag from AssignDirection; nothing in this class ties the two
        /// values together.
        /// </summary>
        public bool SwitchDirection
        {
            get { return base.GetProperty(SwitchDirectionProperty); }
            set { base.SetProperty(SwitchDirectionProperty, value); }
        }


        /// <summary>
        /// Constraint executions, the third child list that the scheme controller eager-loads
        /// alongside sort and where rules.
        /// </summary>
        public static readonly ListProperty<EntityList<ConstraintExecute>> ConstraintExecuteListProperty = P<SchemeProjectDetail>.RegisterList(e => e.ConstraintExecuteList);
        public EntityList<ConstraintExecute> ConstraintExecuteList
        {
            get { return base.GetLazyList(ConstraintExecuteListProperty); }
        }

        /// <summary>
        /// 计划顺序调整方案编码
        /// </summary>
        [Label("计划顺序调整编码")]
        public static readonly Property<string> AdjustingFullCodeProperty = P<SchemeProjectDetail>.Register(e => e.AdjustingFullCode);
        /// <summary>
        /// Code and caption are separate properties with no link between them. A caller that
        /// changes one must also set the other to keep the pair matching.
        /// </summary>
        public string AdjustingFullCode
        {
            get { return base.GetProperty(AdjustingFullCodeProperty); }
            set { this.SetProperty(AdjustingFullCodeProperty, value); }
        }

        /// <summary>
        /// 计划顺序调整方案名称
        /// </summary>
        [Label("计划顺序调整名称")]
        public static readonly Property<string> AdjustingCaptionProperty = P<SchemeProjectDetail>.Register(e => e.AdjustingCaption);
        public string AdjustingCaption
        {
            get { return base.GetProperty(AdjustingCaptionProperty); }
            set { this.SetProperty(AdjustingCaptionProperty, value); }
        }


        /// <summary>
        /// 挑选方案编码
        /// </summary>
        [Label("挑选计划编码")]
        public static readonly Property<string> ChooseFullCodeProperty = P<SchemeProjectDetail>.Register(e => e.ChooseFullCode);
        /// <summary>
        /// Same pair pattern as the adjusting code: ChooseFullCode and ChooseCaption are set
        /// independently.
        /// </summary>
        public string ChooseFullCode
        {
            get { return base.GetProperty(ChooseFullCodeProperty); }
            set { this.SetProperty(ChooseFullCodeProperty, value); }
        }

        /// <summary>
        /// 挑选方案名称
        /// </summary>
        [Label("挑选计划名称")]
        public static readonly Property<string> ChooseCaptionProperty = P<SchemeProjectDetail>.Register(e => e.ChooseCaption);
        public string ChooseCaption
        {
            get { return base.GetProperty(ChooseCaptionProperty); }
            set { this.SetProperty(ChooseCaptionProperty, value); }
        }

        /// <summary>
        /// 生成方案编码
        /// </summary>
        [Label("生成计划解决方案编码")]
        public static readonly Property<string> GeneratingFullCodeProperty = P<SchemeProjectDetail>.Register(e => e.GeneratingFullCode);
        /// <summary>
        /// Generating pair. Like the other pairs it has no MaxLength attribute, so no length limit
        /// is declared for it here.
        /// </summary>
        public string GeneratingFullCode
        {
            get { return base.GetProperty(GeneratingFullCodeProperty); }
            set { this.SetProperty(GeneratingFullCodeProperty, value); }
        }

        /// <summary>
        /// 生成方案名称
        /// </summary>
        [Label("生成计划解决方案名称")]
        public static readonly Property<string> GeneratingCaptionProperty = P<SchemeProjectDetail>.Register(e => e.GeneratingCaption);
        public string GeneratingCaption
        {
            get { return base.GetProperty(GeneratingCaptionProperty); }
            set { this.SetProperty(GeneratingCaptionProperty, value); }
        }

        /// <summary>
        /// 挑选结果编码
        /// </summary>
        [Label("挑选计划结果编码")]
        public static readonly Property<string> ChooseResultFullCodeProperty = P<SchemeProjectDetail>.Register(e => e.ChooseResultFullCode);
        /// <summary>
        /// Choose result pair, kept apart from the choose pair above. The two pairs map to
        /// different columns and can hold different values.
        /// </summary>
        public string ChooseResultFullCode
        {
            get { return base.GetProperty(ChooseResultFullCodeProperty); }
            set { this.SetProperty(ChooseResultFullCodeProperty, value); }
        }

        /// <summary>
        /// 挑选结果名称
        /// </summary>
        [Label("挑选计划结果名称")]
        public static readonly Property<string> ChooseResultCaptionProperty = P<SchemeProjectDetail>.Register(e => e.ChooseResultCaption);
        public string ChooseResultCaption
        {
            get { return base.GetProperty(ChooseResultCaptionProperty); }
            set { this.SetProperty(ChooseResultCaptionProperty, value); }
        }

        /// <summary>
        /// 更新相关方案编码
        /// </summary>
        [Label("更新相关计划编码")]
        public static readonly Property<string> UpdatingFullCodeProperty = P<SchemeProjectDetail>.Register(e => e.UpdatingFullCode);
        /// <summary>
        /// Updating pair, the last of the five code and caption pairs.
        /// </summary>
        public string UpdatingFullCode
        {
            get { return base.GetProperty(UpdatingFullCodeProperty); }
            set { this.SetProperty(UpdatingFullCodeProperty, value); }
        }

        /// <summary>
        /// 更新相关方案名称
        /// </summary>
        [Label("更新相关计划名称")]
        public static readonly Property<string> UpdatingCaptionProperty = P<SchemeProjectDetail>.Register(e => e.UpdatingCaption);
        public string UpdatingCaption
        {
            get { return base.GetProperty(UpdatingCaptionProperty); }
            set { this.SetProperty(UpdatingCaptionProperty, value); }
        }

        /// <summary>
        /// Parent reference with a double id, mirroring SchedulingOperationPermission's link to its
        /// owner. It ties this row to one SchemeProject's detail list.
        /// </summary>
        public static readonly IRefIdProperty SchemeProjectIdProperty = P<SchemeProjectDetail>.RegisterRefId(e => e.SchemeProjectId, ReferenceType.Parent);
        public double SchemeProjectId
        {
            get { return (double)base.GetRefId(SchemeProjectIdProperty); }
            set { base.SetRefId(SchemeProjectIdProperty, value); }
        }

        /// <summary>
        /// Entity view of the same link, registered against SchemeProjectIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<SchemeProject> SchemeProjectProperty = P<SchemeProjectDetail>.RegisterRef(e => e.SchemeProject, SchemeProjectIdProperty);
        public SchemeProject SchemeProject
        {
            get { return base.GetRefEntity(SchemeProjectProperty); }
            set { base.SetRefEntity(SchemeProjectProperty, value); }
        }
    }

    internal class SchemeProjectDetailConfig : CYVIVO.MetaModel.EntityConfig<SchemeProjectDetail>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_SCHEME_PROJECT_DTL").MapAllProperties();
            // HasLength receives the string MAX here, unlike the numeric lengths in
            // SchemeProjectConfig, so the RuleParams column has no fixed size.
            this.Meta.Property(SchemeProjectDetail.RuleParamsProperty).ColumnMeta.HasLength("MAX");
            this.Meta.EnablePhantoms();
        }
    }
}
