/*
 * Sets up the WPF view of the CAS RESTful service configuration value. It names the domain and
 * then shows five labelled properties: the enable flag, the TGT request URL, the service-ticket
 * validation URL, the single sign-on URL and the Mes service URL.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Security.Authenticates.Configs;
using CYVIVO.Resources;
using CYVIVO.Rbac;

namespace CYVIVO.Wpf.Rbac.Security
{
    [CompiledPropertyDeclarer]
    class CasRestfulConfigValueViewConfig : WPFViewConfig<CasRestfulConfigValue>
    {
        protected override void ConfigView()
        {
            View.DomainName("CAS RESTFUL 服务配置值");
            // All five properties are declared inside the block opened by OrderProperties(1), so
            // they share its ordering, in the order written here.
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.IsEnable).HasLabel("是否启用").Show();
                this.View.Property(p => p.TGTticketUrl).HasLabel("登录票据（TGT）请求 URL").Show();
                this.View.Property(p => p.ServiceValidateUrl).HasLabel("服务票据验证URL").Show();
                this.View.Property(p => p.CasAuthencateUrl).HasLabel("单点登录认证URL").Show();
                this.View.Property(p => p.MesRegisterServiceUrl).HasLabel("Mes服务URL").Show();
            }

        }

    }
}
