/*
 * Refuses to delete a user-organization link marked internal, such as the one created for an
 * organization's admin when the organization is inserted.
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
    /// <summary>
    /// 无法删除内置管理员和库存组织的关系
    /// </summary>
    [DisplayName("系统内置管理员与组织关系不能删除")]
    internal class UserInInvOrgDeleteRule : EntityRule<UserInInvOrg>
    {
        public UserInInvOrgDeleteRule()
        {
            // The scope limits this check to deletes, so creating or editing an internal link is
            // unaffected.
            this.Scope = EntityStatusScopes.Delete;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if ((entity as UserInInvOrg).IsInternal)
            {
                e.BrokenDescription = "系统内置管理员与组织关系不能删除".L10N();
            }
        }
    }
}
