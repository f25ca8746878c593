/*
 * Defines the sampling plan root entity: a code, a description, a State value, a normal reference
 * to a StandardType, and a list of SamplingAql children that point back to it through their parent
 * id. Fields are static registered properties accessed through GetProperty and SetProperty.
 * ViewDescriptionCode is a read-only value computed from Code and Description. SamplingPlanConfig
 * requires a code and blocks deletion while the plan still has AQL rows, unless its state is
 * Removed. It also rejects a second plan with the same code and standard type on add or update,
 * and maps the entity to BD_SAMP_PLAN.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 抽样方案
    /// </summary>
    [Serializable]
    [RootEntity, CriteriaQuery]
    [Label("抽样方案")]
    [DisplayMember(nameof(Code))]
    public class SamplingPlan : DataEntity, IStateEntity
    {
        #region Constructors

        /// <summary>
        /// 构造函数。
        /// </summary>
        public SamplingPlan()
        {
            // Every new instance starts as State.Existing, which matters to the delete rule in
            // SamplingPlanConfig, since only State.Removed lifts its child-row check.
            this.State = State.Existing;
        }

        #endregion

        #region Properties
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<SamplingPlan>.Register(e => e.Code);

        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        [MaxLength(4000)]
        public static readonly Property<string> DescriptionProperty = P<SamplingPlan>.Register(e => e.Description);

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<SamplingPlan>.Register(e => e.State);

        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            // Read by the delete rule in SamplingPlanConfig, where Removed is the only value that
            // lets a plan with AQL rows pass.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 标准类型
        /// </summary>
        [Label("标准类型")]
        public static readonly IRefIdProperty StandardTypeIdProperty = P<SamplingPlan>.RegisterRefId(e => e.StandardTypeId, ReferenceType.Normal);

        /// <summary>
        /// 标准类型
        /// </summary>
        public double StandardTypeId
        {
            // A missing standard type id reads as 0 rather than null.
            get { return (double)(this.GetRefNullableId(StandardTypeIdProperty) ?? 0d); }
            set { this.SetRefNullableId(StandardTypeIdProperty, value); }
        }

        /// <summary>
        /// 标准类型
        /// </summary>
        public static readonly RefEntityProperty<StandardType> StandardTypeProperty = P<SamplingPlan>.RegisterRef(e => e.StandardType, StandardTypeIdProperty);

        /// <summary>
        /// 标准类型
        /// </summary>
        public StandardType StandardType
        {
            // Resolved from StandardTypeIdProperty, the same id that the uniqueness rule compares
            // together with Code.
            get { return GetRefEntity(StandardTypeProperty); }
            set { this.SetRefEntity(StandardTypeProperty, value); }
        }

        /// <summary>
        /// 抽样AQL
        /// </summary>
        public static readonly ListProperty<EntityList<SamplingAql>> SampAqlListProperty = P<SamplingPlan>.RegisterList(e => e.SampAqlList);

        /// <summary>
        /// 抽样AQL
        /// </summary>
        public EntityList<SamplingAql> SampAqlList => this.GetLazyList(SampAqlListProperty);

        /// <summary>
        /// ViewDescriptionCode
        /// </summary>
        public static readonly Property<string> ViewDescriptionCodeProperty = P<SamplingPlan>.RegisterReadOnly(e => e.ViewDescriptionCode,
             e => e.GetViewDescriptionCode(), CodeProperty, DescriptionProperty);

        /// <summary>
        /// ViewDescriptionCode
        /// </summary>
        public string ViewDescriptionCode => this.GetProperty(ViewDescriptionCodeProperty);

        /// <summary>
        /// Supplies the value for ViewDescriptionCodeProperty, which is registered with
        /// CodeProperty and DescriptionProperty as the properties it depends on.
        /// </summary>
        private string GetViewDescriptionCode()
        {
            // For Code P01 and Description Normal this yields "(P01) - Normal". String.Format
            // writes a null Description as empty text, which gives "(P01) - ".
            return String.Format("({0}) - {1}", this.Code, this.Description);
        }
        #endregion
    }

    /// <summary>
    /// SamplingPlan的配置类。
    /// </summary>
    class SamplingPlanConfig : EntityConfig<SamplingPlan>
    {
        /// <summary>
        /// 配置验证规则。
        /// </summary>
        /// <param name="rules">规则声明器。</param>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // 编码必须有值
            rules.Add(SamplingPlan.CodeProperty, new RequiredRule());
            // 存在抽样AQL不允许删除
            rules.AddRule(new HandlerRule
            {
                Handler = (e, args) =>
                {
                    var obj = e as SamplingPlan;

                    // Deletion is refused when the state is anything but Removed and at least one
                    // SamplingAql row exists. An Existing plan with two rows is blocked, while a
                    // Removed plan with two rows, or an Existing plan with none, passes.
                    if (obj.State != State.Removed && obj.SampAqlList.Count > 0)
                        args.BrokenDescription = "存在抽样AQL，不允许删除".L10N();
                }
            }, new RuleMeta { Scope = EntityStatusScopes.Delete });
            // 编码,标准类型不能重复
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { SamplingPlan.CodeProperty,SamplingPlan.StandardTypeIdProperty },
                MessageBuilder = (o) => "已经存在相同编码、标准类型的抽样方案".L10N()
            }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
            // Called after the custom rules so the base configuration's rules are declared too.
            // The duplicate rule above lets two plans share a code when their standard type ids
            // differ.
            base.AddValidations(rules);
        }

        /// <summary>
		/// 配置元模型。
		/// </summary>
        protected override void ConfigMeta()
        {
            // All registered properties, StandardTypeId included, are mapped to table
            // BD_SAMP_PLAN.
            Meta.MapTable("BD_SAMP_PLAN")
				.MapAllProperties();

            // Sets the mapped Description column to length 4000, matching the MaxLength on
            // DescriptionProperty.
            Meta.Property(SamplingPlan.DescriptionProperty).MapColumn().HasLength(4000);

            Meta.EnablePhantoms();

            // 创建日期加索引
            Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
        }
    }
}
