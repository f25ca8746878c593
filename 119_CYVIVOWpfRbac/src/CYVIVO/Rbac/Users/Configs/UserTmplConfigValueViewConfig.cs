/*
 * Names the user-info print template config for display and shows its template field, labeled, in
 * the detail, query and list views.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO;

namespace CYVIVO.Rbac.Users.Configs
{
    class UserTmplConfigValueViewConfig : WPFViewConfig<UserTmplConfigValue>
    {
        protected override void ConfigView()
        {
            View.DomainName("用户信息打印模板");
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Template).HasLabel("模板").Show(ShowInWhere.DetailsView | ShowInWhere.QueryView | ShowInWhere.ListView);
            }
        }
    }
}
