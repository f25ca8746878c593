/*
 * Config value that points at one induction gate through a nullable numeric id. The id and the
 * gate are registered as a linked reference-id and reference-entity property pair, and Display
 * shows the gate's code.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.ZENNOTIA.BaseData.InductionGates;

namespace CYVIVO.WMS.Shipment.Configs
{
    [Serializable]
    [RootEntity]
    [Label("销售出库感应门规则配置")]
    public class SaleOutSOGateConfigValue : CYVIVO.Common.Configs.ConfigValue
    {
        [Label("感应门配置项")]
        public static readonly IRefIdProperty InductionGateRuleIdProperty = P<SaleOutSOGateConfigValue>.RegisterRefId(e => e.InductionGateRuleId, ReferenceType.Normal);
        /// <summary>
        /// The entity property is registered against the id property, which is what links the two.
        /// </summary>
        public static readonly RefEntityProperty<InductionGate> InductionGateRuleProperty =
           P<SaleOutSOGateConfigValue>.RegisterRef(e => e.InductionGateRule, InductionGateRuleIdProperty);
        public double? InductionGateRuleId
        {
            // The id is read as nullable, so it is null whenever no gate is set.
            get { return (double?)GetRefNullableId(InductionGateRuleIdProperty); }
            set { SetRefNullableId(InductionGateRuleIdProperty, value); }
        }

        public InductionGate InductionGateRule
        {
            get { return GetRefEntity(InductionGateRuleProperty); }
            set { SetRefEntity(InductionGateRuleProperty, value); }
        }

        public override string Display()
        {
            // With no gate, the null-conditional gives null, and concatenation treats that as
            // empty, so the result is ";". A gate with code G1 gives "G1;".
            return (InductionGateRule?.GateCode) + ";";
        }
    }
}
