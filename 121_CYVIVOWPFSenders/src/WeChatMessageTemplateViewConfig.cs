/*
 * Configures WeChat template views with default commands and a 680-wide detail area. Subject, a
 * 400-high Message editor and Remark appear in that order in both views.
 */
using CYVIVO.Senders;
using CYVIVO.MetaModel.View;
using CYVIVO.WPF.Senders;

namespace CYVIVO.Wpf.Senders
{
	class WeChatMessageTemplateViewConfig : WPFViewConfig<WeChatMessageTemplate>
	{
		protected override void ConfigView()
		{
			this.View.UseDefaultCommands();
		}

		protected override void ConfigListView()
		{
			this.View.UseDetail(width: 680);

			this.View.Property(p => p.Subject);
			var fff = this.View.Property(p => p.Message).UseMemoEditor().ShowInDetail(height: 400);
			this.View.Property(p => p.Remark);
;		}

		protected override void ConfigDetailsView()
		{
			this.View.UseDetail(width: 680);


			this.View.Property(p => p.Subject);
			// Unlike the list view's memo editor, this editor wraps text, aligns it to the top and
			// accepts Enter.
			this.View.Property(p => p.Message).UseTextEditor((p) => { p.AllowWrapping = System.Windows.TextWrapping.Wrap; p.VerticalContentAlignment = System.Windows.VerticalAlignment.Top; p.AcceptsReturn = true; }).ShowInDetail(height: 400);
			this.View.Property(p => p.Remark);
        }
	}
}
