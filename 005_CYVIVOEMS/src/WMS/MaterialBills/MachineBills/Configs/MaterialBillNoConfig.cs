/*
 * Module setting that picks the number rule used to generate requisition bill numbers.
 * MaterialBillNoConfig supplies a default value with no rule. MaterialBillNoConfigValue stores the
 * chosen rule as a nullable ref id, with a NumberRule reference registered over it, and displays
 * the rule's name or NIL.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.EMS.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.EMS.WMS.MaterialBills.MachineBills.Configs
{
    [DisplayName("领料单单号生成规则")]
    [Description("用于领料单单号单号生成的具体规则,具体规则详细请在配置项中进行配置")]
    public class MaterialBillNoConfig : ModuleConfig<MaterialBillNoConfigValue>
    {


        /// <summary>
        /// There is one instance per config object, and DefaultValue returns it on every read, so
        /// changes made to the returned value carry over to later reads.
        /// </summary>
        private readonly MaterialBillNoConfigValue defaultValue = new MaterialBillNoConfigValue()
        {
            CodeRule = null
        };
        public override MaterialBillNoConfigValue DefaultValue => defaultValue;
    }


    /// <summary>
    /// EMS应用的配置值
    /// </summary>
    [Serializable]
    [Label("领料单单号")]
    [RootEntity]
    public class MaterialBillNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 编码规则ID
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty =
            P<MaterialBillNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);

        /// <summary>
        /// 编码规则
        /// </summary>
        public double? NumberRuleId
        {
            // Nullable, so a value with no rule chosen reads as null rather than as an id.
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<NumberRule> CodeRuleProperty =
            P<MaterialBillNoConfigValue>.RegisterRef(e => e.CodeRule, NumberRuleIdProperty);
        public NumberRule CodeRule
        {
            get { return GetRefEntity(CodeRuleProperty); }
            set { SetRefEntity(CodeRuleProperty, value); }
        }


        public override string Display()
        {
            // The null check comes first so an unset rule shows as NIL instead of failing on Name.
            if (CodeRule == null) return "NIL";
            else return CodeRule.Name;
        }
    }
}
