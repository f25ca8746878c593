/*
 * Configures how Widget records appear in the WPF views: the list view gets the list edit and save
 * commands plus an initialise-running-detail command, and the query view offers the same five
 * properties as criteria. The details and selection views add nothing.
 */
using CYVIVO.Common.Prints;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using CYVIVO.Common.Portals;

namespace CYVIVO.Wpf.Common.Portals
{
    class WidgetViewConfig : WPFViewConfig<Widget>
    {
        protected override void ConfigListView()
        {
            View.UseCommands(WPFCommandNames.ListEdit, WPFCommandNames.ListSave);
            View.UseCommands(typeof(Commands.InitRunningDetailCommand));
            View.Property(p => p.Name);
            View.Property(p => p.Icon);
            // DllName, WidgetClass and State are shown but locked, so editing in the list only
            // changes Name and Icon.
            View.Property(p => p.DllName).Readonly();
            View.Property(p => p.WidgetClass).Readonly();
            View.Property(p => p.State).UseEnumEditor().Readonly();
        }

        protected override void ConfigDetailsView()
        {
            return;
        }
        protected override void ConfigSelectionView()
        {         
        }
        protected override void ConfigQueryView()
        {
            View.Property(p => p.Name);
            View.Property(p => p.Icon);
            View.Property(p => p.DllName);
            View.Property(p => p.WidgetClass);
            // State gets the enum editor here too, but without Readonly, so it can be picked as a
            // query criterion.
            View.Property(p => p.State).UseEnumEditor();
        }
    }
}
