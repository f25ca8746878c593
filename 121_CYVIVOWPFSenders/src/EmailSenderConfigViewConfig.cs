/*
 * Defines how email sender settings are edited: host, port, user name, password, sender address
 * and SSL flag. They appear in the same order in the list and details views.
 */
using CYVIVO.Senders;
using CYVIVO.MetaModel.View;
using CYVIVO.WPF.Senders;

namespace CYVIVO.Wpf.Senders
{
	class EmailSenderConfigViewConfig : WPFViewConfig<EmailSenderConfig>
	{
		protected override void ConfigView()
		{
			this.View.UseDefaultCommands();
		}

		protected override void ConfigListView()
		{
            this.View.Property(p => p.Host);
            this.View.Property(p => p.Port);
            this.View.Property(p => p.UserName);
            // Password is edited through a password editor in both views, not a plain text box.
            this.View.Property(p => p.Password).UsePasswordEditor();
            this.View.Property(p => p.SendFrom);
            this.View.Property(p => p.EnableSSL);
        }

		protected override void ConfigDetailsView()
		{
            // Unlike the list view, the details view calls Show() on each property.
            this.View.Property(p => p.Host).Show();
            this.View.Property(p => p.Port).Show();
            this.View.Property(p => p.UserName).Show();
            this.View.Property(p => p.Password).UsePasswordEditor().Show();
            this.View.Property(p => p.SendFrom).Show();
            this.View.Property(p => p.EnableSSL).Show();
        }
	}
}
