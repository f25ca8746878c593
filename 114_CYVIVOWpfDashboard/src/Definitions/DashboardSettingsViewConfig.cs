/*
 * Configures the settings list shown under a dashboard definition. The add command is replaced by
 * AddSettingCommand, copy is dropped, DesignCommand is added, and the standard list save command
 * is removed. As a result, settings are saved through the parent view, which DesignCommand
 * triggers.
 */
using CYVIVO.Dashboard.Definitions;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Serialization;
using System.Linq.Expressions;

namespace CYVIVO.Wpf.Dashboard.Definitions
{
    class DashboardSettingsViewConfig : WPFViewConfig<DashboardSettings>
    {
        protected override void ConfigView()
        {
            View.InlineEdit().UseDefaultBehaviors().UseDefaultCommands()
                .ReplaceCommands(WPFCommandNames.ListAdd, typeof(Commands.AddSettingCommand))
                .RemoveCommands(WPFCommandNames.ListCopy)
                .UseCommands(typeof(Commands.DesignCommand))
                .RemoveCommands(typeof(CYVIVO.Wpf.Command.ListSaveCommand));
        }

        protected override void ConfigListView()
        {
            // The Intervals and LayoutScale spin editors both start at 1, so zero or negative
            // values cannot be entered through them.
            View.Property(p => p.Intervals).UseSpinEditor(w =>
            {
                int minValue = 1;
                w.MinValue = minValue;
            });
            // UITemplate is edited with AssemblyEditor, which fills in a template type name; the
            // list column is 300 wide.
            View.Property(p => p.UITemplate).UseEditor(Editors.AssemblyEditor.EditorName).UseListSetting(w =>
            {
                w.ListGridWidth = 300;
            });
            View.Property(p => p.LayoutScale).UseSpinEditor(w =>
            {
                int min = 1;
                w.MinValue = min;

            });
        }


    }
}
