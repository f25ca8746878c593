/*
 * Defines the setting that chooses which NumberRule generates purchase order numbers; per its
 * description, rule details are set up under number rules. The value holds a nullable id and a ref
 * entity linked to it. The default explicitly sets the rule to null, meaning no rule is chosen.
 * Display shows the chosen rule's name, or NIL when none is set.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.PO.PurchaseOrders
{
    [DisplayName("采购订单编码生成规则")]
    [Description("用于选择采购订单编码生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class PurchaseOrderNoConfig : ModuleConfig<PurchaseOrderNoConfigValue>
    {
        private readonly PurchaseOrderNoConfigValue defaultValue = new PurchaseOrderNoConfigValue()
        {
            PurchaseOrderNoRule = null
        };

        public override PurchaseOrderNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [Label("采购订单编码配置项内容")]
    [DisplayMember("PurchaseOrderNoRule")]
    [CYVIVO.Domain.RootEntity]
    public class PurchaseOrderNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 编码规则标识
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty PurchaseOrderNoRuleIdProperty = P<PurchaseOrderNoConfigValue>.RegisterRefId(e => e.PurchaseOrderNoRuleId);

        /// <summary>
        /// 编码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> PurchaseOrderNoRuleProperty = P<PurchaseOrderNoConfigValue>.RegisterRef(e => e.PurchaseOrderNoRule, PurchaseOrderNoRuleIdProperty);

        /// <summary>
        /// The id is double? so an unselected rule is kept as null rather than as a numeric id.
        /// </summary>
        public double? PurchaseOrderNoRuleId
        {
            get { return (double?)GetRefNullableId(PurchaseOrderNoRuleIdProperty); }
            set { SetRefNullableId(PurchaseOrderNoRuleIdProperty, value); }
        }

        public NumberRule PurchaseOrderNoRule
        {
            get { return GetRefEntity(PurchaseOrderNoRuleProperty); }
            set { SetRefEntity(PurchaseOrderNoRuleProperty, value); }
        }

        public override string Display()
        {
            // The null check must come before reading Name; with the default value, where the rule
            // is null, this returns NIL.
            if (PurchaseOrderNoRule == null)
                return "NIL";
            return PurchaseOrderNoRule.Name;
        }
    }
}
