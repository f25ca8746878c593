/*
 * Holds the choice of NumberRule for plan numbers. PlanNoConfig feeds PlanNoConfigValue to
 * ModuleConfig, and its default leaves the rule unset. PlanNoConfigValue stores the choice as a
 * nullable reference id with a NumberRule reference registered over it, so the id and the entity
 * always describe the same link. Display builds a short text of the chosen rule's name, or "NIL"
 * when none is set.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CYVIVO.MES.MaterialStocks.Configs
{
    /// <summary>
    /// 备料计划单号号生成规则配置。
    /// </summary>
    [DisplayName("备料计划(MES)单号号生成规则")]
    [Description("用于选择备料计划(MES)单号生成的具体规则,具体规则详细请在备料计划(MES)进行配置")]
    public class PlanNoConfig : ModuleConfig<PlanNoConfigValue>
    {
        /// <summary>
        /// 获取默认值。
        /// </summary>
        public override PlanNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// Built once per config instance and returned by DefaultValue; PlanNoRule null means no
        /// numbering rule is selected.
        /// </summary>
        private readonly PlanNoConfigValue defaultValue = new PlanNoConfigValue
        {
            PlanNoRule = null
        };
    }

    /// <summary>
    /// 备料单单号编码规则。
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(PlanNoRule))]
    [Label("备料计划(MES)单号生成规则")]
    public class PlanNoConfigValue : ConfigValue
    {
        #region PreDefined

        #region PlanNoRuleId

        //备料计划(MES)单号编码规则ID
        /// <summary>
        /// PlanNoRuleIdProperty
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty PlanNoRuleIdProperty = P<PlanNoConfigValue>.RegisterRefId(e => e.PlanNoRuleId);

        /// <summary>
        /// 备料计划(MES)单号编码规则ID
        /// </summary>
        public double? PlanNoRuleId
        {
            // Read as double? so that a missing reference id stays null.
            get { return (double?)this.GetRefNullableId(PlanNoRuleIdProperty); }
            set { this.SetRefNullableId(PlanNoRuleIdProperty, value); }
        }

        /// <summary>
        /// NumberRule
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> PlanNoRuleProperty = P<PlanNoConfigValue>.RegisterRef(e => e.PlanNoRule, PlanNoRuleIdProperty);
        /// <summary>
        /// 编码规则
        /// </summary>
        public NumberRule PlanNoRule
        {
            get { return this.GetRefEntity(PlanNoRuleProperty); }
            set { this.SetRefEntity(PlanNoRuleProperty, value); }
        }

        #endregion PlanNoRuleId

        #endregion PreDefined

        /// <summary>
        /// 接口Display
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            var list = new List<string>();
            // Only a non-null rule contributes text, formatted through L10nFormat with the rule's
            // Name.
            if (PlanNoRule != null)
                list.Add(string.Format("编码规则：{0}".L10nFormat(PlanNoRule.Name)));

            // The list is empty exactly when no rule is chosen.
            if (list.Count == 0)
            {
                return "NIL";
            }
            else
            {
                // A single entry comes back unchanged, since Join adds no separator.
                return string.Join(",", list);
            }
        }
    }
}
