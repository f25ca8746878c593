using System.Linq;
using DevExpress.Xpf.Grid;
using CYVIVO.Specifications;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.Entity;
using CYVIVO.Rbac.Roles;
using CYVIVO.Wpf.Metadata;

namespace CYVIVO.Wpf.Rbac.Roles
{
    /// <summary>
    /// Query view for roles, filtering by code and name.
    /// </summary>
    internal class RoleCriteriaViewConfig : WPFViewConfig<RoleCriteria>
    {
        protected override void ConfigQueryView()
        {

            this.View.Property(v => v.Code).Show(ShowInWhere.All);
            this.View.Property(v => v.Name).Show(ShowInWhere.All);
        }
    }
}
