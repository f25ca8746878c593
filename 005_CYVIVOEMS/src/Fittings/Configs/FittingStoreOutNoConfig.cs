/*
 * Holds the module setting that chooses the number rule for fitting store-out document numbers.
 * FittingStoreOutNoConfig exposes a default value with no rule. FittingStoreOutNoConfigValue
 * stores the rule as a nullable id joined to a NumberRule reference. Display renders it as the
 * rule's name, or as NIL.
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
    /// 出库单单号的生成模块
    /// </summary>
    [DisplayName("配件出库单号生成规则")]
    [Description("用于配件出库单号生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class FittingStoreOutNoConfig : ModuleConfig<FittingStoreOutNoConfigValue>
    {
        /// <summary>
        /// Created once for each config instance and left without a rule, so until one is
        /// configured the setting displays NIL.
        /// </summary>
        private readonly FittingStoreOutNoConfigValue defaultValue = new FittingStoreOutNoConfigValue()
        {
            NumberRule = null
        };

        public override FittingStoreOutNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable, RootEntity, Label("单据号")]
    public class FittingStoreOutNoConfigValue : ConfigValue
    {
        #region NumberRule

        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<FittingStoreOutNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        public double? NumberRuleId
        {
            get { return this.GetRefNullableId(NumberRuleIdProperty); }
            set { this.SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// Bound to NumberRuleIdProperty at registration, so this reference and the nullable id are
        /// one link, and a null id means unset.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<FittingStoreOutNoConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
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
            // With no rule the NIL marker is returned, so the text shown is never null.
            if (NumberRule == null) return "NIL";
            return NumberRule.Name;

        }
        #endregion

    }




}
