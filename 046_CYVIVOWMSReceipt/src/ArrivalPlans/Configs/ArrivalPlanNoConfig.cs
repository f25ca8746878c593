/*
 * Defines a module setting that picks which number rule generates arrival plan numbers.
 * ArrivalPlanNoConfig supplies the default value, and ArrivalPlanNoConfigValue stores the chosen
 * rule as a nullable id paired with a NumberRule reference, then renders it through Display.
 */
using System;
using CYVIVO.Common.Configs;
using System.ComponentModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.WMS.Receipt.ArrivalPlans.Configs
{
    /// <summary>
    ///  到货计划生成规则配置
    /// </summary>
    [DisplayName("到货计划生成规则配置")]
    [Description("用于选择到货计划单生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class ArrivalPlanNoConfig : ModuleConfig<ArrivalPlanNoConfigValue>
    {
        /// <summary>
        /// One instance created with the config and returned by every DefaultValue read, so any
        /// change made to it is seen by later reads of the default. It starts with no rule set.
        /// </summary>
        private readonly ArrivalPlanNoConfigValue defaultValue = new ArrivalPlanNoConfigValue
        {
            ArrivalPlanNoRule = null
        };
        public override ArrivalPlanNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    /// <summary>
    ///  到货计划生成规则配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("到货计划单号规则配置")]
    [DisplayMember("ArrivalPlanNoRule")]
    public class ArrivalPlanNoConfigValue : ConfigValue
    {
        #region 到货计划单规则
        /// <summary>
        /// An optional reference stored as a double id. When no rule is set, the getter returns
        /// null instead of an id.
        /// </summary>
        [Label("到货计划单号规则")]
        public static readonly IRefIdProperty ArrivalPlanNoRuleIdProperty = P<ArrivalPlanNoConfigValue>.RegisterRefId<double>(e => e.ArrivalPlanNoRuleId, ReferenceType.Optional);
        /// <summary>
        /// 到货计划单规则
        /// </summary>
        public double? ArrivalPlanNoRuleId
        {
            get { return (double?)GetRefNullableId(ArrivalPlanNoRuleIdProperty); }
            set { SetRefNullableId(ArrivalPlanNoRuleIdProperty, value); }
        }

        /// <summary>
        /// Keyed by ArrivalPlanNoRuleIdProperty, so it resolves the NumberRule whose id that
        /// property holds.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> ArrivalPlanNoRuleProperty = P<ArrivalPlanNoConfigValue>.RegisterRef(e => e.ArrivalPlanNoRule, ArrivalPlanNoRuleIdProperty);
        /// <summary>
        /// 到货计划单规则
        /// </summary>
        public NumberRule ArrivalPlanNoRule
        {
            get { return GetRefEntity<NumberRule>(ArrivalPlanNoRuleProperty); }
            set { SetRefEntity(ArrivalPlanNoRuleProperty, value); }
        }
        #endregion

        public override string Display() {
            // With no rule set this returns the fixed marker "NIL" rather than an empty string.
            // Otherwise it returns the rule's Name.
            if (ArrivalPlanNoRule == null)
                return "NIL";
            else 
                return ArrivalPlanNoRule?.Name;
        }
    }

}
