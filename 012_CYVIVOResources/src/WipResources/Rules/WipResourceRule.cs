/*
 * Validates a WipResource on add and on update, and rejects a preload-enabled resource that has no
 * linked preload line.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.Resources.WipResources.Rules
{
    [DisplayName("生产资源保存验证规则")]
    [Description("生产资源保存验证规则")]
    public class WipResourceRule : EntityRule<WipResource>
    {
        public WipResourceRule()
        {
            // Limits the rule to new and changed entities, so entities in other statuses are not
            // checked.
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        protected override void Validate(Domain.IEntity entity, RuleArgs e)
        {
            WipResource item = entity as WipResource;
            // For example, IsPreload true with RecheckEnterpriseId null or 0 fails with the
            // localized message, while IsPreload false passes whatever the id holds.
            if (item.IsPreload && (item.RecheckEnterpriseId is null || item.RecheckEnterpriseId == 0))
            {
                e.BrokenDescription = "启用预装线时，关联预装线不能为空".L10N();
            }
        }
    }
}
