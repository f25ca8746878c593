/*
 * Configures the views for print-task history. The list attaches ReprintCommand and keeps every
 * task field read-only, then shows the created and updated audit columns. The query view filters
 * by name, data type, Ip, PrintName, PrintBy, date and reprint count.
 */
using CYVIVO;
using CYVIVO.Print;
using CYVIVO.Wpf.Print.Commands;

namespace CYVIVO.WPF.Print
{
    class PrintTaskHistoryViewConfig:WPFViewConfig<PrintTaskHistory>
    {
        protected override void ConfigView()
        {
            View.HasDelegate(PrintTaskHistory.NameProperty);
        }


        protected override void ConfigListView()
        {
            // ReprintCommand casts the current row to PrintTaskHistory, which is the row type this
            // list supplies.
            View.UseCommands(typeof(ReprintCommand));
            View.Property(p => p.Name).Readonly();
            View.Property(p => p.DataTypeName).Readonly();
            View.Property(p => p.Ids).Readonly();
            View.Property(p => p.Ip).Readonly();
            View.Property(p => p.PrintName).Readonly();
            View.Property(p => p.ReprintCount).Readonly();
            View.Property(p => p.PrintBy).Readonly();
            View.Property(p => p.PrintDate).Readonly();
            View.Property(p => p.ActualPrintDate).Readonly();
            // The audit fields use Show instead of Readonly, so they become visible columns.
            View.Property(p => p.CreateByName).Show();
            View.Property(p => p.CreateDate).Show();
            View.Property(p => p.UpdateByName).Show();
            View.Property(p => p.UpdateDate).Show();
        }


        protected override void ConfigQueryView()
        {
            View.Property(p => p.Name);
            View.Property(p => p.DataTypeName);
            View.Property(p => p.Ip);
            View.Property(p => p.PrintName);
            View.Property(p => p.PrintBy);
            View.Property(p => p.PrintDate);
            View.Property(p => p.ReprintCount);
        }
    }
}
