/*
 * Sets up the WPF view of the LDAP service configuration value. It gives the view its domain name
 * and shows one labelled property, the enable flag, inside an ordered property block.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Security.Authenticates.Configs;

namespace CYVIVO.Wpf.Rbac.Security{
    class ActiveDirectoryServiceConfigValueViewConfig : WPFViewConfig<ActiveDirectoryServiceConfigValue>
    {
        protected override void ConfigView()
        {
            View.DomainName("LDAP服务配置值");
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.IsEnable).HasLabel("是否启用LDAP验证").Show();
            }
            
        }
    }
}
