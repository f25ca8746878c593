/*
 * A configuration value holding two optional number rules, one for work order numbers and one for
 * lot numbers. Each is stored as a nullable reference id paired with a reference entity property
 * registered on it. Display renders both rule names.
 */
using System;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders.Configs
{
    /// <summary>
    /// 工单号生成规则
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工单号生成规则")]
    public class WorkOrderNoConfigValue : CYVIVO.Common.Configs.ConfigValue
    {
        /// <summary>
        /// 工单号规则
        /// </summary>
        [Label("工单号规则")]
        public static readonly IRefIdProperty BacodeRuleIdProperty = P<WorkOrderNoConfigValue>.RegisterRefId(e => e.BacodeRuleId);
        /// <summary>
        /// Null means no rule has been chosen; the cast to double? keeps a missing id as null.
        /// </summary>
        public double? BacodeRuleId
        {
            get { return (double?)this.GetRefNullableId(BacodeRuleIdProperty); }
            set { SetRefNullableId(BacodeRuleIdProperty, value); }
        }
        /// <summary>
        /// Registered on BacodeRuleIdProperty, so this entity and the id above refer to the same
        /// rule.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> BacodeRuleProperty = P<WorkOrderNoConfigValue>.RegisterRef(e => e.BacodeRule, BacodeRuleIdProperty);
        public NumberRule BacodeRule
        {
            get { return this.GetRefEntity(BacodeRuleProperty); }
            set { this.SetRefEntity(BacodeRuleProperty, value); }
        }

        /// <summary>
        /// 批次号规则
        /// </summary>
        [Label("批次号规则")]
        public static readonly IRefIdProperty LotCodeRuleIdProperty = P<WorkOrderNoConfigValue>.RegisterRefId(e => e.LotCodeRuleId);
        public double? LotCodeRuleId
        {
            get { return (double?)this.GetRefNullableId(LotCodeRuleIdProperty); }
            set { SetRefNullableId(LotCodeRuleIdProperty, value); }
        }
        /// <summary>
        /// Registered on LotCodeRuleIdProperty, the same pairing as the work order rule.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> LotCodeRuleProperty = P<WorkOrderNoConfigValue>.RegisterRef(e => e.LotCodeRule, LotCodeRuleIdProperty);
        public NumberRule LotCodeRule
        {
            get { return this.GetRefEntity(LotCodeRuleProperty); }
            set { this.SetRefEntity(LotCodeRuleProperty, value); }
        }

        /// <summary>
        /// The rule names, or "NIL" for a rule not chosen.
        /// </summary>
        public override string Display()
        {
            // Example: a work order rule named R1 and no lot rule display as R1/NIL.
            return (BacodeRule == null ? "NIL" : BacodeRule.Name) + "/" + (LotCodeRule == null ? "NIL" : LotCodeRule.Name);
        }
    }
}
