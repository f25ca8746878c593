/*
 * Opens a dialog listing alert logs, built from a list UI template for AlertLog. The main list's
 * query is run before the dialog appears so the list opens filled. The dialog title comes from the
 * list view's metadata label.
 */
using CYVIVO.Alert;
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Alert.Commands
{
    [Command(Label = "预警日志", ImageName = "Search",GroupType = CommandGroupType.Normal,ToolTip = "预警日志")]
    public class LookAlertLogCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            return view.Current != null;
        }

        public override void Execute(ListLogicalView view)
        {
           var alerter = view.Current;
            var builder=new ListUITemplate<AlertLog>();
            var masterView = builder.CreateUI();

            var mainView = masterView.MainView as ListLogicalView;
            var query = mainView.QueryView;
            // If the built view has no query view, the dialog opens without running a query.
            if(query != null)
            {
                query.TryExecuteQuery();
            }
            ClientRuntime.Workbench.ShowDialog(masterView, w =>
            {
                w.Title = mainView.Meta.Label;
            });
        }
    }
}
