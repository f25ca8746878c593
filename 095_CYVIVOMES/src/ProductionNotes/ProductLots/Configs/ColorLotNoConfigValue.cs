/*
 * Value stored by ColorLotNoConfig: a reference to a NumberRule, kept as a nullable id plus a
 * reference property bound to that id, and a Display text that names the chosen rule.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;

using CYVIVO.Core;
using CYVIVO.Common;

namespace CYVIVO.MES.ProductionNotes.ProductLots.Configs
{
    /// <summary>
    /// 颜色批次流水规则配置值
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("颜色批次流水规则配置值")]
    public class ColorLotNoConfigValue : ConfigValue
    {
		
        
        /// <summary>
        /// 颜色批次流水规则Id
        /// </summary>
        [Label("颜色批次流水规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<ColorLotNoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId);

        /// <summary>
        /// 颜色批次流水规则
        /// </summary>
        public double? NumberRuleId
        {
            // Null means no rule is chosen; BacodeRule and Display both read this same id.
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
      
        /// <summary>
        /// The reference property is registered against NumberRuleIdProperty, so setting BacodeRule
        /// or NumberRuleId changes the same stored id.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> BacodeRuleProperty = P<ColorLotNoConfigValue>.RegisterRef<NumberRule>(e => e.BacodeRule, NumberRuleIdProperty);

        public NumberRule BacodeRule
        {
            get { return GetRefEntity(BacodeRuleProperty); }
            set { SetRefEntity(BacodeRuleProperty, value); }
        }
        /// <summary>
        /// 显示信息
        /// </summary>
        public override string Display()
        {
           // "NIL" is what Display shows when no rule is set, which is the case for the config's
           // default value.
           string info = "NIL";
            if (this.BacodeRule!=null)
            {
                info = this.BacodeRule.Name;
            }
            // The text goes through L10nFormat, with the rule name or "NIL" as its one argument.
            return "颜色批次流水规则:{0}".L10nFormat(info);
        }
    }
}
