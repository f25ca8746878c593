/*
 * Configuration value that records which number rule generates transaction reason codes. The rule
 * is kept as a nullable id plus an entity property bound to that id. DisplayMember names
 * ReasonNoRule as the member shown for this value.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.WMS.Common.Configs
{
    #region 事务原因编码配置值

    /// <summary>
    /// 事务原因编码生成规则配置值
    /// </summary>
    [Serializable, RootEntity]
    [DisplayMember("ReasonNoRule"), Label("事务原因编码生成规则配置")]
    public class ReasonNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 事务原因编码生成规则
        /// </summary>
        [Label("事务原因编码规则")]
        public static readonly IRefIdProperty ReasonNoRuleIdProperty = P<ReasonNoConfigValue>.RegisterRefId<double>(e => e.ReasonNoRuleId, ReferenceType.Normal);

        public double? ReasonNoRuleId
        {
            // Reads through the nullable accessor, so a rule that was never chosen gives null
            // rather than an id.
            get { return GetRefNullableId(ReasonNoRuleIdProperty); }
            set { SetRefNullableId(ReasonNoRuleIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the rule reference, resolved through ReasonNoRuleIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> ReasonNoRuleProperty = P<ReasonNoConfigValue>.RegisterRef(e => e.ReasonNoRule, ReasonNoRuleIdProperty);

        public NumberRule ReasonNoRule
        {
            get { return GetRefEntity(ReasonNoRuleProperty); }
            set { SetRefEntity(ReasonNoRuleProperty, value); }
        }
    }
    #endregion
}
