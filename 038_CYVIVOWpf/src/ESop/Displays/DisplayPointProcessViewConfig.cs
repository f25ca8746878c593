/*
 * Makes the list of processes under a display point editable in place, with only the lookup and
 * delete commands available.
 */
using CYVIVO.ESop.Displays;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Resources;

namespace CYVIVO.Wpf.ESop.Displays
{
    internal class DisplayPointProcessViewConfig : WPFViewConfig<DisplayPointProcess>
    {
        protected override void ConfigListView()
        {
            this.View.InlineEdit();
            this.View.ClearCommands(true).UseCommands(typeof(LookupCommand), typeof(ListDeleteCommand));
            
            this.View.Property(p => p.Process);
        }
    }
}
