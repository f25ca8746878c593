/*
 * Sets up the DashboardModule list with inline editing and the default commands, except that save
 * is swapped for SaveModuleCommand. That way, saved modules are also added to or removed from the
 * runtime module tree. The list shows the key label, label, full-screen flag and definition, and
 * queries filter on the key label and label.
 */
using System.Linq.Expressions;

using CYVIVO.Dashboard.Definitions;

using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Serialization;

namespace CYVIVO.Wpf.Dashboard.Modules
{
    class DashboardModuleViewConfig : WPFViewConfig<CYVIVO.Dashboard.Modules.DashboardModule>
    {
        protected override void ConfigView()
        {
            View.InlineEdit().UseDefaultBehaviors().UseDefaultCommands().ReplaceCommands(WPFCommandNames.ListSave, typeof(Commands.SaveModuleCommand));

        }

        protected override void ConfigListView()
        {
            View.Property(p => p.KeyLabel);
            View.Property(p => p.Label);
            View.Property(p => p.IsFullScreen);
            View.Property(p => p.DashboardDefinition);
        }
        
        protected override void ConfigQueryView()
        {
            View.Property(p => p.KeyLabel);
            View.Property(p => p.Label);

        }
    }
}
