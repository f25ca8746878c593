/*
 * Module configuration that stores which NumberRule generates in-warehouse processing order
 * numbers. InventoryProcessNoConfig hands out a default value with no rule set. The value entity
 * keeps the rule as a weak reference id paired with a reference-entity property, and Display
 * renders the chosen rule's name.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO;

namespace CYVIVO.WMS.INV.Process.Configs
{
        [DisplayName("库内加工加工单号生成规则")]
        [Description("库内加工加工单号生成规则")]
        public class InventoryProcessNoConfig : ModuleConfig<InventoryProcessNoConfigValue>
        {
            public override InventoryProcessNoConfigValue DefaultValue
            {
                get { return this.defaultValue; }
            }

            /// <summary>
            /// Each config object builds one default instance with InvProcessNoRule left null, so
            /// Display on it yields "NIL" until a rule is assigned.
            /// </summary>
            private readonly InventoryProcessNoConfigValue defaultValue = new InventoryProcessNoConfigValue()
            {
                InvProcessNoRule = null
            };
        }


        /// <summary>
        /// 加工单号规则
        /// </summary>
        [Serializable]
        [RootEntity]
        [DisplayMember("InvProcessNoRule")]
        [Label("库内加工加工单号生成规则")]
        public class InventoryProcessNoConfigValue : ConfigValue
        {

            /// <summary>
            /// 加工单单号规则
            /// </summary>
            public double? InvProcessNoRuleId
            {
                get
                {
                    // GetRefId's result is cast to double?, the id type used for this NumberRule
                    // reference.
                    return (double?)GetRefId(InvProcessNoRuleIdProperty);
                }
                set
                {
                    SetRefId(InvProcessNoRuleIdProperty, value);
                }
            }

            [Label("编码规则")]
            public static readonly IRefIdProperty InvProcessNoRuleIdProperty = P<InventoryProcessNoConfigValue>.RegisterRefId(e => e.InvProcessNoRuleId, CYVIVO.Domain.ReferenceType.Weak);
            
            /// <summary>
            /// It is registered against InvProcessNoRuleIdProperty, so this entity and the id above
            /// describe one reference.
            /// </summary>
            public static readonly RefEntityProperty<NumberRule> InvProcessNoRuleProperty =
                P<InventoryProcessNoConfigValue>.RegisterRef(e => e.InvProcessNoRule, InvProcessNoRuleIdProperty);
            /// <summary>
            /// 加工单单号规则
            /// </summary>
            public NumberRule InvProcessNoRule
            {
                get
                {
                    return GetRefEntity<NumberRule>(InvProcessNoRuleProperty);
                }
                set
                {
                    SetRefEntity(InvProcessNoRuleProperty, value);
                }
            }

            /// <summary>
            /// 显示
            /// </summary>
            public override string Display()
            {
                // The null guard shows "NIL" for an unset rule instead of throwing on Name.
                return InvProcessNoRule == null ? "NIL" : InvProcessNoRule.Name;
            }
            
        }
}
