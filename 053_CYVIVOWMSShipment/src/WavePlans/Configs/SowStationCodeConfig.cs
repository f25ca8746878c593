/*
 * Sets up the module configuration for sow station codes: a config class whose default value holds
 * neither a number rule nor a print template, and a serializable value entity that references one
 * of each. Each reference is registered twice, first as a nullable id property and then as an
 * entity property bound to that id, so it can be read or set by id or by object. Display turns the
 * value into a one-line summary and shows NIL for any reference that is not set.
 */
using System;
using System.ComponentModel;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Common.NumberRules;


namespace CYVIVO.WMS.Shipment.WavePlans.Configs
{
    /// <summary>
    /// 播种工位编码生成规则配置
    /// </summary>
    [DisplayName("播种工位编码生成规则")]
    [Description("播种工位编码生成规则配置")]
    public class SowStationCodeConfig : ModuleConfig<SowStationCodeConfigValue>
    {
        /// <summary>
        /// A single shared instance that DefaultValue returns on every read; both references are
        /// null, so calling Display on it gives NIL for both parts.
        /// </summary>
        private readonly SowStationCodeConfigValue defaultValue = new SowStationCodeConfigValue
        {
            SowStationCodeRule = null,
            PrintTemplate = null
        };
        /// <summary>
        /// 获取默认值
        /// </summary>
        public override SowStationCodeConfigValue DefaultValue => defaultValue;
    }

    /// <summary>
    /// 播种工位编码生成规则配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("SowStationCodeRule")]
    [Label("播种工位编码生成规则")]
    public class SowStationCodeConfigValue : ConfigValue
    {
        #region 属性
        #region 編碼

        /// <summary>
        /// 生成规则
        /// </summary>
        [Label("生成规则")]
        public static readonly IRefIdProperty SowStationCodeRuleIdProperty =
            P<SowStationCodeConfigValue>.RegisterRefId<double>(e => e.SowStationCodeRuleId, ReferenceType.Normal);

        /// <summary>
        /// 生成规则
        /// </summary>
        public double? SowStationCodeRuleId
        {
            // Null means no number rule is chosen; the value type is double, the same as the other
            // reference ids in this module.
            get { return this.GetRefNullableId(SowStationCodeRuleIdProperty); }
            set { this.SetRefNullableId(SowStationCodeRuleIdProperty, value); }
        }

        /// <summary>
        /// Registered against SowStationCodeRuleIdProperty, so the rule entity and its id describe
        /// one link, not two independent values.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> SowStationCodeRuleProperty =
            P<SowStationCodeConfigValue>.RegisterRef(e => e.SowStationCodeRule, SowStationCodeRuleIdProperty);

        public NumberRule SowStationCodeRule
        {
            get { return this.GetRefEntity(SowStationCodeRuleProperty); }
            set { this.SetRefEntity(SowStationCodeRuleProperty, value); }
        }

        #endregion

        #region 打印模板

        /// <summary>
        /// 打印模板
        /// </summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty =
            P<SowStationCodeConfigValue>.RegisterRefId<double>(e => e.PrintTemplateId, ReferenceType.Normal);

        /// <summary>
        /// 打印模板
        /// </summary>
        public double? PrintTemplateId
        {
            get { return this.GetRefNullableId(PrintTemplateIdProperty); }
            set { this.SetRefNullableId(PrintTemplateIdProperty, value); }
        }

        /// <summary>
        /// Bound to PrintTemplateIdProperty in the same way that the rule entity is bound to its
        /// id.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> PrintTemplateProperty =
            P<SowStationCodeConfigValue>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);

        public PrintTemplate PrintTemplate
        {
            get { return this.GetRefEntity(PrintTemplateProperty); }
            set { this.SetRefEntity(PrintTemplateProperty, value); }
        }
        #endregion
        #endregion

        public override string Display()
        {
            // Falls back to NIL when no rule is set; otherwise the rule's Name is shown.
            string numberRuleDisplay = "NIL";
            if (null != this.SowStationCodeRule)
            {
                numberRuleDisplay = this.SowStationCodeRule.Name;
            }
            // For the template, FileName is shown rather than a name, and NIL again covers an
            // unset reference.
            string printTemplateDisplay = "NIL";
            if (null != this.PrintTemplate)
            {
                printTemplateDisplay = this.PrintTemplate.FileName;
            }
            // Example: a rule named A with no template gives 编码规则：A,单据模板：NIL.
            return $"编码规则：{numberRuleDisplay},单据模板：{printTemplateDisplay}";
        }
    }
}
