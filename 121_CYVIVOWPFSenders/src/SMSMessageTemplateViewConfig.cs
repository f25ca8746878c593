/*
 * Configures SMS template views, which show only Message. The list view uses a memo editor, and
 * the details view uses a wrapping, top-aligned text editor that accepts Enter. Both are 400 high.
 */
using CYVIVO.Senders;
using CYVIVO.MetaModel.View;
using CYVIVO.WPF.Senders;

namespace CYVIVO.Wpf.Senders
{
	class SMSMessageTemplateViewConfig : WPFViewConfig<SMSMessageTemplate>
	{
		protected override void ConfigView()
		{
			this.View.UseDefaultCommands();
		}

		protected override void ConfigListView()
		{
			var fff = this.View.Property(p => p.Message).UseMemoEditor().ShowInDetail(height: 400);
;		}

		protected override void ConfigDetailsView()
		{
            this.View.Property(p => p.Message).UseTextEditor((p) => { p.AllowWrapping = System.Windows.TextWrapping.Wrap; p.VerticalContentAlignment = System.Windows.VerticalAlignment.Top; p.AcceptsReturn = true; }).ShowInDetail(height: 400);
        }
	}
}
