/*
 * Configures only the query view group of the inventory-organization criteria, so that code and
 * name appear in the list, detail and query views.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.InvOrgs;

namespace CYVIVO.Web.Rbac.InvOrgs
{
    class InvOrgCriteriaViewConfig : WPFViewConfig<InvOrgCriteria>
    {
        protected override void ConfigQueryView()
        {
            View.Property(p => p.Code).Show(ShowInWhere.ListView | ShowInWhere.DetailsView | ShowInWhere.QueryView);
            View.Property(p => p.Name).Show(ShowInWhere.ListView | ShowInWhere.DetailsView | ShowInWhere.QueryView);
        }
    }
}
