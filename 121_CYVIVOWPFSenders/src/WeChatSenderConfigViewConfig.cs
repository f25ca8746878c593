/*
 * Shows WeChat sender settings: Appid, a password-edited Secret and TemplateId. They appear
 * identically in the list and details views.
 */
using CYVIVO.Senders;
using CYVIVO.MetaModel.View;
using CYVIVO.WPF.Senders;

namespace CYVIVO.Wpf.Senders
{
	class WeChatSenderConfigViewConfig : WPFViewConfig<WeChatSenderConfig>
	{
		protected override void ConfigView()
		{
			this.View.UseDefaultCommands();
		}

		protected override void ConfigListView()
		{
			this.View.Property(p => p.Appid);
			// Secret uses a password editor here and in the details view.
			this.View.Property(p => p.Secret).UsePasswordEditor();
			this.View.Property(p => p.TemplateId);
		}

		protected override void ConfigDetailsView()
		{
			this.View.Property(p => p.Appid);
			this.View.Property(p => p.Secret).UsePasswordEditor();
			this.View.Property(p => p.TemplateId);
		}
	}
}
