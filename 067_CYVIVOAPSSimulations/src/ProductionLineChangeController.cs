/*
 * Moves a plan-task detail quantity to another facility through TaskTransferLine. A start time
 * already in the past is pushed forward first.
 */
using CYVIVO;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.Core.Logs;
using CYVIVO.Data;
using CYVIVO.EventMessages.APS;
using CYVIVO.EventMessages.APS.PlanTasks;
using System;

namespace CYVIVO.APS.Simulations
{
    public class ProductionLineChangeController : DomainController, IProductionLineChange
    {
        public int ProductionLineChange(ProductionLineChangeInfo lineChangeInfo)
        {
            TaskTransferLine taskTransfer = new TaskTransferLine();
            //當延移時間早於排程時的特殊處理
            if (lineChangeInfo.ToStart < DateTime.Now) lineChangeInfo.ToStart = DateTime.Now.AddHours(1);
            taskTransfer.Transfer(lineChangeInfo.DetaillId, lineChangeInfo.SplitQty, lineChangeInfo.ToFaId, lineChangeInfo.ToStart);
            // The result is 1 on every path that returns.
            return 1;
        }

    }
}
