/*
 * Defines the child row of a sampling plan that pairs an AQL value with an inspection stringency
 * and a sampling mode, and owns a list of SamplingValue rows beneath it. Each persisted field is a
 * static registered property read and written through GetProperty and SetProperty. The parent link
 * is held twice: as the numeric SamplingPlanId and as the SamplingPlan reference registered on
 * that id. The config class requires Aql to be set and, on add and update, rejects a second row
 * whose plan id, stringency, Aql and mode all match an existing one. It also maps the entity to
 * table BD_SAMP_AQL with an index on the creation date.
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
    /// 抽样AQL
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("抽样AQL")]
    [DisplayMember(nameof(Aql))]
    public class SamplingAql : DataEntity
    {
        #region Constructor

        /// <summary>
        /// The body is empty, so every value comes from the caller or from the property defaults
        /// set at registration.
        /// </summary>
        public SamplingAql()
        { }

        #endregion

        #region Properties
        /// <summary>
        /// AQL值
        /// </summary>
        [Label("AQL值")]
        public static readonly Property<Nullable<decimal>> AqlProperty = P<SamplingAql>.Register(e => e.Aql);

        /// <summary>
        /// AQL值
        /// </summary>
        public Nullable<decimal> Aql
        {
            // Null means no AQL value has been entered, and the RequiredRule in SamplingAqlConfig
            // rejects the row in that state.
            get { return GetProperty(AqlProperty); }
            set { SetProperty(AqlProperty, value); }
        }

        /// <summary>
		/// 检验严格度
		/// </summary>
        [Label("检验严格度")]
        public static readonly Property<InspStringency> StringencyProperty = P<SamplingAql>.Register(e => e.Stringency);

        /// <summary>
        /// 检验严格度
        /// </summary>
        public InspStringency Stringency
        {
            get { return GetProperty(StringencyProperty); }
            set { SetProperty(StringencyProperty, value); }
        }

        /// <summary>
        /// 抽样值
        /// </summary>
        public static readonly ListProperty<EntityList<SamplingValue>> SampleValListProperty = P<SamplingAql>.RegisterList(e => e.SampleValList);

        /// <summary>
        /// 抽样值
        /// </summary>
        public EntityList<SamplingValue> SampleValList => this.GetLazyList(SampleValListProperty);

        /// <summary>
        /// 抽样方式
        /// </summary>
        [Label("抽样方式")]
        public static readonly Property<SamplingMode> SamplingModeProperty = P<SamplingAql>.Register(e => e.SamplingMode);

        /// <summary>
        /// 抽样方式
        /// </summary>
        public SamplingMode SamplingMode
        {
            get { return GetProperty(SamplingModeProperty); }
            set { SetProperty(SamplingModeProperty, value); }
        }

        /// <summary>
        /// 抽样AQL
        /// </summary>
        [Label("抽样AQL")]
        public static readonly IRefIdProperty SamplingPlanIdProperty = P<SamplingAql>.RegisterRefId(e => e.SamplingPlanId, ReferenceType.Parent);

        /// <summary>
        /// 抽样AQL
        /// </summary>
        public double SamplingPlanId
        {
            // A missing parent id reads as 0 instead of null, so this property alone does not tell
            // an unlinked row apart from id 0.
            get { return this.GetRefNullableId(SamplingPlanIdProperty).GetValueOrDefault(); }
            // Writes the same id property that SamplingPlanProperty is registered on, so setting
            // the id and setting the entity change one and the same link.
            set { this.SetRefNullableId(SamplingPlanIdProperty, value); }
        }

        /// <summary>
        /// 抽样AQL
        /// </summary>
        public static readonly RefEntityProperty<SamplingPlan> SamplingPlanProperty = P<SamplingAql>.RegisterRef(e => e.SamplingPlan, SamplingPlanIdProperty);

        /// <summary>
        /// 抽样AQL
        /// </summary>
        public SamplingPlan SamplingPlan
        {
            // Resolves the parent through SamplingPlanIdProperty, so its result follows whatever
            // id is currently stored.
            get { return GetRefEntity(SamplingPlanProperty); }
            set { this.SetRefEntity(SamplingPlanProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// SamplingAql的配置类。
    /// </summary>
    class SamplingAqlConfig : EntityConfig<SamplingAql>
    {
        /// <summary>
        /// 配置验证规则。
        /// </summary>
        /// <param name="rules">规则声明器。</param>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // AQL值非空
            rules.Add(SamplingAql.AqlProperty, new RequiredRule());
            // 检验严格度AQL抽样方式不能重复
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { SamplingAql.SamplingPlanIdProperty,SamplingAql.StringencyProperty,SamplingAql.AqlProperty,SamplingAql.SamplingModeProperty },
                MessageBuilder = (o) => "已经存在检验严格度、AQL、抽样方式的抽样AQL".L10N()
            }, new RuleMeta { Scope = EntityStatusScopes.Add | EntityStatusScopes.Update });
            // Runs after the two rules above so the base configuration's own rules are declared as
            // well. The duplicate check above compares all four of plan id, stringency, Aql and
            // mode together, so rows that differ in any one of them are accepted. For example, Aql
            // 0.65 and Aql 1.0 under the same plan, stringency and mode can both be saved.
            base.AddValidations(rules);
        }

        /// <summary>
		/// 配置元模型。
		/// </summary>
        protected override void ConfigMeta()
        {
            // Every registered property, the parent id included, is mapped to a column of
            // BD_SAMP_AQL.
            Meta.MapTable("BD_SAMP_AQL")
				.MapAllProperties();

            Meta.EnablePhantoms();

            // 创建日期加索引
            Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
        }
    }
}
