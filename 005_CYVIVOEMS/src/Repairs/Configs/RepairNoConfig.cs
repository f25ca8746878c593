/*
 * Defines the module configuration item that names the number rule used to generate repair
 * application numbers. RepairNoConfig supplies a default with no rule selected.
 * RepairNoConfigValue holds the choice as a nullable NumberRule id plus a NumberRule entity
 * property registered on that id.
 */
using CYVIVO.Domain;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.EMS.Repairs.Configs
{
    /// <summary>
    /// 配置项“设备维修申请单号生成规则”的定义。
    /// </summary>
    [DisplayName("设备维修申请单号生成规则")]
    [Description("用于设备维修申请单号生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class RepairNoConfig : CYVIVO.Common.Configs.ModuleConfig<RepairNoConfigValue>
    {
        public override RepairNoConfigValue DefaultValue
        {
            get { return this.defaultValue; }
        }

        /// <summary>
        /// Created once per config object and returned by DefaultValue on each call; with
        /// NumberRule null, Display shows NIL until a rule is configured.
        /// </summary>
        private readonly RepairNoConfigValue defaultValue = new RepairNoConfigValue { NumberRule = null };
    }

    /// <summary>
    /// 配置项“设备维修申请单号生成规则”的值类型。
    /// </summary>
    [Serializable]
    [CYVIVO.Domain.RootEntity]
    [Label("设备维修申请单号")]
    public class RepairNoConfigValue : CYVIVO.Common.Configs.ConfigValue
    {
        #region Property NumberRuleId

        /// <summary>
        /// 编码规则。
        /// </summary>
        [Label("编码规则")]
        public static readonly CYVIVO.Domain.IRefIdProperty NumberRuleIdProperty
            = P<RepairNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        /// <summary>
        /// 编码规则。
        /// </summary>
        public double? NumberRuleId
        {
            // The id is double? because an unselected rule has no id; the value comes from
            // GetRefNullableId cast to double?.
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { this.SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// 编码规则。
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty
            = P<RepairNoConfigValue>.RegisterRef<CYVIVO.Common.NumberRules.NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
        /// <summary>
        /// 编码规则。
        /// </summary>
        public CYVIVO.Common.NumberRules.NumberRule NumberRule
        {
            // Tied to NumberRuleIdProperty through its registration, so the id and the entity
            // refer to the same rule.
            get { return this.GetRefEntity<CYVIVO.Common.NumberRules.NumberRule>(NumberRuleProperty); }
            set { this.SetRefEntity(NumberRuleProperty, value); }
        }
        #endregion

        /// <summary>
        /// Shows NIL when no rule is set; otherwise it shows the rule's Name.
        /// </summary>
        public override string Display() => NumberRule == null ? "NIL" : NumberRule.Name;
    }
}
