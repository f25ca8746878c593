/*
 * Completes stock-count instructions for a pile by marking its tasks Shipped.
 * FinishToOtherInstruct passes everything to CheckLpnTasks, which requires the tasks to belong to
 * at most one count order. When that order's first count range asks for removal, the pile is also
 * booked to the area's down-transit location. The task actuals are filled in, the source
 * location's lock and its shallower neighbour's lock are released, a transaction check runs, and
 * the count detail lines record the transit location code. Otherwise only the task state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.Receipt;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Warehouses;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    /// <summary>
    /// 盘点完成指令
    /// </summary>
    public class FinishCheck : FinihsInstructStrategy
    {
        /// <summary>
        /// 盘点 操作类型 
        /// </summary>
        protected override OperationType OperationType { get; set; } = OperationType.Check;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FinishCheck(double warehouseId, string lpn, string actualDestAddr) : base(warehouseId, lpn, actualDestAddr)
        {

        }

        /// <summary>
        /// 检查指令完成
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="tasks"></param>
        private void CheckLpnTasks(string lpn, List<TaskManagement> tasks,string actualDestAddr)
        {
            // An empty task list returns without changes rather than throwing.
            if (!tasks.Any())
            {
                return;
            }
            StockCountController stockCountCtrl = AppRuntime.Service.Resolve<StockCountController>();
            var warehouseCtrl = AppRuntime.Service.Resolve<WarehouseController>();
            var taskCtrl = AppRuntime.Service.Resolve<TaskController>();
            // Each task's BillId is used as a count order id and its BillDtlId as a count detail
            // line id.
            var taskIds = tasks.Select(p => p.BillId).ToList();
            var taskBillDtlIds = tasks.Select(p => p.BillDtlId).ToList();
            var stockCounts = stockCountCtrl.GetStockCounts(taskIds);
            // Tasks spread over several count orders are rejected, and the message lists the
            // distinct order numbers.
            if (stockCounts.Count > 1)
            {
                var stockCountNoList = stockCounts.Select(p => p.No).Distinct();
                throw new ValidationException("垛号[{0}]存在多个盘点单[{1}]中".L10nFormat(lpn, string.Join(",", stockCountNoList)));
            }
            StockCount stockCount = stockCounts.FirstOrDefault();
            // Only the first count range's back-library claim decides between the two branches
            // below.
            StockCountRange stockCountRange = stockCount.StockCountRangeList.FirstOrDefault();
            var newTaskIds = tasks.Select(p => p.Id).Distinct().ToList();
            //完成指令后，更改任务状态为已发运
            if (stockCountRange.BackLibraryClaim == BackLibraryClaim.Remove)
            {
                var task = tasks.FirstOrDefault();
                // The first task is the reference: its suggested source location must be positive,
                // and every task must share it; sources 12, 12 and 15 throw.
                if (!task.SuggestFromLocId.HasValue || task.SuggestFromLocId <= 0)
                {
                    throw new ValidationException("垛号[{0}]对应任务建议来源库位为空".L10nFormat(lpn));
                }
                if (tasks.Any(p => p.SuggestFromLocId != task.SuggestFromLocId))
                {
                    throw new ValidationException("垛号[{0}]存在建议来源库位不一致的任务".L10nFormat(lpn));
                }
                // The transit location is chosen from the area of the shared source location.
                var transitLocation = warehouseCtrl.GetDownTransitLocation(task.SuggestFromLoc.AreaId);
                if (transitLocation == null)
                {
                    throw new ValidationException("库区不存在下架过渡库位".L10N());
                }
                // One bulk update, limited to these task ids, sets the state and the actual
                // station, location and LPN.
                taskCtrl.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Shipped)
                        .Set(p => p.ActualFromStation, actualDestAddr)
                        .Set(p => p.ActualFromLocId, transitLocation.Id)
                        .Set(p => p.ActualFromLpn, lpn);
                    query.Where(p => newTaskIds.Contains(p.Id));
                });
                var oldLoc = task.SuggestFromLoc;
                // The passed nulls and false release the source location's lock.
                warehouseCtrl.UpdateLocationLock(task.SuggestFromLocId.Value, null, null, false);
                // If the location has depth above zero or is at maximum depth, the lock one depth
                // shallower in the same roadway, row, layer and column is released too; depth 2
                // releases depth 1.
                if ((oldLoc.Depth) > 0 || oldLoc.IsMaxDepth)
                {
                    warehouseCtrl.UpdateLocationLock(oldLoc.RoutewayId, oldLoc.RowNo, oldLoc.LayerNo, oldLoc.ColumnNo, oldLoc.Depth - 1, false);
                }
                var proCtrl = AppRuntime.Service.Resolve<ProcessCommonController>();
                // The source warehouse id is read with .Value, so it is expected to be present on
                // the first task.
                proCtrl.CheckTransactionLoc(task.FromWarehouseId.Value, lpn, transitLocation, task);
                // Only the count detail lines referenced by these tasks record the transit
                // location code before the order is saved.
                stockCount.StockCountDetailList.Where(p => taskBillDtlIds.Contains(p.Id)).ForEach(p => 
                {
                    p.DownTransitLoc = transitLocation.Code;
                });
                stockCount.Save();
            }
            else
            {
                // Without removal, the tasks only move to Shipped; locations and count lines stay
                // untouched.
                taskCtrl.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Shipped);
                    query.Where(p => newTaskIds.Contains(p.Id));
                });
            }
        }

        /// <summary>
        /// 盘点完成指令，非这里处理 子类实现 完成
        /// </summary>
        protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
        {
            
        }

        /// <summary>
        /// 其他指令 调整处理
        /// </summary>
        /// <param name="tasks"></param>
        protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            CheckLpnTasks(lpn, tasks, actualDestAddr);
        }
    }
}
