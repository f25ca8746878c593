/*
 * Holds the module setting that chooses which number rule generates fitting change document
 * numbers. FittingChangeNoConfig supplies a default value object. FittingChangeNoConfigValue
 * stores the chosen rule as a nullable id paired with a NumberRule reference. Display turns the
 * stored value into the text shown for the setting.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.NumberRules;
using System;
using System.ComponentModel;

namespace CYVIVO.EMS.Fittings.Configs
{
    /// <summary>
    /// 更换单号的生成模块
    /// </summary>
    [DisplayName("配件更换单号生成规则")]
    [Description("用于配件更换单号生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class FittingChangeNoConfig : ModuleConfig<FittingChangeNoConfigValue>
    {
        /// <summary>
        /// Created once per config instance with no rule chosen, so Display on the default value
        /// returns NIL until a rule is configured.
        /// </summary>
        private readonly FittingChangeNoConfigValue defaultValue = new FittingChangeNoConfigValue()
        {
            NumberRule = null
        };

        public override FittingChangeNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable, RootEntity, Label("单号")]
    public class FittingChangeNoConfigValue : ConfigValue
    {
        #region NumberRule

        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<FittingChangeNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        public double? NumberRuleId
        {
            get { return this.GetRefNullableId(NumberRuleIdProperty); }
            set { this.SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// Registered against NumberRuleIdProperty, so this entity reference and the nullable id
        /// above describe one link, and a null id means no rule.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<FittingChangeNoConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return this.GetRefEntity(NumberRuleProperty); }
            set { this.SetRefEntity(NumberRuleProperty, value); }
        }

        #endregion

        # region 界面展示
        /// <summary>
        /// 界面展示配置项（若界面不显示当前配置项的值，则返回 "NIL"）。
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            // NIL marks an unset rule; otherwise the text shown is the rule's Name.
            if (NumberRule == null) return "NIL";
            return NumberRule.Name;

        }
        #endregion

    }




}
