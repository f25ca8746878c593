/*
 * Sets up the WPF editing view for message templates with default commands, a detail panel capped
 * at 680 in height, and three fields. The Message body uses the "Platform_Memo" editor.
 */
using CYVIVO.Messages.Sender;
using CYVIVO.Wpf.Common;

namespace CYVIVO.Wpf.Messages.Sender
{
    public class SysMessagesTemplateViewConfig : WPFViewConfig<SysMessagesTemplate>
    {
        protected override void ConfigView()
        {
            View.UseDefaultCommands();
            View.UseDetail(maxHeight: 680);
            // The three properties are declared inside the disposable returned by OrderProperties,
            // which is disposed after the last one.
            using (View.OrderProperties())
            {
                View.Property(p => p.Title)
                    .ShowInDetail();
                View.Property(p => p.MessageType)
                    .UseCatalogEditor(p => p.CatalogType = "MESSAGE_TYPE");
                View.Property(p => p.Message)
                    .UseEditor("Platform_Memo")
                    .ShowInDetail(400, null, null, true);
            }
        }
    }
}
