/*
 * Configures the alerter views. The inline-editable list adds test and log commands and commands
 * for alerter types, alert plugs and pushers. It edits Config through the custom selector editor
 * and shows severities as children. Selection and query views show subsets of the same fields.
 */
using CYVIVO.Alert;
using CYVIVO.Common.Alert;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.Wpf.Alert.Commands;

namespace CYVIVO.Wpf.Alert
{
	class AlerterViewConfig : WPFViewConfig<Alerter>
	{
		protected override void ConfigListView()
		{
			View.InlineEdit();
			View.UseDefaultBehaviors();
			View.UseDefaultCommands().UseCommands(typeof(AlerterTestCommand),typeof(LookAlertLogCommand));//预警测试
			View.UseCommands(typeof(AlerterTypeCommand), typeof(AlertPlugCommand), typeof(PusherCommand));
            View.Property(p => p.Code);
			View.Property(p => p.Name);
			View.Property(p => p.AlertPlug);
			View.Property(p => p.State);
			View.Property(p => p.AlerterType);
			View.Property(p => p.Remark);
			View.Property(p => p.AlertInterval);
            // This name matches the one Module registers for AlerterConfigValueSelectorEditor once
            // all modules have initialized.
            View.Property(p => p.Config).UseEditor(AlerterConfigValueSelectorEditor.EditorName);
            // Severitys is shown as a child list under each alerter.
            View.ChildrenProperty(p => p.Severitys);
        }

		protected override void ConfigSelectionView()
		{
            View.Property(p => p.Code);
            View.Property(p => p.Name);
			View.Property(p => p.AlertPlug);
			View.Property(p => p.State);
			View.Property(p => p.AlerterType);
			View.Property(p => p.Remark);
			View.Property(p => p.AlertInterval);
		}

		protected override void ConfigQueryView()
		{
            View.Property(p => p.Code);
            View.Property(p => p.Name);
			View.Property(p => p.AlerterType);
			View.Property(p => p.AlertPlug);
            View.Property(p => p.State);
        }
	}
}
