/*
 * Holds, as a serializable root configuration value, an optional reference to the number rule used
 * for fixture task document numbers. The reference is registered twice: once as a nullable id and
 * once as the rule entity built on that id property. Display turns the setting into text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using CYVIVO;

namespace CYVIVO.EMS.Fixtures.Configs
{
    /// <summary>
    /// 工装任务单据操作流水号
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工装任务单据号")]
    public class FixtureTaskNoConfigValue : ConfigValue
    {
        #region NumberRule
        /// <summary>
		/// NumberRuleId
		/// </summary>		
		[Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<FixtureTaskNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so null stands for no rule chosen; it is read and written through the nullable
        /// reference-id accessors.
        /// </summary>
        public double? NumberRuleId
        {
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        /// <summary>
        /// NumberRule
        /// </summary>		
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<FixtureTaskNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        public NumberRule NumberRule
        {

            get { return GetRefEntity<NumberRule>(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }
        #endregion
        public override string Display()
        {
            // With no rule referenced, Display returns the fixed text "NIL" instead of reading
            // Name from a null rule.
            if (NumberRule == null) return "NIL";
            return NumberRule.Name;
        }
    }
}
