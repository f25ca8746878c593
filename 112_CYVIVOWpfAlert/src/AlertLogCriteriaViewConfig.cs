/*
 * Sets up the alert-log criteria view: default commands plus a shown, read-only alerter property.
 */
using CYVIVO.Alert;

namespace CYVIVO.Wpf.Alert
{
	class AlertLogCriteriaViewConfig : WPFViewConfig<AlertLogCriteria>
	{
		protected override void ConfigView()
		{
			View.UseDefaultCommands();
			using (View.OrderProperties(1))
			{
				View.Property(p => p.Alerter).Show().Readonly(true);
			}
		}
	}
}
