/*
 * Stores, as a module configuration, which number rule is used to generate delivery plan (WMS)
 * numbers. DeliveryPlanNoConfig supplies a default value with no rule selected.
 * DeliveryPlanNoConfigValue holds the chosen NumberRule through a nullable reference id paired
 * with a reference entity property. Display turns that choice into text.
 */
using CYVIVO.Common.Configs;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using System;

namespace CYVIVO.WMS.Shipment.DeliveryPlans.Configs
{
    /// <summary>
    /// 发货计划(WMS)单号生成规则配置
    /// </summary>
    [System.ComponentModel.DisplayName("发货计划(WMS)单号生成规则配置"), System.ComponentModel.Description("用于选择发货计划(WMS)单号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class DeliveryPlanNoConfig : ModuleConfig<DeliveryPlanNoConfigValue>
    {
        /// <summary>
        /// One instance is kept per config object and returned on every read of DefaultValue; its
        /// rule is null, so an unconfigured module displays "NIL".
        /// </summary>
        readonly DeliveryPlanNoConfigValue defaultValue = new DeliveryPlanNoConfigValue()
        {
            DeliveryPlanNoRule = null
        };

        public override DeliveryPlanNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    /// <summary>
    ///发货计划(WMS)单号规则配置
    /// </summary>
    [RootEntity, Serializable, DisplayMember("DeliveryPlanNoRule"), Label("发货计划(WMS)单号规则配置")]
    public class DeliveryPlanNoConfigValue : ConfigValue
    {
        #region 配置参数属性定义
        [Label("发货计划(WMS)单号规则")]
        public static readonly IRefIdProperty DeliveryPlanNoRuleIdProperty = P<DeliveryPlanNoConfigValue>.RegisterRefId(e => e.DeliveryPlanNoRuleId);
        public double? DeliveryPlanNoRuleId
        {
            get
            {
                return (double?)GetRefNullableId(DeliveryPlanNoRuleIdProperty);
            }
            set
            {
                SetRefNullableId(DeliveryPlanNoRuleIdProperty, value);
            }
        }
        /// <summary>
        /// Registered against DeliveryPlanNoRuleIdProperty, so the NumberRule entity and the
        /// nullable id in DeliveryPlanNoRuleId describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> DeliveryPlanNoRuleProperty = P<DeliveryPlanNoConfigValue>.RegisterRef(e => e.DeliveryPlanNoRule, DeliveryPlanNoRuleIdProperty);
        public NumberRule DeliveryPlanNoRule
        {
            get
            {
                return GetRefEntity(DeliveryPlanNoRuleProperty);
            }
            set
            {
                SetRefEntity(DeliveryPlanNoRuleProperty, value);
            }
        }
        #endregion

        public override string Display()
        {
            // With no rule selected the text is "NIL"; otherwise the rule's Name is shown.
            if (DeliveryPlanNoRule == null) return "NIL";
            return DeliveryPlanNoRule?.Name;
        }
    }
}
