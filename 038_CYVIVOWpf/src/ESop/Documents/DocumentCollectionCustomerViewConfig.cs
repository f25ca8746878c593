/*
 * Sets up the customer list view by replacing its commands with the lookup command, attaching the
 * behavior that runs the query on load, and labelling the customer code and name columns.
 */
using CYVIVO.ESop.Documents;
using CYVIVO.Wpf.ESOP.Documents.Behaviors;
using CYVIVO.Wpf.ESOP.Documents.Commands;

namespace CYVIVO.Wpf.ESOP.Documents
{
    public class DocumentCollectionCustomerViewConfig : WPFViewConfig<DocCustomer>
    {
        protected override void ConfigListView()
        {
            // Clearing first keeps the lookup command as the only command this config adds.
            View.ClearCommands(true);
            View.UseCommands(typeof(LookupCustomerCommand));
            View.AddBehavior(typeof(DocumentCollectionBehavior));
            View.Property(p => p.CustomerId).HasLabel("客户编码");
            View.Property(p => p.CustomerName).HasLabel("客户名称");
        }
    }
}
