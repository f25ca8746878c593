/*
 * Configures only the query view group of the user search criteria, exposing code, employee, state
 * and card number in the query, list and detail views.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;

namespace CYVIVO.Web.Rbac.Users
{
    class UserCriteriaViewConfig : WPFViewConfig<UserCriteria>
    {
        protected override void ConfigQueryView()
        {
            // All four criteria use the same combination of three view flags.
            View.Property(v => v.Code).Show(ShowInWhere.QueryView | ShowInWhere.ListView | ShowInWhere.DetailsView);
            View.Property(v => v.Employee).Show(ShowInWhere.QueryView | ShowInWhere.ListView | ShowInWhere.DetailsView);
            View.Property(v => v.State).Show(ShowInWhere.QueryView | ShowInWhere.ListView | ShowInWhere.DetailsView);
            View.Property(v => v.CardNumber).Show(ShowInWhere.QueryView | ShowInWhere.ListView | ShowInWhere.DetailsView);
        }
    }
}
