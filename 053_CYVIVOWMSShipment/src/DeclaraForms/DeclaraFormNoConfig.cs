/*
 * Lets a module choose which numbering rule generates declaration form numbers.
 * DeclaraFormNoConfig exposes a default value with no rule chosen. DeclaraFormNoConfigValue holds
 * the choice as an external reference to a NumberRule, both as a nullable id and as an entity, and
 * Display shows the rule's name, or NIL when none is set.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;



namespace CYVIVO.WMS.Shipment.DeclaraForms {
	/// <summary>
	/// 用于选择报关单编号生成规则
	/// </summary>
	[Description("用于选择报关单编号生成规则,具体规则详细请在编码规则进行配置")]
	[DisplayName("报关单编号生成规则配置")]
	public class DeclaraFormNoConfig : ModuleConfig<DeclaraFormNoConfigValue>{

		/// <summary>
		/// Each config object holds one default instance with NumberRule null, so no rule is
		/// selected until one is configured.
		/// </summary>
		private DeclaraFormNoConfigValue defaultValue =new DeclaraFormNoConfigValue{
			NumberRule = null,
		};
        /// <summary>
        /// 设置系统配置实例的缺省值
        /// </summary>
        public override DeclaraFormNoConfigValue DefaultValue => defaultValue;

	}

	/// <summary>
	/// 用于选择报关单编号生成规则
	/// </summary>
    [RootEntity]
    [Serializable]
	[DisplayMember("NumberRule")]
    [Label("报关单编号生成规则配置")] 
	public class DeclaraFormNoConfigValue : ConfigValue {

		[Label("编号规则")]
		public static readonly IRefIdProperty NumberRuleIdProperty = P<DeclaraFormNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.External);

		/// <summary>
		/// Nullable id, so an unset rule is null rather than zero.
		/// </summary>
		[Ignore]
		public double? NumberRuleId { get => (double?)GetRefNullableId(NumberRuleIdProperty); set => SetRefNullableId(NumberRuleIdProperty, value); }

		public readonly static RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<DeclaraFormNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

		[Ignore]
        [XmlReferenceIgnore]
		public CYVIVO.Common.NumberRules.NumberRule NumberRule {
			get { return GetRefEntity(NumberRuleProperty);}
			set { SetRefEntity(NumberRuleProperty, value);}
		}

		public override string Display() {
            // With no rule set, the display text is the literal NIL rather than null or empty;
            // past this check the ?. never meets a null NumberRule.
            if (NumberRule==null) return "NIL";
			return NumberRule?.Name;
		}
		
	}

}
