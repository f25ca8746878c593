/*
 * Breaks validation when an inventory organization's non-blank external ID is already held by
 * another organization; a null or whitespace external ID is not checked.
 */
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Security;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using System.ComponentModel;
using CYVIVO.Resources;

namespace CYVIVO.Rbac.InvOrgs
{
    [DisplayName("外部ID不能重复验证规则")]
    internal class ExternalIdNotDuplicate : EntityRule<InvOrg>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var invOrg = entity as InvOrg;
            if (invOrg != null && !invOrg.ExternalId.IsNullOrWhiteSpace())
            {
                var existingId = AppRuntime.Service.Resolve<InvOrgController>().GetInvOrgIdByExternalId(invOrg.ExternalId);
                // GetInvOrgIdByExternalId yields 0 when nothing matches, and a match on the
                // entity's own Id is allowed, so re-saving an unchanged record passes.
                if (existingId > 0 && existingId != invOrg.Id)
                {
                    e.BrokenDescription = "已经存在[外部ID]是{0}的[库存组织]".L10nFormat(invOrg.ExternalId);
                }
            }
        }
    }
}
