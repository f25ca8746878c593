/*
 * Configures the Severity list view with inline editing and the default behaviours and commands,
 * minus the list save command. It shows level, operator, the value range and audit fields.
 */
using CYVIVO.Alert;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Wpf.Alert
{
    class SeverityViewConfig : WPFViewConfig<Severity>
    {
        protected override void ConfigListView()
        {
            View.UseChildrenAsHorizontal(true);
            View.InlineEdit();
            View.UseDefaultBehaviors();
            View.UseDefaultCommands();
            View.RemoveCommands(WPFCommandNames.ListSave);
            View.Property(p => p.SeverityLevel);
            View.Property(p => p.Operator);
            View.Property(p => p.MinVal);
            View.Property(p => p.MaxVal);
            View.Property(p => p.CreateByName).Show();
            View.Property(p => p.CreateDate).Show();
            View.Property(p => p.UpdateByName).Show();
            View.Property(p => p.UpdateDate).Show();
            // Details is shown as a child list, laid out horizontally because of
            // UseChildrenAsHorizontal(true) above.
            View.ChildrenProperty(p => p.Details).HasLabel("推送方式");
        }
    }
}
