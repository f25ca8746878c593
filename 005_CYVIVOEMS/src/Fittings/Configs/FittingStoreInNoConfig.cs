/*
 * Holds the module setting that names the number rule used for fitting store-in document numbers.
 * FittingStoreInNoConfig returns a default value with no rule. FittingStoreInNoConfigValue keeps
 * the rule as a nullable id bound to a NumberRule reference. Display shows the rule's name, or NIL
 * when there is none.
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
    /// 入库单单号的生成模块
    /// </summary>
    [DisplayName("配件入库单号生成规则")]
    [Description("用于配件入库单号生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class FittingStoreInNoConfig : ModuleConfig<FittingStoreInNoConfigValue>
    {
        /// <summary>
        /// A single default instance per config object, with NumberRule null, so an unconfigured
        /// setting reads back as NIL.
        /// </summary>
        private readonly FittingStoreInNoConfigValue defaultValue = new FittingStoreInNoConfigValue()
        {
            NumberRule = null
        };

        public override FittingStoreInNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable, RootEntity, Label("单据号")]
    public class FittingStoreInNoConfigValue : ConfigValue
    {
        #region NumberRule

        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<FittingStoreInNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        public double? NumberRuleId
        {
            get { return this.GetRefNullableId(NumberRuleIdProperty); }
            set { this.SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// Registered on top of NumberRuleIdProperty, so the entity and the id describe one
        /// reference; a null id means no rule is chosen.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<FittingStoreInNoConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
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
            // Returns NIL rather than null when no rule is set; otherwise the text is the rule's
            // Name.
            if (NumberRule == null) return "NIL";
            return NumberRule.Name;

        }
        #endregion

    }




}
