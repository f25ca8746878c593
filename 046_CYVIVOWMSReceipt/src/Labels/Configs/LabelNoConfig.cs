/*
 * Holds the module configuration for receipt label numbers: LabelNoConfig exposes a
 * LabelNoConfigValue whose only content is an optional reference to a NumberRule, and its default
 * value has no rule set.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.Labels.Configs
{
    /// <summary>
    /// 收货标签号配置
    /// </summary>
    [DisplayName("收货标签号配置")]
    [Description("收货标签号的生成规则及其打印模板")]
    public class LabelNoConfig : ModuleConfig<LabelNoConfigValue>
    {
        /// <summary>
        /// 默认不设规则
        /// </summary>
        public override LabelNoConfigValue DefaultValue { get; } = new LabelNoConfigValue();
    }

    /// <summary>
    /// 收货标签号配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("收货标签号配置")]
    public class LabelNoConfigValue : ConfigValue
    {
        /// <summary>
        /// The id is registered as a double but read and written through the nullable accessors, so
        /// a config with no rule keeps null here.
        /// </summary>
        [Label("标签号规则")]
        public static readonly IRefIdProperty LabelNoRuleIdProperty = P<LabelNoConfigValue>.RegisterRefId<double>(e => e.LabelNoRuleId);
        /// <summary>
        /// 标签号规则Id，未配置时为 null
        /// </summary>
        public double? LabelNoRuleId { get => (double?)GetRefNullableId(LabelNoRuleIdProperty); set => SetRefNullableId(LabelNoRuleIdProperty, value); }
        /// <summary>
        /// The rule entity is registered against LabelNoRuleIdProperty, so the id and the entity
        /// describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> LabelNoRuleProperty = P<LabelNoConfigValue>.RegisterRef(e => e.LabelNoRule, LabelNoRuleIdProperty);
        /// <summary>
        /// 标签号规则
        /// </summary>
        public NumberRule LabelNoRule { get => GetRefEntity(LabelNoRuleProperty); set => SetRefEntity(LabelNoRuleProperty, value); }

        /// <summary>
        /// 显示规则名称
        /// </summary>
        public override string Display()
        {
            // Falls back to "NIL" both when no rule is referenced and when the referenced rule's
            // Name is null.
            return LabelNoRule?.Name ?? "NIL";
        }
    }
}
