/*
 * Adds a list command that reprints the selected print-history row by its Id through
 * PrintController, shows a notice with the task's name, reruns the list's query and then selects
 * the same row again.
 */
using CYVIVO;
using CYVIVO.Print;
using CYVIVO.Services;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;
using System;
using System.Linq;

namespace CYVIVO.Wpf.Print.Commands
{
    [Command(ImageName = "Printer", Label = "重打", ToolTip = "重打", GroupType = CommandGroupType.Add)]
    public class ReprintCommand : ListSaveCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            return view.Current != null;
        }

        public override void Execute(ListLogicalView view)
        {
            // CanExecute checks only for a non-null row, so this line relies on the list holding
            // PrintTaskHistory rows.
            var current = view.Current as PrintTaskHistory;
            AppRuntime.Service.Resolve<PrintController>().Reprint(current.Id);
            ClientRuntime.MessageService.ShowInstantMessage("任务：{0} 已经发布重打成功".L10nFormat(current.Name)
                , "提示".L10N(), 5);
            view.QueryView?.TryExecuteQuery();
            // The query can replace view.Data, so the row is found again by Id; if it is missing,
            // Current becomes null.
            view.Current = view.Data.OfType<PrintTaskHistory>().FirstOrDefault(p => p.Id == current.Id);
        }
    }
}
