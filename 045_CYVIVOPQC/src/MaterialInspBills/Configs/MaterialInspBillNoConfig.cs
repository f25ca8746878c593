/*
 * Declares the module setting that chooses which number rule produces material inspection bill
 * numbers. Its value entity holds an optional reference to that rule and a display string for it.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using System.ComponentModel;
using System;
using CYVIVO.EventMessages.PQC;
using CYVIVO.EventMessages;
using CYVIVO.MES.TaskManagement;

namespace CYVIVO.PQC.MaterialInspBills.Configs
{
	/// <summary>
	/// When nothing is configured, the setting falls back to a value that has no rule selected.
	/// </summary>
	[DisplayName("生产原料检验单号生成规则")]
	[Description("生产原料检验单号生成规则")]
	public class MaterialInspBillNoConfig : ModuleConfig<MaterialInspBillNoConfigValue>
	{
		/// <summary>
		/// Created once per config object; every DefaultValue read returns this same instance.
		/// </summary>
		readonly MaterialInspBillNoConfigValue defaultValue = new MaterialInspBillNoConfigValue();

		public override MaterialInspBillNoConfigValue DefaultValue { get { return defaultValue; } }
	}

    /// <summary>
    /// 生产原料检验单号生成规则
    /// </summary>
    [Serializable]
    [RootEntity]
    public class MaterialInspBillNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 编码规则ID
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<MaterialInspBillNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);

        /// <summary>
        /// 编码规则ID
        /// </summary>
        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// Paired with NumberRuleIdProperty, so the rule entity is resolved from that nullable id.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<MaterialInspBillNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        /// <summary>
        /// 编码规则
        /// </summary>
        public CYVIVO.Common.NumberRules.NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        public override string Display()
        {
            var str = "NIL";
            // With no rule set this gives "编码规则:NIL"; otherwise it shows the rule name, so a rule
            // named R1 displays as "编码规则:R1".
            if (NumberRule != null)
                str = NumberRule.Name;
            return "编码规则:{0}".FormatArgs(str);
        }
    }
}
