/*
 * Sets up the details view of the stop-line widget's config, showing only its OrderNo field.
 */
using CYVIVO.Common.Portals;
using CYVIVO;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Wpf.Common.Portals.Demo
{
    public class StopLineConfigViewConfig : WPFViewConfig<StopLineConfig>
    {
        protected override void ConfigDetailsView()
        {
			View.Property(p=>p.OrderNo);;
        }
    }
}
