/*
 * View configuration for PdaMenuCategory. The list view swaps the standard edit and copy commands
 * for the category-specific ones that split the combined picture. The details view uses the
 * category save command and shows the two pictures with image editors. Selection and query views
 * show only name fields.
 */
using CYVIVO;
using CYVIVO.Rbac.PDAMenus;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Rbac.PDAMenus.Commands;
using CYVIVO.Wpf.Workbench;

namespace CYVIVO.Wpf.Rbac.PDAMenus
{
    public class PDAMenuCategoryViewconfig:WPFViewConfig<PdaMenuCategory>
    {
        protected override void ConfigView()
        {
            // Name is registered as the delegate property for this entity's views.
            this.View.HasDelegate(PdaMenuCategory.NameProperty);
            this.View.UseDefaultBehaviors();
        }

        protected override void ConfigListView()
        {
            // ReplaceCommands puts the category commands in place of the default ListEditCommand
            // and ListCopyCommand, so every edit or copy from the list runs the picture split.
            this.View.FormEdit().UseDefaultCommands()
                .UseCommands(typeof(Wpf.Command.ExportCommand))
                .ReplaceCommands(typeof(ListEditCommand), typeof(PdaMenuCategoryEditCommand))
                .ReplaceCommands(typeof(ListCopyCommand), typeof(PdaMenuCategoryCopyCommand));

            this.View.Property(p => p.Name);
            this.View.Property(p => p.Description);
        }

        protected override void ConfigDetailsView()
        {
            this.View.UseCommands(typeof(PdaMenuCategorySaveCommand),WPFCommandNames.Redo,WPFCommandNames.Undo);
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Description);
            // Each picture editor spans four columns of the detail layout.
            this.View.Property(x => x.ActPicture).UseImageEditor().ShowInDetail(columnSpan: 4);
            this.View.Property(x => x.InactPicture).UseImageEditor().ShowInDetail(columnSpan: 4);
        }
        protected override void ConfigSelectionView()
        {
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Description);
        }

        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Name);
        }
    }
}
