/*
 * Holds the module setting that picks two NumberRules, one for item label numbers and one for
 * return label numbers. ItemLabelNoConfig exposes an ItemLabelNoConfigValue as its value and
 * starts from one that has neither rule set.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages.ItemLabels.Configs
{
    /// <summary>
    /// 物料标签号配置
    /// </summary>
    [DisplayName("物料标签号配置")]
    [Description("物料标签号与退料标签号的生成规则")]
    public class ItemLabelNoConfig : ModuleConfig<ItemLabelNoConfigValue>
    {
        /// <summary>
        /// 默认不设规则
        /// </summary>
        public override ItemLabelNoConfigValue DefaultValue { get; } = new ItemLabelNoConfigValue();
    }

    /// <summary>
    /// 物料标签号配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("物料标签号配置")]
    public class ItemLabelNoConfigValue : ConfigValue
    {
        #region 标签号规则
        /// <summary>
        /// Registered with the double type argument, yet exposed as double? through the nullable
        /// helpers. Display falls back to NIL when the matching rule entity is null.
        /// </summary>
        [Label("标签号规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<ItemLabelNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);
        /// <summary>
        /// 标签号规则Id，未配置时为 null
        /// </summary>
        public double? NumberRuleId { get => (double?)GetRefNullableId(NumberRuleIdProperty); set => SetRefNullableId(NumberRuleIdProperty, value); }
        /// <summary>
        /// Navigation side of NumberRuleId. Display reads its Name.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> BacodeRuleProperty = P<ItemLabelNoConfigValue>.RegisterRef(e => e.BacodeRule, NumberRuleIdProperty);
        /// <summary>
        /// 标签号规则
        /// </summary>
        public NumberRule BacodeRule { get => GetRefEntity(BacodeRuleProperty); set => SetRefEntity(BacodeRuleProperty, value); }
        #endregion

        #region 退料标签号规则
        /// <summary>
        /// Follows the same pattern as the label rule, kept as an independent pair so that the two
        /// rules can differ or either one can stay empty.
        /// </summary>
        [Label("退料标签号规则")]
        public static readonly IRefIdProperty ReturnNumberRuleIdProperty = P<ItemLabelNoConfigValue>.RegisterRefId<double>(e => e.ReturnNumberRuleId);
        /// <summary>
        /// 退料标签号规则Id，未配置时为 null
        /// </summary>
        public double? ReturnNumberRuleId { get => (double?)GetRefNullableId(ReturnNumberRuleIdProperty); set => SetRefNullableId(ReturnNumberRuleIdProperty, value); }
        public static readonly RefEntityProperty<NumberRule> ReturnBacodeRuleProperty = P<ItemLabelNoConfigValue>.RegisterRef(e => e.ReturnBacodeRule, ReturnNumberRuleIdProperty);
        /// <summary>
        /// 退料标签号规则
        /// </summary>
        public NumberRule ReturnBacodeRule { get => GetRefEntity(ReturnBacodeRuleProperty); set => SetRefEntity(ReturnBacodeRuleProperty, value); }
        #endregion

        /// <summary>
        /// 显示两条规则的名称
        /// </summary>
        public override string Display()
        {
            // The null-conditional and ?? operators turn a missing rule into the text NIL. With
            // only a label rule named R1 the result is R1/NIL, and with neither rule set it is
            // NIL/NIL.
            return "{0}/{1}".FormatArgs(BacodeRule?.Name ?? "NIL", ReturnBacodeRule?.Name ?? "NIL");
        }
    }
}
