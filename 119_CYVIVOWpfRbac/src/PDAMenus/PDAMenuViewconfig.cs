/*
 * View configuration for PdaMenu with list, details and query views. The list toolbar also offers
 * export and a command that opens the category maintenance list. A menu holds a single Picture
 * that is edited directly, and the details view uses the standard form save command.
 */
using CYVIVO;
using CYVIVO.Wpf.Rbac.PDAMenus.Commands;
using CYVIVO.Rbac.PDAMenus;
using CYVIVO.Wpf.Workbench;

namespace CYVIVO.Wpf.Rbac.PDAMenus
{
    public class PDAMenuViewconfig:WPFViewConfig<PdaMenu>
    {
        protected override void ConfigView()
        {

            this.View.UseDefaultBehaviors();
        }

        protected override void ConfigListView()
        {
            this.View.FormEdit().UseDefaultCommands().UseCommands(typeof(Wpf.Command.ExportCommand))
                
                .UseCommands(typeof(PdaMenuCategoryCommand));
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Url);
            this.View.Property(p => p.DisplayName);
            // Category gets a custom column label in the list only; the details view keeps its
            // default label.
            this.View.Property(x => x.Category).HasLabel("菜单类型");
        }

        protected override void ConfigDetailsView()
        {
            this.View.UseCommands(WPFCommandNames.FormSave,WPFCommandNames.Redo,WPFCommandNames.Undo);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Url);
            this.View.Property(p => p.DisplayName);
            this.View.Property(p => p.Category);
            this.View.Property(x => x.Picture).UseImageEditor().ShowInDetail(columnSpan: 4);

        }
        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Name);
        }
    }
}
