/*
 * Configures how app-push sender settings look in the WPF UI. The framework calls these overrides
 * to set up the whole view, then the list and details layouts. Both layouts show the same four
 * fields with the same labels, so any new field or label change must be made in both.
 */
using CYVIVO.Senders;
using CYVIVO.MetaModel.View;
using CYVIVO.WPF.Senders;

namespace CYVIVO.WPF.Senders
{
	/// <summary>
	/// View metadata for app-push sender settings; this class sits in the CYVIVO.WPF.Senders
	/// namespace with different casing.
	/// </summary>
	class AppMsgSenderConfigViewConfig : WPFViewConfig<AppMsgSenderConfig>
	{
		protected override void ConfigView()
		{
			// Host is registered as the delegate property before the default behaviours are
			// switched on.
			this.View.HasDelegate(AppMsgSenderConfig.HostProperty);
			this.View.UseDefaultBehaviors();
		}

		protected override void ConfigListView()
		{
			this.View.UseDefaultCommands();

			this.View.Property(p => p.AppID).HasLabel("APPId");
			this.View.Property(p => p.AppKey).HasLabel("APPKey");
			this.View.Property(p => p.Mastersecret).HasLabel("Mastersecret");
			this.View.Property(p => p.Host).HasLabel("Host");
		}

		protected override void ConfigDetailsView()
		{
			this.View.Property(p => p.AppID).HasLabel("APPId");
			this.View.Property(p => p.AppKey).HasLabel("APPKey");
			this.View.Property(p => p.Mastersecret).HasLabel("Mastersecret");
			this.View.Property(p => p.Host).HasLabel("Host");
		}

		/// <summary>
		/// Adds nothing to the selection view.
		/// </summary>
		protected override void ConfigSelectionView()
		{
		}
	}
}
