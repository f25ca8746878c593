/*
 * A NoReferencedRule for InvOrg that registers UserInInvOrg.InvOrgId as the referencing property
 * and supplies the organization's Name as its title value.
 */
using System.Linq.Expressions;

using CYVIVO.Security;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using System.ComponentModel;
using CYVIVO.Rbac.Users;

namespace CYVIVO.Rbac.InvOrgs
{
    /// <summary>
    /// 库存组织被引用不能删除
    /// </summary>
    [DisplayName("库存组织被引用不能删除")]
    internal class InvOrgNoReferenceRule : NoReferencedRule<InvOrg>
    {
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public InvOrgNoReferenceRule()
        {
            Properties.Add(UserInInvOrg.InvOrgIdProperty);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        protected override string GetTitleValue(IEntity entity)
        {
            // Any entity that isn't an InvOrg falls back to the base title.
            if (entity is InvOrg item)
                return item.Name;
            return base.GetTitleValue(entity);
        }
    }
}
