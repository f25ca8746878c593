/*
 * Holds the module setting that selects the number rule for fitting scrap document numbers.
 * FittingScrapNoConfig provides the default value. FittingScrapNoConfigValue records the rule
 * through a nullable id and a matching NumberRule reference. Display reports either the rule's
 * name or NIL.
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
    /// 报废单单号的生成模块
    /// </summary>
    [DisplayName("配件报废单据号编码规则")]
    [Description("用于配件报废单单号生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class FittingScrapNoConfig : ModuleConfig<FittingScrapNoConfigValue>
    {
        /// <summary>
        /// Built once per config object with no rule selected, so the default value displays NIL
        /// until someone configures a rule.
        /// </summary>
        private readonly FittingScrapNoConfigValue defaultValue = new FittingScrapNoConfigValue()
        {
            NumberRule = null
        };

        public override FittingScrapNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable, RootEntity, Label("报废单据号")]
    public class FittingScrapNoConfigValue : ConfigValue
    {
        #region NumberRule

        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<FittingScrapNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        public double? NumberRuleId
        {
            get { return this.GetRefNullableId(NumberRuleIdProperty); }
            set { this.SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// Paired with NumberRuleIdProperty when registered, so this reference reads through the
        /// nullable id; a null id means no rule.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<FittingScrapNoConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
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
            // The NIL marker covers the unset case, so callers always get a string for the
            // setting.
            if (NumberRule == null) return "NIL";
            return NumberRule.Name;

        }
        #endregion

    }




}
