/*
 * Config that controls automatic document number creation for cost center applications. Its value
 * references an optional number rule and a required transaction subtype (单据小类). Each reference is
 * stored as a nullable double id next to a resolved entity property. The default value sets
 * neither reference, so both stay empty until someone configures them. Display joins the two names
 * into one line.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Core;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.NumberRules;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Common.Configs;

namespace CYVIVO.WMS.CostCenterApplys.Configs
{
    //是否自动创建单号
    [DisplayName("是否自动创建单号")]
    [Description("是否自动创建单号")]
    public class CostCenterApplyNoConfig : ModuleConfig<CostCenterApplyNoConfigValue>
    {
        public override CostCenterApplyNoConfigValue DefaultValue
        {
            get
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// The empty initializer leaves both ids null, so the default displays as
        /// "条码规则:NIL,单据小类:NIL".
        /// </summary>
        private readonly CostCenterApplyNoConfigValue defaultValue = new CostCenterApplyNoConfigValue
        {
        };
    }

    [Serializable]
    [RootEntity]
    public class CostCenterApplyNoConfigValue : ConfigValue
    {
        [Label("条码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<CostCenterApplyNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);

        /// <summary>
        /// The entity reference is tied to NumberRuleIdProperty, so getting or setting NumberRule
        /// works through the same stored id.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<CostCenterApplyNoConfigValue>.RegisterRef<NumberRule>(e => e.NumberRule, NumberRuleIdProperty);

        public double? NumberRuleId
        {
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        [Label("单据小类")]
        [Required]
        public static readonly IRefIdProperty TransactionIdProperty = P<CostCenterApplyNoConfigValue>.RegisterRefId<double>(e => e.TransactionId);

        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<CostCenterApplyNoConfigValue>.RegisterRef<Transaction>(e => e.Transaction, TransactionIdProperty);

        public double? TransactionId
        {
            get { return (double?)GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }

        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }


        /// <summary>
        /// Each name falls back to "NIL" when its reference is missing. For example, a rule named
        /// "A" with no transaction displays as "条码规则:A,单据小类:NIL".
        /// </summary>
        public override string Display()
        {
            string name = "NIL";
            string transName = "NIL";
            if (NumberRule != null)
            {
                name = NumberRule.Name;
            }

            if (Transaction != null)
            {
                transName = Transaction.Name;
            }
            return "条码规则:{0},单据小类:{1}".FormatArgs(name, transName);
        }
    }
}
