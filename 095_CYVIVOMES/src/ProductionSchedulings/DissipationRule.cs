/*
 * Defines the grass-silk dissipation rule root entity and a rule that stops two rules from sharing
 * a description. Each property is registered as a static framework property, and its accessor goes
 * through GetProperty/SetProperty, so values live in the entity's managed property store rather
 * than in fields. ConditionQty is not kept in step by the entity; DissipationController recounts
 * it from DissipationRuleDtlList when details are saved or deleted. The detail list is a lazily
 * loaded child list, and FactoryName is a view property taken from the referenced factory's Name.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.MES.ProductionSchedulings
{
	/// <summary>
	/// 草丝放耗规则实体类。
	/// 1.为便于以后的扩展，实体类不要使用自动属性，而应自己声明属性字段，以便于需要时在属性变化时
	/// 得到通知，并可以自己实现属性变化的逻辑。
	/// 2.出于同样的原因，如果没有特殊需要，尽量不要自己编写构造函数，而是使用领域框架提供的Creating。
	/// 3.唯一的例外是字符串类型的属性字段，它们应当总是被初始化为String.Empty，这意味着不会使用
	/// 各字符串属性的默认值。
	/// 4.属性声明总是：属性类型+属性名，后跟get和set。其中get总是直接返回属性私有变量，而不应附加
	/// 任何逻辑，并且不要忘了标记属性getter或setter的访问修饰符（本例为public）；setter的实现总是
	/// 调用SetProperty()（可能需要先判断属性值是否变化）。
	/// 5.为防止override字段而导致对应值不一致的问题，被Managed的字段不要使用virtual修饰
	/// </summary>
	[Serializable]
	[RootEntity] //根实体  
    [CriteriaQuery]
	[EntityWithConfig(typeof(NoConfig))]
	[Label("草丝放耗规则")]
	[DisplayMember(nameof(DissipationRule.Description))]
	public class DissipationRule : DataEntity
	{
		#region 属性
		/// <summary>
		/// 编码
		/// </summary>
		[Label("编码")]
        public static readonly Property<string> CodeProperty = P<DissipationRule>.Register(e => e.Code);
		public string Code 
		{ 
			get { return GetProperty(CodeProperty); }
			set { this.SetProperty(CodeProperty, value); }
		}
		
		/// <summary>
		/// 规则描述
		/// </summary>
		[Label("规则描述")]
        public static readonly Property<string> DescriptionProperty = P<DissipationRule>.Register(e => e.Description);
		public string Description 
		{ 
			get { return GetProperty(DescriptionProperty); }
			set { this.SetProperty(DescriptionProperty, value); }
		}
		
		/// <summary>
		/// 条件个数
		/// </summary>
		[Label("条件个数")]
        public static readonly Property<int> ConditionQtyProperty = P<DissipationRule>.Register(e => e.ConditionQty);
		public int ConditionQty 
		{ 
			get { return GetProperty(ConditionQtyProperty); }
			set { this.SetProperty(ConditionQtyProperty, value); }
		}
		
		/// <summary>
		/// 直丝放耗数量
		/// </summary>
		[Label("直丝放耗数量(kg)")]
        public static readonly Property<decimal> FlatQtyProperty = P<DissipationRule>.Register(e => e.FlatQty);
		public decimal FlatQty 
		{ 
			get { return GetProperty(FlatQtyProperty); }
			set { this.SetProperty(FlatQtyProperty, value); }
		}
		
		/// <summary>
		/// 曲丝放耗数量
		/// </summary>
		[Label("曲丝放耗数量(kg)")]
        public static readonly Property<decimal> CurvedQtyProperty = P<DissipationRule>.Register(e => e.CurvedQty);
		public decimal CurvedQty 
		{ 
			get { return GetProperty(CurvedQtyProperty); }
			set { this.SetProperty(CurvedQtyProperty, value); }
		}
		
		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
        public static readonly Property<State> StateProperty = P<DissipationRule>.Register(e => e.State);
		public State State 
		{ 
			get { return GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}
		
		/// <summary>
		/// 工厂
		/// </summary>
        [Label("工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<DissipationRule>.RegisterRefId(e => e.FactoryId,ReferenceType.Normal);
		/// <summary>
		/// Nullable id of the factory; the Factory reference below is registered on this id
		/// property.
		/// </summary>
		public double? FactoryId 
		{ 
			get { return GetRefNullableId(FactoryIdProperty); }
			set { SetRefNullableId(FactoryIdProperty, value); }
		}
		public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<DissipationRule>.RegisterRef(e => e.Factory, FactoryIdProperty);
		public Enterprise Factory
		{
			get { return GetRefEntity(FactoryProperty); }
			set { SetRefEntity(FactoryProperty, value); }
		}
        /// <summary>
        /// 条件
        /// </summary>
        [Label("条件")]
        public static readonly ListProperty<EntityList<DissipationRuleDtl>> DissipationRuleDtlListProperty = P<DissipationRule>.RegisterList(e => e.DissipationRuleDtlList);
        /// <summary>
        /// Has no setter, so the list itself cannot be reassigned; its contents are obtained
        /// through GetLazyList.
        /// </summary>
        public EntityList<DissipationRuleDtl> DissipationRuleDtlList
        {
            get { return GetLazyList(DissipationRuleDtlListProperty); }
        }

        /// <summary>
        /// 工厂名称
        /// </summary>
        [Label("工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<DissipationRule>.RegisterView(e => e.FactoryName, p => p.Factory.Name);
		/// <summary>
		/// Registered with RegisterView on Factory.Name, so it mirrors the referenced factory's
		/// name rather than holding separate input.
		/// </summary>
		public string FactoryName
		{
			get { return GetProperty(FactoryNameProperty); }
			set { this.SetProperty(FactoryNameProperty, value); }
		}
    	#endregion
	}

   [DisplayName("草丝放耗规则验证规则")]
    [Description("草丝放耗规则不能相同")] 
    public class DissipationRulePropertyValueNotDuplicateRule : NotDuplicateRule<DissipationRule>
	{
		/// <summary>
		/// Applied on save: a rule whose Description already belongs to another rule fails
		/// validation with the fixed message below.
		/// </summary>
		public DissipationRulePropertyValueNotDuplicateRule()
		{
            Scope = EntityStatusScopes.Save;
            this.Properties.Add(DissipationRule.DescriptionProperty);
            this.MessageBuilder = (e) => "“规则描述已存在，不允许重复，请检查！";
		}
	}
}
