/*
 * Finishes pick instructions: arrival at a storage location needs no work, and any other
 * destination releases the LPN's pick tasks through ProcessCommonController.
 */
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    public class FinishPick : FinihsInstructStrategy
    {
        public FinishPick(double warehouseId, string lpn, string actualDestAddr)
           : base(warehouseId, lpn, actualDestAddr)
        {
        }

        protected override Inventory.Task.OperationType OperationType { get; set; } = OperationType.Pick;

        /// <summary>
        /// Nothing is done when a pick pallet reaches a storage location.
        /// </summary>
        protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
        {
        }

        /// <summary>
        /// Releases the pick tasks for this LPN.
        /// </summary>
        protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            var processCommonController = AppRuntime.Service.Resolve<ProcessCommonController>();
            processCommonController.ReleasePickTasks(lpn, tasks);
        }
    }
}
