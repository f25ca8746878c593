/*
 * Stores the chosen numbering rule for support-item list codes as a reference kept through a
 * nullable double id, and renders the choice for display.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.SupportItems.Configs
{
	[RootEntity]
	[Serializable]
	[Label("配套物料清单编码规则配置")]
	[DisplayMember("SupportItemCodeRule")]
	public class SupportItemCodeConfigValue : ConfigValue
	{
		#region 属性
		#region SupportItemCodeRule 配套物料清单编码规则

		// 配套物料清单编码规则  Id
		[Label("编码规则")]
		public static readonly IRefIdProperty SupportItemCodeRuleIdProperty =
			P<SupportItemCodeConfigValue>.RegisterRefId<double>(e => e.SupportItemCodeRuleId, ReferenceType.Normal);
		/// <summary>
		/// Nullable, so the id can hold null, as the default config value's null rule needs.
		/// </summary>
		public double? SupportItemCodeRuleId
		{
			get { return (double?)GetRefNullableId(SupportItemCodeRuleIdProperty); }
			set { this.SetRefNullableId(SupportItemCodeRuleIdProperty, value); }
		}

		// 配套物料清单编码规则
		public static readonly RefEntityProperty<NumberRule> SupportItemCodeRuleProperty =
			P<SupportItemCodeConfigValue>.RegisterRef<NumberRule>(e => e.SupportItemCodeRule, SupportItemCodeRuleIdProperty);
		/// <summary>
		/// 配套物料清单编码规则
		/// </summary>
		public NumberRule SupportItemCodeRule
		{
			// The reference property is registered on SupportItemCodeRuleIdProperty, so this
			// entity and SupportItemCodeRuleId describe one link.
			get { return GetRefEntity<NumberRule>(SupportItemCodeRuleProperty); }
			set { SetRefEntity(SupportItemCodeRuleProperty, value); }
		}
		#endregion
		#endregion

		#region 方法

		/// <summary>
		/// 用于实体显示
		/// </summary>
		/// <returns></returns>
		public override string Display()
		{
			// With no rule set, as under the default config value, display falls back to the
			// literal NIL rather than dereferencing null.
			if(SupportItemCodeRule == null)
				return "NIL";

			return SupportItemCodeRule.Name;
		}
		#endregion
	}
}
