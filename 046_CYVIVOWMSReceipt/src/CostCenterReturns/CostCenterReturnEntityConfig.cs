/*
 * Holds a second module setting for cost-center returns whose value pairs a number rule with a
 * document subtype, both stored as a reference id plus an entity property. The setting's default
 * leaves both references unset. Display turns the pair into one line of text and writes NIL for
 * whichever reference is missing.
 */
using CYVIVO.Common.Configs;
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.NumberRules;
using CYVIVO.Inventory.Transactions;

namespace CYVIVO.WMS.Receipt.CostCenterReturns
{
    /// <summary>
    /// 成本中心退料编号生成规则,配置项
    /// </summary>
    [DisplayName("成本中心退料BOM编码生成规则、单据小类配置")]
    [Description("用于成本中心退料BOM编码生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class CostCenterReturnEntityConfig : ModuleConfig<CostCenterReturnConfigValue>
    {
        /// <summary>
        /// The initializer sets both references to null explicitly, and this single instance is
        /// what every read of DefaultValue returns.
        /// </summary>
        private readonly CostCenterReturnConfigValue defaultValue = new CostCenterReturnConfigValue
        {
            NumberRule = null
            , Transaction = null
        };
        public override CostCenterReturnConfigValue DefaultValue
        {
            get { return defaultValue; }
        }



    }


    [Serializable]
    [RootEntity]
    [Label("成本中心退料BOM编码赋值、单据小类赋值")]
    public class CostCenterReturnConfigValue : ConfigValue
    {
        /// <summary>
        /// 编码规则
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<CostCenterReturnConfigValue>.RegisterRefId(e => e.NumberRuleId);
        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<CostCenterReturnConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<CostCenterReturnConfigValue>.RegisterRefId(e => e.TransactionId);
        /// <summary>
        /// Unlike NumberRuleId, TransactionId is a non-nullable double read through GetRefId, so
        /// the subtype id has no null state at the type level.
        /// </summary>
        public double TransactionId
        {
            get { return GetRefId(TransactionIdProperty); }
            set { SetRefId(TransactionIdProperty, value); }
        }
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<CostCenterReturnConfigValue>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }

        public override string Display()
        {
            // Builds the text in a fixed order, rule first and then subtype, with each part ending
            // in ';'. For example, no rule and a subtype named A gives "编码规则:NIL;单据小类:A;".
            var key = "";
            if (this.NumberRule == null)
            {
                key = "编码规则:NIL;";
            }
            else
            {
                key = "编码规则:" + this.NumberRule.Name + ";";
            }

            if (this.Transaction == null)
            {
                key += "单据小类:NIL;";
            }
            else
            {
                key = key + "单据小类:" + this.Transaction.Name + ";";
            }
            return key;
        }
    }
}
