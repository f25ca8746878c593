/*
 * Holds the configured number rule as a nullable entity reference stored by id, and renders it as
 * the rule's name, or NIL when no rule is set.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Configs
{
	[Serializable]
	[RootEntity]
	[Label("设备型号BOM编码")]
	public class EquipAccountBomCodeConfigValue : ConfigValue
	{
		/// <summary>
		/// 编码规则
		/// </summary>
		[Label("编码规则")]
		public static readonly IRefIdProperty NumberRuleIdProperty = P<EquipAccountBomCodeConfigValue>.RegisterRefId(e => e.NumberRuleId, ReferenceType.Entity);
		/// <summary>
		/// Registered against NumberRuleIdProperty, so the entity accessor and the id accessor both
		/// work on that one stored reference.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<EquipAccountBomCodeConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

		/// <summary>
		/// 编码规则Id
		/// </summary>
		public double? NumberRuleId
		{
			// Nullable, unlike the ids on the composition rows; null here means no rule is
			// configured.
			get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
			set { this.SetRefNullableId(NumberRuleIdProperty, value); }
		}

		/// <summary>
		/// 编码规则
		/// </summary>
		public CYVIVO.Common.NumberRules.NumberRule NumberRule
		{
			get { return this.GetRefEntity(NumberRuleProperty); }
			set { this.SetRefEntity(NumberRuleProperty, value); }
		}
		public override string Display()
		{
			// An unset rule shows as NIL instead of failing on the Name lookup below.
			if (this.NumberRule == null)
				return "NIL";

			return this.NumberRule.Name;
		}
	}
}
