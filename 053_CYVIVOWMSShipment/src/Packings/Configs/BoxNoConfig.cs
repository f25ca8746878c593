/*
 * Defines the module setting that switches automatic box-number generation on or off and names the
 * number rule to use. BoxNoConfig supplies the fallback value, with generation off and no rule,
 * while BoxNoConfigValue is the stored entity that holds the switch and a weak reference to the
 * rule. The value displays itself by its switch alone.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System;
using System.ComponentModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Shipment.Packings.Configs
{
    /// <summary>
    /// 自动生成箱号配置类
    /// </summary>
    [DisplayName("自动生成箱号配置")]
    [Description("用于配置是否自动生成箱号")]
    public class BoxNoConfig : ModuleConfig<BoxNoConfigValue>
    {
        /// <summary>
        /// Built once per config object, so every read of DefaultValue on that object returns this
        /// same instance rather than a fresh copy.
        /// </summary>
        private readonly BoxNoConfigValue defaultValue = new BoxNoConfigValue
        {
            IsAutoCreateBoxNo = false,
            NumberRule = null,
        };

        public override BoxNoConfigValue DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }
    }

    [RootEntity]
    [Label("自动生成箱号")]
    [DisplayMember(nameof(IsAutoCreateBoxNo))]
    [Serializable]
    public class BoxNoConfigValue : ConfigValue
    {
        [Label("自动生成箱号")]
        public static readonly Property<bool> IsAutoCreateBoxNoProperty = P<BoxNoConfigValue>.Register(e => e.IsAutoCreateBoxNo);
        public bool IsAutoCreateBoxNo
        {
            get { return this.GetProperty(IsAutoCreateBoxNoProperty); }
            set { this.SetProperty(IsAutoCreateBoxNoProperty, value); }
        }

        [Label("箱号规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<BoxNoConfigValue>.RegisterRefId(e => e.NumberRuleId, ReferenceType.Weak);
        public double? NumberRuleId
        {
            get { return this.GetRefNullableId(NumberRuleIdProperty); }
            set { this.SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// Registered against NumberRuleIdProperty, so this entity is the rule for whatever id is
        /// stored there.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<BoxNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public CYVIVO.Common.NumberRules.NumberRule NumberRule
        {
            get { return this.GetRefEntity(NumberRuleProperty); }
            set { this.SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// Gives only the switch as text, "True" or "False" from bool.ToString, and leaves the rule
        /// out.
        /// </summary>
        public override string Display()
        {
            return this.IsAutoCreateBoxNo.ToString();
        }
    }
}
