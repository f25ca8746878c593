/*
 * Configures the disable-user view: it sets the display name and shows time format and validity in
 * the query, list and detail views, with validity edited in a spin editor whose minimum is 1.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Rbac.Users
{
    class DisableUserViewModelViewModel : WPFViewConfig<DisableUserViewModel>
    {
        protected override void ConfigView()
        {
            View.DomainName("禁用用户");
            using (View.OrderProperties(1))
            {
                View.Property(p => p.TimeFormat).HasLabel("时间格式").Show(ShowInWhere.QueryView | ShowInWhere.ListView | ShowInWhere.DetailsView);
                View.Property(p => p.Validity).UseSpinEditor(w =>
                {
                    var MinValue = 1;
                    w.MinValue = MinValue;
                }).Show(ShowInWhere.QueryView | ShowInWhere.ListView | ShowInWhere.DetailsView);
            }
        }
    }
}
