/*
 * Defines the SeverityDetail list view: the pusher lookup command, the linked pusher's name and
 * push-module name through nested property paths, and the creator and updater audit fields.
 */
using CYVIVO.Alert;
using CYVIVO.Wpf.Alert.Commands;

namespace CYVIVO.Wpf.Alert
{
    class SeverityDetailViewConfig : WPFViewConfig<SeverityDetail>
    {
        protected override void ConfigListView()
        {
            View.UseCommands(typeof(PusherLookupCommand));
            View.Property(p => p.Pusher.Name).HasLabel("名称");
            View.Property(p => p.Pusher.PushPlug.Name).HasLabel("推送模块");
            View.Property(p => p.CreateByName).Show();
            View.Property(p => p.CreateDate).Show();
            View.Property(p => p.UpdateByName).Show();
            View.Property(p => p.UpdateDate).Show();
        }
    }
}
