/*
 * Sets up the criteria view for WOSecurityHandleRuleCriteria so that its Code and Name fields are
 * shown everywhere through ShowInWhere.All.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.Security
{
    public class WOSecurityHandleRuleCriteriaViewConfig : WPFViewConfig<CYVIVO.MES.Securitys.WOSecurityHandleRuleCriteria>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.Code)
                .Show(ShowInWhere.All);
            View.Property(p => p.Name)
                .Show(ShowInWhere.All);
        }
    }
}
