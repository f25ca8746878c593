/*
 * Sets up the list, query, details and selection views for print tasks. The list starts from the
 * default commands and then drops add and copy. State, Ip and PrintName stay editable in both the
 * list and the details view, and the other fields are read-only. The query view filters by the
 * same editable fields plus name, data type, PrintBy and date, and the selection view shows a
 * smaller set without State or dates.
 */
using CYVIVO;
using CYVIVO.Common.Prints;
using CYVIVO.Print;

namespace CYVIVO.WPF.Print
{
    class PrintTaskViewConfig:WPFViewConfig<PrintTask>
    {
        protected override void ConfigView()
        {
            View.HasDelegate(PrintTask.NameProperty);
            View.UseDefaultBehaviors();
        }


        protected override void ConfigListView()
        {
            View.UseDefaultCommands();
            // This runs after UseDefaultCommands, so the add and copy commands it removes are
            // already attached.
            View.RemoveCommands(WPFCommandNames.ListAdd, WPFCommandNames.ListCopy);
            View.Property(p => p.Name).Readonly();
            View.Property(p => p.DataTypeName).Readonly();
            View.Property(p => p.Ids).Readonly();
            
            // State, Ip and PrintName have no Readonly call, so users can change them in the list.
            View.Property(p => p.State);
            View.Property(p => p.Ip);
            View.Property(p => p.PrintName);
            View.Property(p => p.PrintBy).Readonly();
            View.Property(p => p.PrintDate).Readonly();
            View.Property(p => p.FilePath).Readonly();
            View.Property(p => p.DesignType).Readonly();
            View.Property(p => p.FileName).Readonly();
            View.Property(p => p.PrintableTypeName).Readonly();
        }

        protected override void ConfigQueryView()
        {
            View.Property(p => p.Name);
            View.Property(p => p.DataTypeName);
            View.Property(p => p.State);
            View.Property(p => p.Ip);
            View.Property(p => p.PrintName);
            View.Property(p => p.PrintBy);
            View.Property(p => p.PrintDate);
        }

        protected override void ConfigDetailsView()
        {
            View.Property(p => p.Name).Readonly();
            View.Property(p => p.DataTypeName).Readonly();
            View.Property(p => p.Ids).Readonly();
            View.Property(p => p.State);
            View.Property(p => p.Ip);
            View.Property(p => p.PrintName);
            View.Property(p => p.PrintBy).Readonly();
            View.Property(p => p.PrintDate).Readonly();
        }

        protected override void ConfigSelectionView()
        {
            View.Property(p => p.Name);
            View.Property(p => p.DataTypeName);
            View.Property(p => p.Ip);
            View.Property(p => p.PrintName);
            View.Property(p => p.PrintBy);
        }
    }
}
