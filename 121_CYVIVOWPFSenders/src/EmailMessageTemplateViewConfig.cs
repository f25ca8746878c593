/*
 * Lays out email templates with default commands, a 680-wide detail area, a Subject field and a
 * 400-high, multi-line Message editor.
 */
using CYVIVO.Senders;
using CYVIVO.MetaModel.View;
using CYVIVO.WPF.Senders;

namespace CYVIVO.Wpf.Senders
{
	class EmailMessageTemplateViewConfig : WPFViewConfig<EmailMessageTemplate>
	{
		protected override void ConfigView()
		{
			this.View.UseDefaultCommands();
		}

		protected override void ConfigListView()
		{
			this.View.UseDetail(width: 680);

			this.View.Property(p => p.Subject);
			// In the list view, Message uses a memo editor that accepts Enter. The details view
			// uses a wrapping, top-aligned text editor instead.
			var fff = this.View.Property(p => p.Message).UseMemoEditor(ww => ww.AcceptsReturn = true).ShowInDetail(height: 400);
;		}

		protected override void ConfigDetailsView()
		{
			this.View.UseDetail(width: 680);


			this.View.Property(p => p.Subject);
			this.View.Property(p => p.Message).UseTextEditor((p) => { p.AllowWrapping = System.Windows.TextWrapping.Wrap; p.VerticalContentAlignment = System.Windows.VerticalAlignment.Top; p.AcceptsReturn = true; }).ShowInDetail(height: 400);
        }
	}
}
