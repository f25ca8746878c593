/*
 * V2 batch-print toolbar command that hands off to the current SecurityV2ViewModel's BatchPrint;
 * with any other current object it silently does nothing.
 */
using CYVIVO.MES.Securitys;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.MES.Security.V2;

namespace CYVIVO.Wpf.MES.Security.V2.Commands
{
    /// <summary>
    /// V2页面批量打印命令
    /// </summary>
    [Command(ImageName = "Print",
        Label = "批量打印",
        ToolTip = "批量打印",
        GroupType = GroupType.CrudImform)]
    class BatchPrintV2Command : DetailViewCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            if (!(view.Current is SecurityV2ViewModel vm)) return;
            vm.BatchPrint();
        }
    }
}
