/*
 * Defines the entity that links a NumberRule to a PrintTemplate through two required reference
 * ids, tight to the rule and weak to the template. The remaining members are read-only view
 * properties registered with RegisterView over a path through Rule or Template. They read values
 * such as the rule's code and the template's file name, path, type and entity name from the
 * referenced entities. NumberRuleInTemplateConfig maps the entity to NUMBER_RULE_IN_TPL and
 * forbids duplicate rule-and-template pairs.
 */
using System;

using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Common.Prints;

namespace CYVIVO.Common.NumberRules
{
    [Serializable]
    [RootEntity]
    [DisplayMember("Rule")]
    [Label("编码规则模板")]
    public class NumberRuleInTemplate : DataEntity
	{
        /// <summary>
        /// The rule id is required, but the property type is a nullable double, so null can be held
        /// on the entity until validation runs.
        /// </summary>
        [Required]
        public static readonly IRefIdProperty RuleIdProperty = P<NumberRuleInTemplate>.RegisterRefId(e => e.RuleId, ReferenceType.Tight);
        public double? RuleId
        {
            get { return this.GetRefNullableId<double>(RuleIdProperty); }
            set { this.SetRefNullableId(RuleIdProperty, value); }
        }

        /// <summary>
        /// Rule is bound to RuleIdProperty, so assigning Rule and assigning RuleId act on the same
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<NumberRule> RuleProperty = P<NumberRuleInTemplate>.RegisterRef(e => e.Rule, NumberRuleInTemplate.RuleIdProperty);
        public NumberRule Rule
        {
            get { return this.GetRefEntity(NumberRuleInTemplate.RuleProperty); }
            set { this.SetRefEntity(NumberRuleInTemplate.RuleProperty, value); }
        }

        [Required]
        public static readonly IRefIdProperty TemplateIdProperty = P<NumberRuleInTemplate>.RegisterRefId(e => e.TemplateId, ReferenceType.Weak);
        public double? TemplateId
        {
            get { return this.GetRefNullableId<double>(TemplateIdProperty); }
            set { this.SetRefNullableId(TemplateIdProperty, value); }
        }

        public static readonly RefEntityProperty<PrintTemplate> TemplateProperty = P<NumberRuleInTemplate>.RegisterRef(e => e.Template, NumberRuleInTemplate.TemplateIdProperty);
        public PrintTemplate Template
        {
            get { return this.GetRefEntity(NumberRuleInTemplate.TemplateProperty); }
            set { this.SetRefEntity(NumberRuleInTemplate.TemplateProperty, value); }
        }

        /// <summary>
        /// This view property's value comes from p.Rule.Code through the reference, so it has only
        /// a getter.
        /// </summary>
        [Label("规则模板编码")]
        public static readonly Property<string> NRTCodeProperty = P<NumberRuleInTemplate>.RegisterView(
            e => e.NRTCode, p => p.Rule.Code);
        public string NRTCode
        {
            get
            {
                return this.GetProperty(NRTCodeProperty);
            }
        }

        [Label("规则模板名称")]
        public static readonly Property<string> NRTNameProperty = P<NumberRuleInTemplate>.RegisterView(
            e => e.NRTName, p => p.Rule.Code);
        public string NRTName
        {
            get
            {
                return this.GetProperty(NRTNameProperty);
            }
        }

        [Label("文件名称")]
        public static readonly Property<string> NRTFileNameProperty = P<NumberRuleInTemplate>.RegisterView(
            e => e.NRTFileName, p => p.Template.FileName);
        public string NRTFileName
        {
            get
            {
                return this.GetProperty(NRTFileNameProperty);
            }
        }

        [Label("模板类型")]
        public static readonly Property<string> NRTTypeProperty = P<NumberRuleInTemplate>.RegisterView(
            e => e.NRTType, p => p.Template.Type);
        public string NRTType
        {
            get
            {
                return this.GetProperty(NRTTypeProperty);
            }
        }

        [Label("文件路径")]
        public static readonly Property<string> NRTFilePathProperty = P<NumberRuleInTemplate>.RegisterView(
            e => e.NRTFilePath, p => p.Template.FilePath);
        public string NRTFilePath
        {
            get
            {
                return this.GetProperty(NRTFilePathProperty);
            }
        }

        [Label("模板实体名称")]
        public static readonly Property<string> NRTEntityNameProperty = P<NumberRuleInTemplate>.RegisterView(
            e => e.NRTEntityName, p => p.Template.EntityName);
        public string NRTEntityName
        {
            get
            {
                return this.GetProperty(NRTEntityNameProperty);
            }
        }
    }
}
