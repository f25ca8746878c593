/*
 * Hands batch printing entirely to the current security V2 view model, and does nothing when the
 * current object is of another type.
 */
using CYVIVO.MES.WorkOrders;
using System.Windows;
using CYVIVO.Wpf.Command;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.MES.WIP.Security;
using CYVIVO.Domain.Validation;
namespace CYVIVO.Wpf.MES.Security.V2.Commands
{
    [CommandAttribute(ImageName = "Print", Label = "批量打印", ToolTip = "批量打印", GroupType = CommandGroupType.AuxiliaryOperation)]
    class BatchPrintV2Command : DetailViewCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            if (!(view.Current is SecurityV2ViewModel vm)) return;
            vm.BatchPrint();
        }
    }
}
