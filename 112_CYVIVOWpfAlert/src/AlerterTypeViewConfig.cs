/*
 * Configures alerter type views: an inline-editable list with default behaviors and commands, plus
 * query and selection views, each showing name and description.
 */
using CYVIVO.Alert;

namespace CYVIVO.Wpf.Alert
{
	class AlerterTypeViewConfig : WPFViewConfig<AlerterType>
	{
		protected override void ConfigListView()
		{
			View.InlineEdit();//视图行内编辑
			View.UseDefaultBehaviors();
			View.UseDefaultCommands();
			View.Property(p => p.Name);
			View.Property(p => p.Description);//属性：描述
		}

		protected override void ConfigQueryView()
		{
			View.Property(p => p.Name);
			View.Property(p => p.Description);
		}

		protected override void ConfigSelectionView()
		{
			View.Property(p => p.Name);
			View.Property(p => p.Description);
		}
	}
}
