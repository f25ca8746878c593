/*
 * Completes pick-back instructions for a pallet by closing out each of its tasks with actual
 * values and then releasing the lock on the location where it arrived. The location override
 * stamps and saves every task first, then unlocks the location, and for a deepest-position
 * location makes a second unlock by coordinates. The other-destination override does nothing.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Inventory.Task;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    /// <summary>
    ///拣选说回库
    /// </summary>
    public class FinishPickBack : FinihsInstructStrategy
    {
        protected override OperationType OperationType { get; set; } = OperationType.PickBack;
        public FinishPickBack(double warehouseId, string lpn, string actualDestAddr) : base(warehouseId, lpn, actualDestAddr)
        { }

        protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
        {
            HandleFinishPickBack(lpn, tasks, actualLoc);
        }
        private void HandleFinishPickBack(string lpn, List<TaskManagement> tasks, StorageLocation actualLocation)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            tasks.ForEach(task =>
            {
                //标志记录
                task.BeginDate = task.BeginDate ?? DateTime.Now;
                task.EndDate = DateTime.Now;
                // Minutes rounded to one decimal: a start of 10:00 and an end of 10:12:30 give
                // 12.5.
                task.LengthTime = Convert.ToDecimal(Math.Round((task.EndDate.Value - task.BeginDate.Value).TotalMinutes, 1));
                task.ActualLotId = task.SuggestLotId;  //实际批次
                task.ActualQty = task.Qty;
                task.ActualFromLocId = task.SuggestFromLocId;
                task.ActualFromLpn = lpn;
                task.ActualToLocId = actualLocation.Id;
                task.ToWarehouseId = actualLocation.WarehouseId;
                task.ActualToLpn = lpn;
                task.State = TaskState.Executed;
                // Records the current identity as the task's operator before the task is saved.
                AppRuntime.Service.Resolve<TaskController>().SaveTaskActOperator(task, new List<double>() { AppRuntime.IdentityId });
                RepositoryFactory.Save(task);
            });
            // Runs only after every task is saved.
            warehouseController.UpdateLocationLock(actualLocation.Id, false, false);
            if (actualLocation.IsMaxDepth) //深位解锁深1
            {
                warehouseController.UpdateLocationLock(actualLocation.RoutewayId, actualLocation.RowNo, actualLocation.LayerNo, actualLocation.ColumnNo, 0, false);
            }
        }
        /// <summary>
        /// Tasks stay unchanged when the destination is not handled here.
        /// </summary>
        protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
        }
    }
}
