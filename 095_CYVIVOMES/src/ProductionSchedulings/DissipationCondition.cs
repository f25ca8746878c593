/*
 * Defines dissipation-condition records that tie a process and a condition to a Dissipation and a
 * variable value, along with a citation count and their own copies of variable, unit name and
 * code, type, extra amount and way. A not-duplicate rule rejects an add or update when process,
 * condition, referenced Dissipation and value all match an existing record. A config class maps
 * the entity to its table. A submitting handler copies the referenced Dissipation's Variable into
 * the condition on insert and update, while VariableName reads the name live through the same
 * reference.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 放耗条件实体
    /// </summary>
    [Serializable, RootEntity, CriteriaQuery, Label("放耗条件"), DisplayMember("Condition")]
    public class DissipationCondition : DataEntity
    {
        /// <summary>
        /// 工序属性
        /// </summary>
        [Label("工序")]
        public static readonly Property<SchedulingProcess> ProcessProperty = P<DissipationCondition>.Register(e => e.Process);

        /// <summary>
        /// 工序
        /// </summary>
        public SchedulingProcess Process
        {
            get { return GetProperty(ProcessProperty); }
            set { SetProperty(ProcessProperty, value); }
        }

        /// <summary>
        /// 条件属性
        /// </summary>
        [Label("条件")]
        public static readonly Property<DCondition> ConditionProperty = P<DissipationCondition>.Register(e => e.Condition);

        /// <summary>
        /// 条件
        /// </summary>
        public DCondition Condition
        {
            get { return GetProperty(ConditionProperty); }
            set { SetProperty(ConditionProperty, value); }
        }

        /// <summary>
        /// 变量属性
        /// </summary>
        [Label("变量")]
        public static readonly IRefIdProperty DissipationIdProperty = P<DissipationCondition>.RegisterRefId(e => e.DissipationId);

        /// <summary>
        /// 变量
        /// </summary>
        public double DissipationId
        {
            // DissipationId is a non-nullable double read with GetRefId, unlike the nullable
            // UnitId on Dissipation, so every condition carries a Dissipation id.
            get { return GetRefId(DissipationIdProperty); }
            set { SetRefId(DissipationIdProperty, value); }
        }

        /// <summary>
        /// 变量关联引用属性
        /// </summary>
        public static readonly RefEntityProperty<Dissipation> DissipationProperty = P<DissipationCondition>.RegisterRef(e => e.Dissipation, DissipationIdProperty);

        /// <summary>
        /// 变量关联引用
        /// </summary>
        public Dissipation Dissipation
        {
            // This resolves the record whose id DissipationId holds. The submitting handler reads
            // its Variable, and the VariableName view reads its name.
            get { return GetRefEntity(DissipationProperty); }
            set { SetRefEntity(DissipationProperty, value); }
        }

        /// <summary>
        /// 变量值属性
        /// </summary>
        [Label("变量值")]
        public static readonly Property<string> DissipationValueProperty = P<DissipationCondition>.Register(e => e.DissipationValue);

        /// <summary>
        /// 变量值
        /// </summary>
        public string DissipationValue
        {
            // The value is stored as text whatever DissipationType says, so the uniqueness rule
            // compares it as a string: "1" and "1.0" count as different values.
            get { return GetProperty(DissipationValueProperty); }
            set { SetProperty(DissipationValueProperty, value); }
        }

        /// <summary>
        /// 引用次数属性
        /// </summary>
        [Label("引用次数")]
        public static readonly Property<int> CitationsQtyProperty = P<DissipationCondition>.Register(e => e.CitationsQty);

        /// <summary>
        /// 引用次数
        /// </summary>
        public int CitationsQty
        {
            get { return GetProperty(CitationsQtyProperty); }
            set { SetProperty(CitationsQtyProperty, value); }
        }

        /// <summary>
        /// 变量属性
        /// </summary>
        [Label("变量")]
        public static readonly Property<DissipationDefine> VariableProperty = P<DissipationCondition>.Register(e => e.Variable);

        /// <summary>
        /// 变量
        /// </summary>
        public DissipationDefine Variable
        {
            // Variable is a copy. The submitting handler overwrites it from the referenced
            // Dissipation on each insert and update, so a value set by hand is replaced at save.
            get { return GetProperty(VariableProperty); }
            set { SetProperty(VariableProperty, value); }
        }

        /// <summary>
        /// 单位属性
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitNameProperty = P<DissipationCondition>.Register(e => e.UnitName);

        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName
        {
            // Unlike the UnitName view on Dissipation, this is a plain stored string and does not
            // follow later changes to a unit.
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// 单位编码属性
        /// </summary>
        [Label("单位编码")]
        public static readonly Property<string> UnitCodeProperty = P<DissipationCondition>.Register(e => e.UnitCode);

        /// <summary>
        /// 单位编码
        /// </summary>
        public string UnitCode
        {
            // Like UnitName, this is a plain stored string rather than a view.
            get { return GetProperty(UnitCodeProperty); }
            set { SetProperty(UnitCodeProperty, value); }
        }

        /// <summary>
        /// 类型属性
        /// </summary>
        [Label("变量类型")]
        public static readonly Property<DissipationType> DissipationTypeProperty = P<DissipationCondition>.Register(e => e.DissipationType);

        /// <summary>
        /// 变量类型
        /// </summary>
        public DissipationType DissipationType
        {
            get { return GetProperty(DissipationTypeProperty); }
            set { SetProperty(DissipationTypeProperty, value); }
        }

        /// <summary>
        /// 额外增加属性
        /// </summary>
        [Label("额外增加(kg)")]
        public static readonly Property<decimal> AdditionalProperty = P<DissipationCondition>.Register(e => e.Additional);


        /// <summary>
        /// 额外增加
        /// </summary>
        public decimal Additional
        {
            get { return GetProperty(AdditionalProperty); }
            set { SetProperty(AdditionalProperty, value); }
        }

        /// <summary>
        /// 方式属性
        /// </summary>
        [Label("方式")]
        public static readonly Property<Way> WayProperty = P<DissipationCondition>.Register(e => e.Way);

        /// <summary>
        /// 方式
        /// </summary>
        public Way Way
        {
            get { return GetProperty(WayProperty); }
            set { SetProperty(WayProperty, value); }
        }

        /// <summary>
        /// 变量名称属性
        /// </summary>
        [Label("变量名称")]
        public static readonly Property<string> VariableNameProperty = P<DissipationCondition>.RegisterView(e => e.VariableName,p=>p.Dissipation.VariableName);

        /// <summary>
        /// 变量名称
        /// </summary>
        public string VariableName
        {
            // Read-only view of the referenced Dissipation's VariableName, so it always shows the
            // current name there, while the stored Variable only matches it as of the last save.
            get { return GetProperty(VariableNameProperty); }
        }
    }



	/// <summary>
	/// 工序+条件+变量+变量值不重复验证
	/// </summary>
	[DisplayName("工序+条件+变量+变量值不重复验证"), Description("工序+条件+变量+变量值不重复验证")]
	public class DissipationConditionNotDuplicateRule : NotDuplicateRule<DissipationCondition>
	{
		/// <summary>
		/// The key is Process, Condition, DissipationId and DissipationValue. A record differing in
		/// any one of them passes: for example, the same process, condition and Dissipation with
		/// value "A" versus "B". Way, Variable and the unit fields play no part.
		/// </summary>
		public DissipationConditionNotDuplicateRule()
		{
			// As in the Dissipation rule, it runs on add and update only.
			Scope = EntityStatusScopes.ValidateAdd | EntityStatusScopes.ValidateUpdate;
			Properties.Add(DissipationCondition.ProcessProperty);
			Properties.Add(DissipationCondition.ConditionProperty);
			Properties.Add(DissipationCondition.DissipationIdProperty);
            Properties.Add(DissipationCondition.DissipationValueProperty);
			// The message is fixed text localized through L10N and does not name the clashing
			// values.
			MessageBuilder = e =>
            {
                var arg = e as DissipationCondition;
                return "(工序+条件+变量+变量值)放耗条件 已存在，不允许重复，请检查！".L10N();
            };
		}
	}

    class DissipationConditionConfig : EntityConfig<DissipationCondition>
    {
        protected override void ConfigMeta()
        {
            // Conditions live in their own table, apart from Dissipation rows; the tie between
            // them is the stored DissipationId.
            Meta.MapTable("ZENNOTIA_CONDITION").MapAllProperties();
            //放耗条件不需要分配给库存组组织
            Meta.DisableInvOrg();
            Meta.DisableDataSync();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 放耗条件保存前事件
    /// </summary>
    [DisplayName("放耗条件保存前事件"), Description("放耗条件保存前事件")]
    public class DissipationConditionOnSubmitting : OnSubmitting<DissipationCondition>
    {
        /// <summary>
        /// The handler runs before the condition is submitted, so the copied Variable is part of
        /// what gets saved.
        /// </summary>
        protected override void Invoke(DissipationCondition entity, EntitySubmittingEventArgs e)
        {
            //新建或编辑时
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // The copy reads through the reference, so entity.Dissipation must resolve from
                // DissipationId at this point. Other actions, such as a delete, skip the copy.
                entity.Variable = entity.Dissipation.Variable;
            }
        }
    }
}
