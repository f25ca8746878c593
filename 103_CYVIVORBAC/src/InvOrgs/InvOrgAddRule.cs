/*
 * Rejects an inventory organization whose Code is 0, checked only while the entity is being added;
 * an update can't reach 0 either, since the update rule in InvOrgConfig keeps Code from changing.
 */
using System.Linq.Expressions;

using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using System.ComponentModel;


namespace CYVIVO.Rbac.InvOrgs
{
    [DisplayName("系统内置管理员与组织关系不能删除")]
    internal class InvOrgAddRule : EntityRule<InvOrg>
    {
        public InvOrgAddRule()
        {
            this.Scope = EntityStatusScopes.Add;

        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if ((entity as InvOrg).Code == 0)
            {
                e.BrokenDescription = "库存组织编码不能等于0".L10N();
            }
        }
    }
}
