/*
 * Holds the settings value for printing standard documents, as a weak reference to a print
 * template and a weak reference to a number rule, each exposed both as a double id and as an
 * entity. Changing the number rule id clears the chosen template. A companion entity config makes
 * both references required, so a value whose rule has changed fails validation until a template is
 * chosen again.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System.ComponentModel.DataAnnotations;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Common.NumberRules;


namespace CYVIVO.QMS.Configs
{
    [Label("标准文档编号模板设置")]
    [RootEntity]
    [Serializable]
    public class DocTemplateConfigValue : ConfigValue
    {
        /// <summary>
        /// 表格模板Id
        /// </summary>
        [Label("打印模板")]
        public static readonly IRefIdProperty TemplateIdProperty = P<DocTemplateConfigValue>.RegisterRefId(e => e.TemplateId, ReferenceType.Weak);

        /// <summary>
        /// 表格模板
        /// </summary>
        public static readonly RefEntityProperty<PrintTemplate> TemplateProperty = P<DocTemplateConfigValue>.RegisterRef(e => e.Template, TemplateIdProperty);

        /// <summary>
        /// 表格模板Id
        /// </summary>
        [Label("打印模板")]
        public double TemplateId
        {
            // The id and the Template entity share TemplateIdProperty as one reference slot, and
            // the getter casts the stored id to a non-nullable double.
            get { return (double)GetRefId(TemplateIdProperty); }
            set { SetRefId(TemplateIdProperty, value); }
        }

        /// <summary>
        /// 表格模板
        /// </summary>
        [Label("打印模板")]
        public PrintTemplate Template
        {
            get { return GetRefEntity(TemplateProperty); }
            set { SetRefEntity(TemplateProperty, value); }
        }

        /// <summary>
        /// 条码规则
        /// </summary>
        [Label("条码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<DocTemplateConfigValue>.RegisterRefId(e => e.NumberRuleId, ReferenceType.Weak);

        /// <summary>
        /// 条码规则
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> NumberRuleProperty = P<DocTemplateConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);

        /// <summary>
        /// 条码规则
        /// </summary>
        [Label("条码规则")]
        public double NumberRuleId
        {
            get { return (double)GetRefId(NumberRuleIdProperty); }
            set { SetRefId(NumberRuleIdProperty, value); }
        }

        /// <summary>
        /// 条码规则
        /// </summary>
        [Label("条码规则")]
        public NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            // The template is reset only for a change to the rule id whose new and old values
            // compare unequal, so a template picked under the previous rule is not kept.
            if (e.Property == NumberRuleIdProperty && e.NewValue != e.OldValue)
                Template = null;
            // Base handling runs after the reset, so the usual change notification for the rule id
            // still goes out.
            base.OnPropertyChanged(e);
        }
    }

    internal class DocTemplateConfigValueConfig : EntityConfig<DocTemplateConfigValue>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // The rules sit on the entity properties, not the id properties, so after a rule
            // change clears Template, the TemplateProperty rule reports the missing template.
            rules.Add(DocTemplateConfigValue.NumberRuleProperty, new RequiredRule());
            rules.Add(DocTemplateConfigValue.TemplateProperty, new RequiredRule());

            base.AddValidations(rules);
        }
    }
}
