/*
 * Configures the password config value's view so that its default password field appears only in
 * detail forms, labeled as the password.
 */
using CYVIVO;

namespace CYVIVO.Rbac.Users.Configs
{
    class PasswordConfigValueViewConfig : WPFViewConfig<PasswordConfigValue>
    {
        protected override void ConfigView() 
        {
            using (View.OrderProperties(1))
            {
                View.Property(p => p.DefaultPassword).HasLabel("密码").ShowInDetail();
            }
        }
    }
}
