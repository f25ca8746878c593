/*
 * Configures how app-push message templates are shown in WPF, with Title as the delegate property.
 * The list and details views each open a 350 by 350 detail area. Both show the same five
 * Chinese-labelled fields in the same order, so keep the two blocks matched.
 */
using CYVIVO.Senders;
using CYVIVO.MetaModel.View;
using CYVIVO.WPF.Senders;

namespace CYVIVO.WPF.Senders
{
	class AppMsgTemplateViewConfig : WPFViewConfig<AppMsgTemplate>
	{
		protected override void ConfigView()
		{
			this.View.HasDelegate(AppMsgTemplate.TitleProperty);
			this.View.UseDefaultBehaviors();
		}

		protected override void ConfigListView()
		{
			// The list view opens the same 350 by 350 detail area as the details view.
			this.View.UseDetail(width: 350, height: 350);

			this.View.Property(p => p.Title).HasLabel("消息标题");
			this.View.Property(p => p.Text).HasLabel("消息内容");
			this.View.Property(p => p.AppMsgType).HasLabel("目标App类型");
			this.View.Property(p => p.AppMenu).HasLabel("目标APP");
			this.View.Property(p => p.Target).HasLabel("目标页面");
		}

		protected override void ConfigDetailsView()
		{
			this.View.UseDetail(width: 350, height: 350);

			this.View.Property(p => p.Title).HasLabel("消息标题");
			this.View.Property(p => p.Text).HasLabel("消息内容");
			this.View.Property(p => p.AppMsgType).HasLabel("目标App类型");
			this.View.Property(p => p.AppMenu).HasLabel("目标APP");
			this.View.Property(p => p.Target).HasLabel("目标页面");
		}

		protected override void ConfigSelectionView()
		{
		}
	}
}
