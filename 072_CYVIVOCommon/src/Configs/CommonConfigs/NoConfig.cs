/*
 * Module setting that picks which NumberRule generates document numbers; the value links the rule
 * through NumberRuleId as a normal reference, and the default has no rule.
 */
using System;
using System.ComponentModel;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Configs.CommonConfigs
{
    /// <summary>
    /// 单号生成规则。
    /// </summary>
    [DisplayName("单号生成规则")]
    [Description("用于选择单号生成的具体规则,具体规则详细请在条码规则进行配置")]
    public class NoConfig : ModuleConfig<NoConfigValue>
    {
        public override NoConfigValue DefaultValue
        {
            get
            {
                // A new value object is built on every read, so callers never share one default
                // instance or change it for others.
                return new NoConfigValue()
                {
                    BacodeRule = null
                };
            }
        }


    }

    [Serializable]
    [RootEntity]
    [Label("单号生成规则配置值")]
    [DisplayMember("BacodeRule")]
    public class NoConfigValue : ConfigValue
    {
        #region BacodeRule

        [Label("生成规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<NoConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        public double? NumberRuleId
        {
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// BacodeRule is the entity side of NumberRuleId; its reads and writes go through
        /// NumberRuleIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> BacodeRuleProperty = P<NoConfigValue>.RegisterRef<NumberRule>(e => e.BacodeRule, NumberRuleIdProperty);
        public NumberRule BacodeRule
        {
            get { return GetRefEntity(BacodeRuleProperty); }
            set { SetRefEntity(BacodeRuleProperty, value); }
        }

        #endregion

        /// <summary>
        /// Display text is "NIL" when no rule is linked, otherwise the rule's Name.
        /// </summary>
        public override string Display()
        {
            if (this.BacodeRule == null)
            {
                return "NIL";
            }
            else
            {
                return this.BacodeRule.Name;
            }
        }

    }
}
