/*
 * Configuration value holding two optional references to number rules, one for program codes and
 * one for lot codes. Each reference is registered as a pair of managed properties: an id property
 * of type double and an entity property keyed on that id. The typed accessors read and write
 * through the base entity's ref helpers. Display shows the program code rule's name or "NIL".
 */
namespace CYVIVO.WMS.ItemBatch.Configs
{
    using System;
    using CYVIVO.Common.Configs;
    using CYVIVO.Common.NumberRules;
    using CYVIVO.Domain;
    using CYVIVO.Localization;
    using CYVIVO.ObjectModel;
    using TypeCode = System.TypeCode;

    [Serializable]
    [RootEntity]
    [DisplayMember("ProgramCodeRule")]
    [Label("物料批次方案配置")]
    public class BatchProgramCodeConfigValue : ConfigValue
    {
        [Label("编码规则")]
        public static readonly IRefIdProperty ProgramCodeRuleIdProperty = P<BatchProgramCodeConfigValue>.RegisterRefId<double>(e => e.ProgramCodeRuleId);
        /// <summary>
        /// Registered with ProgramCodeRuleIdProperty as its id property, so the two properties
        /// describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> ProgramCodeRuleProperty = P<BatchProgramCodeConfigValue>.RegisterRef(e => e.ProgramCodeRule, ProgramCodeRuleIdProperty);
        [Label("批次编码规则")]
        public static readonly IRefIdProperty LotCodeRuleIdProperty = P<BatchProgramCodeConfigValue>.RegisterRefId<double>(e => e.LotCodeRuleId);
        /// <summary>
        /// Paired with LotCodeRuleIdProperty in the same way as the program code rule pair above.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> LotCodeRuleProperty = P<BatchProgramCodeConfigValue>.RegisterRef(e => e.LotCodeRule, LotCodeRuleIdProperty);

        public double? ProgramCodeRuleId
        {
            get
            {
                // Exposed as nullable so that a missing rule reads as null.
                return (double?)GetRefNullableId(ProgramCodeRuleIdProperty);
            }

            set
            {
                SetRefNullableId(ProgramCodeRuleIdProperty, value);
            }
        }

        public NumberRule ProgramCodeRule
        {
            get
            {
                return GetRefEntity(ProgramCodeRuleProperty);
            }

            set
            {
                SetRefEntity(ProgramCodeRuleProperty, value);
            }
        }

        public double? LotCodeRuleId
        {
            get
            {
                return (double?)GetRefNullableId(LotCodeRuleIdProperty);
            }

            set
            {
                SetRefNullableId(LotCodeRuleIdProperty, value);
            }
        }

        public NumberRule LotCodeRule
        {
            get
            {
                return GetRefEntity(LotCodeRuleProperty);
            }

            set
            {
                SetRefEntity(LotCodeRuleProperty, value);
            }
        }

        /// <summary>
        /// Only the program code rule drives the text, so LotCodeRule has no effect on it, and
        /// "NIL" shows when no rule is set, as in the module default.
        /// </summary>
        public override string Display()
        {
            if (ProgramCodeRule == null)
                return "NIL";

            return ProgramCodeRule.Name;
        }
    }
}
