/*
 * Shows SMS sender settings with default commands. User name, a password-edited Password and Url
 * appear identically in the list and details views.
 */
using CYVIVO.Senders;
using CYVIVO.MetaModel.View;
using CYVIVO.WPF.Senders;

namespace CYVIVO.Wpf.Senders
{
	class SMSSenderConfigViewConfig : WPFViewConfig<SMSSenderConfig>
	{
		protected override void ConfigView()
		{
			this.View.UseDefaultCommands();
        }

		protected override void ConfigListView()
		{
			this.View.Property(p => p.UserName);
			// Keep this password editor in step with the one in the details view.
			this.View.Property(p => p.Password).UsePasswordEditor();
			this.View.Property(p => p.Url);
		}

		protected override void ConfigDetailsView()
		{
			this.View.Property(p => p.UserName);
			this.View.Property(p => p.Password).UsePasswordEditor();
			this.View.Property(p => p.Url);
		}
	}
}
