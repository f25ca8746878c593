/*
 * Chooses the NumberRule used to number material stock plans. MaterialStockPlanNoConfig binds
 * MaterialStockPlanNoConfigValue to ModuleConfig and supplies a default that has no rule selected.
 * The value entity keeps the choice as a nullable reference id plus a NumberRule reference
 * registered against that id, so setting either one changes the same link. Display summarises the
 * selection for a list or grid. The DisplayName, Description and Label text match those of
 * PlanNoConfig in the same namespace.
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
    public class MaterialStockPlanNoConfig : ModuleConfig<MaterialStockPlanNoConfigValue>
    {
        /// <summary>
        /// 获取默认值。
        /// </summary>
        public override MaterialStockPlanNoConfigValue DefaultValue
        {
            get { return defaultValue; }
        }

        /// <summary>
        /// One default object per config instance; with MaterialStockPlanNoRule null, nothing is
        /// numbered by a rule until one is chosen, and Display shows "NIL".
        /// </summary>
        private readonly MaterialStockPlanNoConfigValue defaultValue = new MaterialStockPlanNoConfigValue
        {
            MaterialStockPlanNoRule = null
        };
    }

    /// <summary>
    /// 备料单单号编码规则。
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(MaterialStockPlanNoRule))]
    [Label("备料计划(MES)单号生成规则")]
    public class MaterialStockPlanNoConfigValue : ConfigValue
    {
        #region PreDefined

        #region MaterialStockPlanNoRuleId

        //备料计划(MES)单号编码规则ID
        /// <summary>
        /// MaterialStockPlanNoRuleIdProperty
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty MaterialStockPlanNoRuleIdProperty = P<MaterialStockPlanNoConfigValue>.RegisterRefId(e => e.MaterialStockPlanNoRuleId);

        /// <summary>
        /// 备料计划(MES)单号编码规则ID
        /// </summary>
        public double? MaterialStockPlanNoRuleId
        {
            // GetRefNullableId is cast to double?, so an unset reference reads as null instead of
            // a number.
            get { return (double?)this.GetRefNullableId(MaterialStockPlanNoRuleIdProperty); }
            set { this.SetRefNullableId(MaterialStockPlanNoRuleIdProperty, value); }
        }

        /// <summary>
        /// NumberRule
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> MaterialStockPlanNoRuleProperty = P<MaterialStockPlanNoConfigValue>.RegisterRef(e => e.MaterialStockPlanNoRule, MaterialStockPlanNoRuleIdProperty);
        /// <summary>
        /// 编码规则
        /// </summary>
        public NumberRule MaterialStockPlanNoRule
        {
            // Resolves the NumberRule entity through the id registered above; assigning null here
            // clears the id as well, because both share one reference.
            get { return this.GetRefEntity(MaterialStockPlanNoRuleProperty); }
            set { this.SetRefEntity(MaterialStockPlanNoRuleProperty, value); }
        }

        #endregion MaterialStockPlanNoRuleId

        #endregion PreDefined

        /// <summary>
        /// 接口Display
        /// </summary>
        /// <returns></returns>
        public override string Display()
        {
            var list = new List<string>();
            // An entry is added only for a chosen rule, with its Name formatted into the localized
            // caption.
            if (MaterialStockPlanNoRule != null)
                list.Add(string.Format("编码规则：{0}".L10nFormat(MaterialStockPlanNoRule.Name)));

            // Zero entries means no rule, shown as the literal "NIL".
            if (list.Count == 0)
            {
                return "NIL";
            }
            else
            {
                // At most one entry exists, so the joined text is that entry alone.
                return string.Join(",", list);
            }
        }
    }
}
