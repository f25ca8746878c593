/*
 * Runs the selected alerter once, by its code, through the AlertController, then tells the user
 * the test has ended. The command is enabled only while the list has a current item.
 */
using CYVIVO.Alert;
using CYVIVO.Common.Alert;
using CYVIVO.Domain;
using DevExpress.Xpf.Grid;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Alert.Commands
{
    [Command(Label = "测试", ImageName = "Tools", GroupType = CommandGroupType.Normal, ToolTip = "测试")]
    public class AlerterTestCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            return view.Current != null;
        }

        public override void Execute(ListLogicalView view)
        {
           var alerter = view.Current as Alerter;
            AppRuntime.Service.Resolve<AlertController>().ExecuteAlert(alerter.Code);
            // This message is shown only after ExecuteAlert returns.
            ClientRuntime.MessageService.ShowMessage("预警测试结束".L10N());
        }
    }
}
