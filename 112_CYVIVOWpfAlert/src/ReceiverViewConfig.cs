/*
 * Sets up the Receiver list view with inline editing, default behaviours and commands, showing
 * name, id and type.
 */
using CYVIVO.Alert;

namespace CYVIVO.Wpf.Alert
{
    class ReceiverViewConfig : WPFViewConfig<Receiver>
    {
        protected override void ConfigListView()
        {
            View.InlineEdit();
            View.UseDefaultBehaviors();
            View.UseDefaultCommands();
            View.Property(p => p.ReceiverName);
            View.Property(p => p.ReceiverId);
            View.Property(p => p.ReceiverType);
        }
    }
}
