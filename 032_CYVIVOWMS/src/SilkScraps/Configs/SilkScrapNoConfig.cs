/*
 * Module configuration that chooses which number rule produces silk scrap document numbers.
 * SilkScrapNoConfig supplies a default value that has no rule selected. SilkScrapNoConfigValue
 * stores the chosen rule as a nullable id linked to a NumberRule entity and renders that rule
 * through Display.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Common.NumberRules;
using System.Linq.Expressions;

namespace CYVIVO.WMS.SilkScraps.Configs
{
    /// <summary>
    /// 草丝报废生成规则配置
    /// </summary>
    [DisplayName("草丝报废生成规则配置")]
    [Description("用于选择草丝报废单生成的具体规则,具体规则详细请在编码规则进行配置")]
    public class SilkScrapNoConfig : ModuleConfig<SilkScrapNoConfigValue>
    {
        /// <summary>
        /// One default instance is built per config object, and DefaultValue returns that same
        /// instance on every call. Its rule is null, so Display on it returns "NIL".
        /// </summary>
        readonly SilkScrapNoConfigValue defaultValue = new SilkScrapNoConfigValue()
        {
            SilkScrapNoRule = null
        };
        public override SilkScrapNoConfigValue DefaultValue { get { return defaultValue; } }
    }

    /// <summary>
    /// 草丝报废单号规则配置
    /// </summary>
    [RootEntity, Serializable, DisplayMember("SilkScrapNoRule"), Label("草丝报废单号规则配置")]
    public class SilkScrapNoConfigValue : ConfigValue
    {
        /// <summary>
        /// 规则外键
        /// </summary>
        [Label("草丝报废单号规则")]
        public static readonly IRefIdProperty SilkScrapNoRuleIdProperty = P<SilkScrapNoConfigValue>.RegisterRefId(e => e.SilkScrapNoRuleId, ReferenceType.Normal);
        /// <summary>
        /// A null id means no rule has been chosen.
        /// </summary>
        public double? SilkScrapNoRuleId
        {
            get { return (double?)GetRefNullableId(SilkScrapNoRuleIdProperty); }
            set { SetRefNullableId(SilkScrapNoRuleIdProperty, value); }
        }

        /// <summary>
        /// 规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> SilkScrapNoRuleProperty = P<SilkScrapNoConfigValue>.RegisterRef(e => e.SilkScrapNoRule, SilkScrapNoRuleIdProperty);
        public NumberRule SilkScrapNoRule
        {
            get { return GetRefEntity(SilkScrapNoRuleProperty); }
            set { SetRefEntity(SilkScrapNoRuleProperty, value); }
        }

        /// <summary>
        /// Display returns "NIL" when no rule is set and the rule's Name otherwise. A rule whose
        /// Name is null yields null, not "NIL".
        /// </summary>
        public override string Display()
        {
            if (SilkScrapNoRule == null) return "NIL";
            return SilkScrapNoRule?.Name;
        }
    }
}
