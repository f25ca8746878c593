/*
 * Declares list, query and selection views for alert plugs, each showing name, DLL name, alert
 * class and remark; the list edits through a form.
 */
using CYVIVO.Alert;
using CYVIVO.Wpf.Alert.Commands;

namespace CYVIVO.Wpf.Alert
{
	//报警器
	class AlertPlugViewConfig : WPFViewConfig<AlertPlug>
	{
		protected override void ConfigListView()
		{
			View.FormEdit();
			// Adding goes through AlertPlugAddCommand, and deleting uses the standard list delete
			// command.
			View.UseCommands(typeof(AlertPlugAddCommand), WPFCommandNames.ListDelete);
			{
				View.Property(p => p.Name);
				View.Property(p => p.DllName);
				View.Property(p => p.AlertClass);
				View.Property(p => p.Remark);
			}
		}


		protected override void ConfigQueryView()
		{
			View.Property(p => p.Name);
			View.Property(p => p.DllName);
			View.Property(p => p.AlertClass);
			View.Property(p => p.Remark);
		}


		protected override void ConfigSelectionView()
		{
			View.Property(p => p.Name);
			View.Property(p => p.DllName);
			View.Property(p => p.AlertClass);
			View.Property(p => p.Remark);
		}
	}
}
