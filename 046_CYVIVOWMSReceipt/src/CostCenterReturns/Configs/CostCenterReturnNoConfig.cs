/*
 * Defines a module setting whose value pairs a number rule with a document subtype (Transaction),
 * and only the subtype is marked required. The setting class returns one default value that is
 * created empty. The value class stores each reference as an id property paired with an entity
 * property registered against that id, and renders both names as one line of display text.
 */
using System;
using CYVIVO.Common.Configs;
using System.ComponentModel;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.NumberRules;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.WMS.Receipt.CostCenterReturns.Configs
{
    /// <summary>
    /// 是否自动创建单号
    /// </summary>
    [DisplayName("是否自动创建单号")]
    [Description("是否自动创建单号")]
    public class CostCenterReturnNoConfig : ModuleConfig<CostCenterReturnNoConfigValue>
    {
        /// <summary>
        /// Created once per config instance with no references set, so Display shows NIL for both
        /// parts of this default.
        /// </summary>
        private readonly CostCenterReturnNoConfigValue defaultValue = new CostCenterReturnNoConfigValue();
        public override CostCenterReturnNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }

    [Serializable]
    [RootEntity]
    public class CostCenterReturnNoConfigValue : ConfigValue
    {

        #region [NumberRuleId]
        [Label("条码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<CostCenterReturnNoConfigValue>.RegisterRefId(e => e.NumberRuleId);
        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<CostCenterReturnNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }
        #endregion

        #region [TransactionId]
        [Label("单据小类")]
        [Required]
        public static readonly IRefIdProperty TransactionIdProperty = P<CostCenterReturnNoConfigValue>.RegisterRefId(e => e.TransactionId);
        /// <summary>
        /// Declared as a nullable double even though it is marked required, so the requirement
        /// comes from the attribute and not from the type.
        /// </summary>
        public double? TransactionId
        {
            get { return GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }

        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<CostCenterReturnNoConfigValue>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }
        #endregion

        public override string Display()
        {
            // Each name falls back to "NIL" when its reference is not set, so with neither set the
            // result is "条码规则:NIL,单据小类:NIL", with the rule always first and the subtype second.
            var type = "NIL";
            var numberRuleName = "NIL";
            if (NumberRule != null)
            {
                numberRuleName = NumberRule.Name;
            }
            if (Transaction != null)
            {
                type = Transaction.Name;
            }
            return "条码规则:{0},单据小类:{1}".FormatArgs(numberRuleName, type);
        }
    }
}
