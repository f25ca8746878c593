/*
 * Attaches a UserSecurity value to User as an extension property, with GetUserSecurity and
 * SetUserSecurity as extension-method accessors over it; UserExtPropertyConfig marks it
 * DontMapColumn so it gets no column in the user table.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Rbac.Users
{
    [CompiledPropertyDeclarer]
    public static class UserExtProperty
    {
        public static readonly Property<UserSecurity> UserSecurityProperty = P<User>.RegisterExtension<UserSecurity>("UserSecurity", typeof(UserExtProperty));

        public static UserSecurity GetUserSecurity(this User me)
        {
            return me.GetProperty(UserSecurityProperty);
        }
        public static void SetUserSecurity(this User me, UserSecurity value)
        {
            me.SetProperty(UserSecurityProperty, value);
        }

        internal class UserExtPropertyConfig : EntityConfig<User>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(UserSecurityProperty).DontMapColumn();
            }
        }
    }
}
