/*
 * Holds the module setting that picks the number rule for fitting repair document numbers.
 * FittingRepairNoConfig hands out a default value with no rule. FittingRepairNoConfigValue keeps
 * the rule as a nullable id linked to a NumberRule reference. Display turns that reference into
 * the text shown for the setting.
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
    /// 维修单单号的生成模块
    /// </summary>
    [DisplayName("配件返修单单据号编码规则")]
    [Description("用于配件返修单单号生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class FittingRepairNoConfig : ModuleConfig<FittingRepairNoConfigValue>
    {
        /// <summary>
        /// One default object per config instance, with NumberRule left null, so a setting that was
        /// never configured shows NIL.
        /// </summary>
        private readonly FittingRepairNoConfigValue defaultValue = new FittingRepairNoConfigValue()
        {
            NumberRule = null
        };

        public override FittingRepairNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable, RootEntity, Label("单据号")]
    public class FittingRepairNoConfigValue : ConfigValue
    {
        #region NumberRule

        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<FittingRepairNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        public double? NumberRuleId
        {
            get { return this.GetRefNullableId(NumberRuleIdProperty); }
            set { this.SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// Tied to NumberRuleIdProperty at registration, so the id and the entity form a single
        /// reference, and a null id leaves the rule unset.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<FittingRepairNoConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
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
            // Without a rule the marker NIL is returned instead of a name, so the text shown is
            // never null.
            if (NumberRule == null) return "NIL";
            return NumberRule.Name;

        }
        #endregion

    }




}
