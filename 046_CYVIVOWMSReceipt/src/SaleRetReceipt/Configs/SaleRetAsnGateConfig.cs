/*
 * Defines the sales-return induction gate module setting: a config whose default value holds no
 * gate, and the value entity that stores a reference to one InductionGate by id and renders it as
 * the gate code followed by a semicolon.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.ZENNOTIA.BaseData.InductionGates;

namespace CYVIVO.WMS.Receipt.SaleRetReceipt.Configs
{
    [DisplayName("销售退货感应门配置")]
    [Description("销售退货感应门配置")]
    public class SaleRetAsnGateConfig : ModuleConfig<SaleRetAsnGateConfigValue>
    {
        public override SaleRetAsnGateConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// The same instance is returned on each read of DefaultValue, and its gate reference
        /// starts as null.
        /// </summary>
        private readonly SaleRetAsnGateConfigValue defaultValue
            = new SaleRetAsnGateConfigValue()
            {                
                InductionGateRule = null
            };
    }

    [System.Serializable()]
    [RootEntity]
    [Label("销售退货感应门规则配置")]
    public class SaleRetAsnGateConfigValue : ConfigValue
    {
        [Label("感应门配置项")]
        public static readonly IRefIdProperty InductionGateRuleIdProperty = P<SaleRetAsnGateConfigValue>.RegisterRefId<double>(e => e.InductionGateRuleId);
        public static readonly RefEntityProperty<InductionGate> InductionGateRuleProperty = P<SaleRetAsnGateConfigValue>.RegisterRef(e => e.InductionGateRule, InductionGateRuleIdProperty);
        /// <summary>
        /// Nullable id, so the setting can hold no gate at all, which is the default state.
        /// </summary>
        public double? InductionGateRuleId
        {
            get { return this.GetRefNullableId(InductionGateRuleIdProperty); }
            set { this.SetRefNullableId(InductionGateRuleIdProperty, value); }
        }
        public InductionGate InductionGateRule
        {
            get
            {
                return this.GetRefEntity<InductionGate>(InductionGateRuleProperty);
            }

            set
            {
                SetRefEntity(InductionGateRuleProperty, value);             
            }
        }

        public override string Display()
        {
            // With no gate set, the null-conditional yields null and string concatenation treats
            // it as empty, so the result is just ";"; with gate code G1 it is "G1;".
            string str = InductionGateRule?.GateCode + ";";

            return str;
        }
    }
}
