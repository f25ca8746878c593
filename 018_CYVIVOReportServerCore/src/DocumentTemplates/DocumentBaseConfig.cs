/*
 * Configures DocumentTemplate entities. It maps the template description column with a length of
 * 2000. On update, it rejects a document marked as a template that has no template name, then adds
 * the inherited validations.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ReportServerCore.Documents;


namespace CYVIVO.ReportServerCore.DocumentTemplates
{
    internal class DocumentBaseConfig : EntityConfig<DocumentTemplate>
    {
        protected override void ConfigMeta()
        {
            Meta.Property(DocumentBase.TemplateDescProperty).MapColumn().HasLength(2000);
        }
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // 当前实体/IsTemplate是否模板 为真的情况下/TemplateName模板名称 这个值不能为空
            rules.Add((o, e) =>
            {
                var entity = o as DocumentTemplate;
                if (entity.IsTemplate && entity.TemplateName.IsNullOrWhiteSpace())
                {
                    e.BrokenDescription = "模板名称不可以为空!".L10N();
                    return;
                }
            },new RuleMeta
            {
                Scope = EntityStatusScopes.Update
            });

            // The base rules are added after the template-name rule, so both sets apply to
            // DocumentTemplate.
            base.AddValidations(rules);
        }
    }
}
