/*
 * Sets the role query form to filter by Code and Name, each shown in every place that
 * ShowInWhere.All covers.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using System.Linq;
using DevExpress.Xpf.Grid;
using CYVIVO.MetaModel;
using CYVIVO.Rbac.Roles;

namespace CYVIVO.Wpf.Rbac.Roles
{
    internal class RoleCriteriaViewConfig : WPFViewConfig<RoleCriteria>
    {
        protected override void ConfigQueryView()
        {

            this.View.Property(v => v.Code).Show(ShowInWhere.All);
            this.View.Property(v => v.Name).Show(ShowInWhere.All);
        }
    }
}
