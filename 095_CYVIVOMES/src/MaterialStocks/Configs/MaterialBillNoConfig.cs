/*
 * Selects which NumberRule generates material bill numbers for this module. MaterialBillNoConfig
 * plugs MaterialBillNoConfigValue into ModuleConfig and offers a default that has no rule. The
 * value entity stores the choice as a nullable reference id. A reference-entity property
 * registered over that same id means the id and the NumberRule object are two views of one link.
 * Display turns the current choice into a one-line summary.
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
    /// 备料单单号号生成规则配置。
    /// </summary>
    [DisplayName("备料单(MES)单号号生成规则")]
    [Description("用于选择备料单(MES)单号生成的具体规则,具体规则详细请在备料单(MES)进行配置")]
    public class MaterialBillNoConfig : ModuleConfig<MaterialBillNoConfigValue>
    {
        /// <summary>
        /// 获取默认值。
        /// </summary>
        public override MaterialBillNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// Created once per config instance and handed out by DefaultValue; because
        /// MaterialBillNoRule is null, the default's Display yields "NIL".
        /// </summary>
        private readonly MaterialBillNoConfigValue defaultValue = new MaterialBillNoConfigValue
        {
            MaterialBillNoRule = null
        };
    }

    /// <summary>
    /// 备料单单号编码规则。
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(MaterialBillNoRule))]
    [Label("备料单(MES)单号生成规则")]
    public class MaterialBillNoConfigValue : ConfigValue
    {
        #region PreDefined

        #region MaterialBillNoRuleId

        //备料单(MES)单号编码规则ID
        /// <summary>
        /// MaterialBillNoRuleIdProperty
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty MaterialBillNoRuleIdProperty = P<MaterialBillNoConfigValue>.RegisterRefId(e => e.MaterialBillNoRuleId);

        /// <summary>
        /// 备料单(MES)单号编码规则ID
        /// </summary>
        public double? MaterialBillNoRuleId
        {
            // A null id means no rule is selected, and reading it as double? lets that case come
            // through the cast.
            get { return (double?)this.GetRefNullableId(MaterialBillNoRuleIdProperty); }
            set { this.SetRefNullableId(MaterialBillNoRuleIdProperty, value); }
        }

        /// <summary>
        /// NumberRule
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> MaterialBillNoRuleProperty = P<MaterialBillNoConfigValue>.RegisterRef(e => e.MaterialBillNoRule, MaterialBillNoRuleIdProperty);
        /// <summary>
        /// 编码规则
        /// </summary>
        public NumberRule MaterialBillNoRule
        {
            get { return this.GetRefEntity(MaterialBillNoRuleProperty); }
            set { this.SetRefEntity(MaterialBillNoRuleProperty, value); }
        }

        #endregion MaterialBillNoRuleId

        #endregion PreDefined

        /// <summary>
        /// 接口Display
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            var list = new List<string>();
            // Only a selected rule adds an entry, with its Name inserted into the localized
            // caption by L10nFormat.
            if (MaterialBillNoRule != null)
                list.Add(string.Format("编码规则：{0}".L10nFormat(MaterialBillNoRule.Name)));

            // The list holds at most one entry, so an empty list is exactly the no-rule case.
            if (list.Count == 0)
            {
                return "NIL";
            }
            else
            {
                // With a single entry, Join adds no separator and returns that entry unchanged.
                return string.Join(",", list);
            }
        }
    }
}
