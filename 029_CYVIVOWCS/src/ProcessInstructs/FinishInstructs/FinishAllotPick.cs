/*
 * Completes pick instructions for a pallet. Arriving at a storage location needs no work, while
 * arriving anywhere else hands the pallet and its tasks to ReleasePickTasks.
 */
using System.Collections.Generic;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    public class FinishAllotPick : FinihsInstructStrategy
    {
        protected override OperationType OperationType { get; set; } = OperationType.WmsInstructed;

        public FinishAllotPick(double warehouseId, string lpn, string actualDestAddr) : base(warehouseId, lpn, actualDestAddr)
        {


        }

        protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, Warehouses.StorageLocation actualLoc)
        {
            // Arrival at a storage location changes no task, inventory or lock state for this
            // operation type.
            ;
        }

        protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            var processCommonService = AppRuntime.Service.Resolve<ProcessCommonController>();
            processCommonService.ReleasePickTasks(lpn, tasks);
        }
    }
}
