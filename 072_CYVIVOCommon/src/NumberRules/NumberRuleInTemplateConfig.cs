/*
 * Maps NumberRuleInTemplate to NUMBER_RULE_IN_TPL and adds a NotDuplicateRule over the RuleId and
 * TemplateId pair. Saving a second record with the same rule and template therefore fails with a
 * fixed message.
 */
using CYVIVO;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.NumberRules
{
    class NumberRuleInTemplateConfig : EntityConfig<NumberRuleInTemplate>
    {

        protected override void AddValidations(IValidationDeclarer rules)
        {
            rules.AddRule(new NotDuplicateRule()
            {
                Properties = { NumberRuleInTemplate.RuleIdProperty, NumberRuleInTemplate.TemplateIdProperty },

                MessageBuilder = p =>
                {
                    return "已存在一条相同的记录，不能重复添加！";
                }
            });
        }

        protected override void ConfigMeta()
        {
            this.Meta.MapTable("NUMBER_RULE_IN_TPL").MapAllProperties();
        }
    }
}
