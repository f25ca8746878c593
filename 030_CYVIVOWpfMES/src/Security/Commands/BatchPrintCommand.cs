/*
 * Batch-prints every record of the selected work order that the controller reports as not yet
 * printed. It stops with a validation message when no work order is chosen or when nothing is left
 * to print.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.Security.Commands
{
    [CommandAttribute(ImageName = "BatchCheck", Label = "批量打印", ToolTip = "批量打印", GroupType = CommandGroupType.AuxiliaryOperation)]
    class BatchPrintCommand : DetailViewCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            // A current object of another type and a work order without an Id both stop here, so
            // the lookup below receives a non-null Id.
            if (!(view.Current is SecurityViewModel securityVM) || securityVM.WorkOrder?.Id ==null)
            {
                throw new ValidationException("请先选择工单");
            }
            //获取当前工单ID打印所有未打印的记录
            var woSecurityList = AppRuntime.Service.Resolve<SecurityController>().GetNoPrintSecurityList(securityVM.WorkOrder.Id);
            if(woSecurityList.Count==0)
            {
                throw new ValidationException("没有未打印的记录");
            }
            securityVM.BatchPrint(woSecurityList); 
        }
    }
}
