/*
 * Holds two module settings that point the code generators for critical event flows and flow nodes
 * at a configured number rule. Each settings class creates its default value once in a field
 * initializer and returns it from DefaultValue. The value class registers an id property and an
 * entity property that are paired, so the rule is stored as a nullable numeric id and read back as
 * a NumberRule entity whose name is the display text.
 */
using CYVIVO.Common.Configs;
using System;
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Common.NumberRules;
using System.Collections.Concurrent;
using CYVIVO.Core;
using CYVIVO.Utils;
using Newtonsoft.Json.Linq;

namespace CYVIVO.APS.CriticalEvents.Configs
{
    [System.ComponentModel.DisplayName("关键事件流程编码生成规则")]
    [System.ComponentModel.Description("用于关键事件流程编码生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class CriticalEventFlowNoConfig : ModuleConfig<CriticalEventFlowNoConfigValue>
    {
        /// <summary>
        /// Every read returns the same field instance, so callers share one default object rather
        /// than getting a fresh one.
        /// </summary>
        public override CriticalEventFlowNoConfigValue DefaultValue => defaultValue;
        public override string Description { get => "用于配置关键事件流程编码生成规则"; }

        private readonly CriticalEventFlowNoConfigValue defaultValue = new CriticalEventFlowNoConfigValue();
    }

    [System.ComponentModel.DisplayName("关键事件流程节点编码生成规则")]
    [System.ComponentModel.Description("用于关键事件流程节点编码生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class CriticalEventFlowNodeNoConfig : ModuleConfig<CriticalEventFlowNodeNoConfigValue>
    {
        public override CriticalEventFlowNodeNoConfigValue DefaultValue => defaultValue;
        public override string Description { get => "用于配置关键事件流程编码生成规则"; }
        private readonly CriticalEventFlowNodeNoConfigValue defaultValue = new CriticalEventFlowNodeNoConfigValue();
    }

    [CYVIVO.ObjectModel.Label("关键事件流程编码生成规则")]
    [RootEntity]
    [Serializable]
    public class CriticalEventFlowNoConfigValue : ConfigValue
    {
        [CYVIVO.ObjectModel.Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<CriticalEventFlowNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);
        /// <summary>
        /// The entity reference is registered against NumberRuleIdProperty, pairing it with the id
        /// declared above.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<CriticalEventFlowNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        /// <summary>
        /// Null means no number rule has been chosen.
        /// </summary>
        public double? NumberRuleId { get => GetRefNullableId(NumberRuleIdProperty); set => SetRefNullableId(NumberRuleIdProperty, value); }
        public NumberRule NumberRule { get => GetRefEntity<NumberRule>(NumberRuleProperty); set => SetRefEntity(NumberRuleProperty, value); }

        /// <summary>
        /// Yields null when no rule is set, through the null-conditional access.
        /// </summary>
        public override string Display() => NumberRule?.Name;
    }
}
