/*
 * Holds a configuration value that refers to one number rule through a registered nullable id
 * property and an entity property bound to that id; Display shows the rule's name.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.CriticalEvents.Configs
{
	[Serializable]
	[RootEntity]
	[Label("关键事件流程节点编码生成规则")]
	public class CriticalEventFlowNodeNoConfigValue : ConfigValue
	{
		#region 属性定义

		#region NumberRuleId
		[Label("编码规则")]
		public static readonly IRefIdProperty NumberRuleIdProperty = P<CriticalEventFlowNodeNoConfigValue>.RegisterRefId(e => e.NumberRuleId);
		public double? NumberRuleId
		{
			get
			{
				return (double?)GetRefNullableId(NumberRuleIdProperty);
			}
			set
			{
				SetRefNullableId(NumberRuleIdProperty, value);
			}
		}
		#endregion

		#region NumberRule
		/// <summary>
		/// Registered against NumberRuleIdProperty, which ties this entity reference to that id.
		/// </summary>
		public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<CriticalEventFlowNodeNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
		public NumberRule NumberRule
		{
			get
			{
				return GetRefEntity(NumberRuleProperty);
			}
			set
			{
				SetRefEntity(NumberRuleProperty, value);
			}
		}
		#endregion


		#endregion
		public override string Display()
		{
			// Returns null when no number rule is set, because of the null-conditional access.
			return NumberRule?.Name;
		}


	}
}
