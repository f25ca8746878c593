/*
 * Declares a module configuration whose value holds an optional reference to a NumberRule. The
 * rule is stored as a nullable id plus a reference property registered against that id. The
 * config's default value leaves the rule unset. Display shows the rule's Name, or "NIL" when no
 * rule is chosen.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.ComponentModel;

namespace CYVIVO.WMS.Shipment.InterPackingPlans.Configs
{
    [DisplayName("国际装箱计划单号生成规则配置"), Description("用于选择国际装箱计划单号生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class InterPackingPlanNoConfig : ModuleConfig<InterPackingPlanNoConfigValue>
    {
        /// <summary>
        /// A single instance is created per config object and returned on every DefaultValue read,
        /// so any change made to it through that property persists for later reads.
        /// </summary>
        private readonly InterPackingPlanNoConfigValue defaultValue = new InterPackingPlanNoConfigValue
        {
            PackingNoRule = null
        };
        public override InterPackingPlanNoConfigValue DefaultValue => this.defaultValue;
    }

    [System.Serializable, RootEntity, DisplayMember(nameof(PackingNoRule)), Label("国际装箱计划单号生成规则配置")]
    public class InterPackingPlanNoConfigValue : ConfigValue
    {
        [Label("国际装箱计划单号规则")]
        public static readonly IRefIdProperty PackingNoRuleIdProperty = P<InterPackingPlanNoConfigValue>.RegisterRefId(e => e.PackingNoRuleId, ReferenceType.Normal);
        public double? PackingNoRuleId
        {
            get => (double?)GetRefNullableId(PackingNoRuleIdProperty);
            set => SetRefNullableId(PackingNoRuleIdProperty, value);
        }

        public static readonly RefEntityProperty<NumberRule> PackingNoRuleProperty = P<InterPackingPlanNoConfigValue>.RegisterRef(e => e.PackingNoRule, PackingNoRuleIdProperty);
        public NumberRule PackingNoRule
        {
            get => GetRefEntity(PackingNoRuleProperty);
            set => SetRefEntity(PackingNoRuleProperty, value);
        }

        public override string Display()
        {
            // With no rule set, the display text is the literal "NIL" rather than null or an empty
            // string.
            if (this.PackingNoRule == null) return "NIL";
            return this.PackingNoRule?.Name;
        }
    }
    }
