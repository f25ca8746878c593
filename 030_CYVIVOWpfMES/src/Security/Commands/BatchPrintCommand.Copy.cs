/*
 * Toolbar command on the security detail view that batch-prints for a work order: it requires a
 * selected work order, fetches the list GetNoPrintSecurityList returns for it, and passes that
 * list to the view model's BatchPrint.
 */
using CYVIVO;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.Security.Commands
{
    [Command(ImageName = "BatchCheck", 
        Label = "批量打印", 
        ToolTip = "批量打印",
        GroupType = GroupType.CrudImform)]
    class BatchPrintCommand : DetailViewCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            if (!(view.Current is SecurityViewModel vm) || vm.WorkOrder?.Id == null)
                throw new ValidationException("请先选择工单");

            var list = AppRuntime.Service.Resolve<SecurityController>()
                .GetNoPrintSecurityList(vm.WorkOrder.Id);

            // An empty list is reported as a validation error instead of calling BatchPrint.
            if (list.Count == 0) throw new ValidationException("没有未打印的记录");

            vm.BatchPrint(list);
        }
    }
}
