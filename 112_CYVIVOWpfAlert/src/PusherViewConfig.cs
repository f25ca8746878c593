/*
 * Configures how Pusher entities appear in WPF views: inline editing with default behaviours and
 * commands, list and query columns, and a computed ReceiverValue extension property. ReceiverValue
 * joins the receiver names from ReceiverList for display and is edited through the receiver
 * selector editor in entry and list views.
 */
using CYVIVO.Alert;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Alert.Commands;
using System.Linq;

namespace CYVIVO.Wpf.Alert
{
    [CompiledPropertyDeclarer]
    class PusherViewConfig:WPFViewConfig<Pusher>
    {
        [Label("接收人")]
        public static readonly Property<string> ReceiverValueProperty = P<Pusher>.RegisterExtensionReadOnly<string>("ReceiverValue",typeof(PusherViewConfig),
           GetReceiverValue,
         Pusher.ReceiverListProperty);

        /// <summary>
        /// Joins each receiver's name with ';': receivers named A and B give "A;B", and an empty
        /// list gives an empty string.
        /// </summary>
        public static string GetReceiverValue(Domain.Entity me)
        {
            var item = me as Pusher;
            return string.Join(";", item.ReceiverList.Select(p => p.ReceiverName));
        }

        protected override void ConfigView()
        {

            View.InlineEdit();
            View.UseDefaultBehaviors();
            View.UseDefaultCommands();

        }

        protected override void ConfigListView()
        {
            View.Property(p => p.Name);
            View.Property(p => p.PushPlug);
            // Readonly(false) lets the selector editor open on this computed value. Its edits go
            // to ReceiverList, not to this string.
            View.Property(ReceiverValueProperty).HasLabel("接收人").Readonly(false).Show(ShowInWhere.录入 | ShowInWhere.列表).UseEditor("ReceiverSetSelectorEditor");
            View.Property(p => p.MessageTemplate).Show(ShowInWhere.录入 | ShowInWhere.列表).UseEditor("MessageTemplateSelectorEditor");
            View.ChildrenProperty(p => p.ReceiverList).Show();
        }

        protected override void ConfigQueryView()
        {
            View.Property(p => p.Name);
            View.Property(p => p.PushPlug);
        }
    }
}
