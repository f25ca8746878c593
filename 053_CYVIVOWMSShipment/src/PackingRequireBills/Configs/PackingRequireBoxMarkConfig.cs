/*
 * Stores two nullable references for box marks, a NumberRule for box codes and a PrintTemplate for
 * printing. Each reference is kept as an id property with an entity property registered over it.
 * The module config's default leaves both references null. The display text is based only on the
 * number rule.
 */
using System;
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.Configs
{
    #region ValueClass  
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(PackingNoRule))]
    [Label("箱码明细规则配置")]
    public class PackingRequireBoxMarkConfigValue : ConfigValue
    {
        [Label("箱码编码规则")]
        public static readonly IRefIdProperty PackingNoRuleIdProperty = P<PackingRequireBoxMarkConfigValue>.RegisterRefId(e => e.PackingNoRuleId);

        public double? PackingNoRuleId
        {
            get { return GetRefNullableId(PackingNoRuleIdProperty); }
            set { SetRefNullableId(PackingNoRuleIdProperty, value); }
        }
        /// <summary>
        /// The box code rule is kept as the nullable id above and loaded as a NumberRule when read.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> PackingNoRuleProperty = P<PackingRequireBoxMarkConfigValue>.RegisterRef(e => e.PackingNoRule, PackingNoRuleIdProperty);

        public NumberRule PackingNoRule
        {
            get { return GetRefEntity(PackingNoRuleProperty); }
            set { SetRefEntity(PackingNoRuleProperty, value); }
        }


        [Label("打印模板")]
        public static readonly IRefIdProperty TemplateIdProperty = P<PackingRequireBoxMarkConfigValue>.RegisterRefId(e => e.TemplateId);

        public double? TemplateId
        {
            get { return GetRefNullableId(TemplateIdProperty); }
            set { SetRefNullableId(TemplateIdProperty, value); }
        }
        /// <summary>
        /// The print template is stored separately through TemplateIdProperty and can be set or
        /// cleared independently of the number rule.
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> TemplateProperty = P<PackingRequireBoxMarkConfigValue>.RegisterRef(e => e.Template, TemplateIdProperty);

        public PrintTemplate Template
        {
            get { return GetRefEntity(TemplateProperty); }
            set { SetRefEntity(TemplateProperty, value); }
        }
        public override string Display()
        {
            // The template plays no part in this text: with no rule the result is "NIL" even when
            // a template is set, and otherwise it is the rule's name.
            if (PackingNoRule == null) return "NIL";
            return PackingNoRule?.Name;
        }
    }
    #endregion

    #region ComponentModelClass
    [DisplayName("箱码明细规则配置")]
    [Description("箱码明细规则配置")]
    public class PackingRequireBoxMarkConfig : ModuleConfig<PackingRequireBoxMarkConfigValue>
    {
        /// <summary>
        /// The default selects neither a rule nor a template, and this single instance is returned
        /// on every DefaultValue read.
        /// </summary>
        private readonly PackingRequireBoxMarkConfigValue defaultValue = new PackingRequireBoxMarkConfigValue
        {
            PackingNoRule = null,
            Template = null,
        };
        public override PackingRequireBoxMarkConfigValue DefaultValue
        {
            get { return defaultValue; }
        }
    }
    #endregion
}
