/*
 * Configures persistence and validation for UserInInvOrg. It maps the entity to table
 * SYS_USER_IN_INV_ORG with a combined index on user and organization, rejects a second link for
 * the same user and organization pair, and stops a user from deleting their own link.
 */
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Rbac;
using CYVIVO.Rbac.InvOrgs;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Rbac.Users;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Rbac.InvOrgs
{
    internal class InvOrgUserConfig : EntityConfig<UserInInvOrg>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.AddRule(new NotDuplicateRule
            {
                Properties = { UserInInvOrg.UserIdProperty, UserInInvOrg.InvOrgIdProperty },
                MessageBuilder = p =>
                {
                    UserInInvOrg p1 = p as UserInInvOrg;
                    // The message reads both navigation properties, so the entity's InvOrg and
                    // User must be loadable when the rule fires.
                    return "组织[{0}]，已经存在用户[{1}]".L10nFormat(p1.InvOrg.Name, p1.User.Code);
                }
            });
            rules.Add((o, e) =>
            {
                // This check runs only on Destroy, per the RuleMeta scope; setting
                // BrokenDescription is what makes the rule fail.
                if ((o as UserInInvOrg).UserId == AppRuntime.IdentityId)
                {
                    e.BrokenDescription = "不允许对自己操作".L10N();
                }
            }, new RuleMeta { Scope = EntityStatusScopes.Destroy });
        }

        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SYS_USER_IN_INV_ORG").MapAllProperties();
            this.Meta.IndexGroupOnProperties(UserInInvOrg.UserIdProperty, UserInInvOrg.InvOrgIdProperty);

            this.Meta.DisablePhantoms();
            this.Meta.DisableInvOrg();
        }
    }
}
