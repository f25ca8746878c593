/*
 * Defines a module configuration whose value holds an optional reference to a NumberRule,
 * described as the rule for generating inventory move numbers. The config class supplies a default
 * value with no rule set. The value class stores the link twice, as a nullable id and as an entity
 * reference registered against that id, and shows the rule's name when displayed.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Move.Configs
{
    /// <summary>
    /// 库存移动单号生成规则
    /// </summary>
    [DisplayName("库存移动单号生成规则")]
    [Description("库存移动单号生成规则,具体规则详细请在编码规则进行配置")]
    public class InventoryMoveNoConfig : ModuleConfig<InventoryMoveNoConfigValue>
    {
        public override InventoryMoveNoConfigValue DefaultValue => defaultValue;

        /// <summary>
        /// The default has no rule, so Display returns "NIL" until a rule is chosen.
        /// </summary>
        private readonly InventoryMoveNoConfigValue defaultValue = new InventoryMoveNoConfigValue
        {
            InvMoveNoRule = null
        };
    }

    /// <summary>
    /// 库存移动单号生成规则功能配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("InvMoveNoRule")]
    [Label("库存移动单号生成规则")]
    
    public class InventoryMoveNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 编码规则
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty InvMoveNoRuleIdProperty =
          P<InventoryMoveNoConfigValue>.RegisterRefId(e => e.InvMoveNoRuleId);

        public double? InvMoveNoRuleId
        {
            // The stored id is cast to a nullable double, and null means no rule is referenced.
            get { return (double?)GetRefNullableId(InvMoveNoRuleIdProperty); }
            set { SetRefNullableId(InvMoveNoRuleIdProperty, value); }
        }

        /// <summary>
        /// This is registered against InvMoveNoRuleIdProperty, so the entity reference and the id
        /// property describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> InvMoveNoRuleProperty =
               P<InventoryMoveNoConfigValue>.RegisterRef(e => e.InvMoveNoRule, InvMoveNoRuleIdProperty);
        public NumberRule InvMoveNoRule
        {
            get { return GetRefEntity(InvMoveNoRuleProperty); }
            set { SetRefEntity(InvMoveNoRuleProperty, value); }
        }
        public override string Display()
        {
            if (InvMoveNoRule == null) return "NIL";
            return InvMoveNoRule.Name;
        }
    }
}
