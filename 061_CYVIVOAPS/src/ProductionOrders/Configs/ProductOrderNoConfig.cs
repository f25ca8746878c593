/*
 * A module configuration for how production order codes are generated. Its value holds a nullable
 * reference to a number rule. ProductOrderNoConfig supplies a default value object and a
 * description, and ProductOrderNoConfigValue stores the chosen rule by id. Display shows the
 * rule's name.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.APS.ProductionOrders.Configs
{
    [DisplayName("生产订单编码生成规则")]
    [Description("用于生产订单编码生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class ProductOrderNoConfig : ModuleConfig<ProductOrderNoConfigValue>
    {
        /// <summary>
        /// Returns the same instance on every call. It is created once per config object by the
        /// field initializer and starts with no rule chosen.
        /// </summary>
        public override ProductOrderNoConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
        private readonly ProductOrderNoConfigValue defaultValue = new ProductOrderNoConfigValue();

        public override string Description
        {
            get
            {
                return "用于配置生产订单编码生成规则";
            }
        }
    }

    [Serializable]
    [RootEntity]
    [Label("生产订单编码生成规则")]
    public class ProductOrderNoConfigValue : ConfigValue
    {
        /// <summary>
        ///  编码规则
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<ProductOrderNoConfigValue>.RegisterRefId(getExpression: e => e.NumberRuleId, referenceType: ReferenceType.Reference);
        /// <summary>
        /// Nullable id, where null means no number rule is selected. It is read and written through
        /// the nullable-id helpers rather than GetRefId.
        /// </summary>
        public double? NumberRuleId
        {
            get { return GetRefNullableId<double>(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<ProductOrderNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public CYVIVO.Common.NumberRules.NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }
        /// <summary>
        /// The null-conditional operator makes Display return null, not throw, when no rule is
        /// referenced.
        /// </summary>
        public override string Display()
        {
            return NumberRule?.Name;
        }
    }
}
