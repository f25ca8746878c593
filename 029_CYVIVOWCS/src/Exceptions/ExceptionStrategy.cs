/*
 * Handles a pallet exception in a warehouse. HandleException loads the lpn's tasks in the
 * AllocateInventory state and lets a subclass pick the on-hand location. Inside one WMS
 * transaction it then freezes that location and, when the subclass asks for it, finds a
 * replacement and points the instruction and the tasks at it. Subclasses supply ExceptionType,
 * ValidateLocationOnhand and CheckIsRepeatAssignLoc, and each protected virtual step can be
 * overridden on its own.
 */
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Instructs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WCS.Exceptions
{
    public abstract class ExceptionStrategy
    {
        protected abstract ExceptionType ExceptionType { get; set; }

        protected abstract StorageLocation ValidateLocationOnhand(string lpn, EntityList<TaskManagement> tasks);

        protected abstract bool CheckIsRepeatAssignLoc();

        /// <summary>
        /// Orders routeways so the search starts at the current one and wraps around: ids at or
        /// above currentRoutewayId come first in ascending order, then the lower ones in ascending
        /// order. For ids {1,2,3,4,5} and current 3 the queue is 3,4,5,1,2, and duplicate ids are
        /// enqueued more than once.
        /// </summary>
        private Queue<double> GetRoutewayQueue(IList<double> routewayIds, double currentRoutewayId)
        {
            var queue = new Queue<double>();
            var tmpIds1 = routewayIds.Where(p => p >= currentRoutewayId).OrderBy(p => p);
            foreach (var id in tmpIds1)
            {
                queue.Enqueue(id);
            }
            var tmpIds2 = routewayIds.Where(p => p < currentRoutewayId).OrderBy(p => p);
            foreach (var id in tmpIds2)
            {
                queue.Enqueue(id);
            }
            return queue;
        }

        /// <summary>
        /// A task matches when its SuggestToLpn equals lpn, its destination warehouse (joined on
        /// ToWarehouseId) has the given code and it is in AllocateInventory. An empty result throws
        /// ValidationException, so callers never receive an empty list.
        /// </summary>
        private EntityList<TaskManagement> GetExecutingTasks(string warehouseCode, string lpn)
        {
            var tc = AppRuntime.Service.Resolve<TaskController>();
            var tasks = tc.GetTasks(query=> {
                query.Join<Warehouse>((p, w) => p.ToWarehouseId == w.Id);
                query.Where<Warehouse>((p, w) => p.SuggestToLpn == lpn && w.Code == warehouseCode && p.State == TaskState.AllocateInventory);
            });
            if (!tasks.Any())
            {
                throw new ValidationException("垛号[{0}]不存在执行中任务".L10nFormat(lpn));
            }
            return tasks;
        }

        protected virtual void FrozenLocation(double locId, ExceptionType exceptionType)
        {
            var wc = AppRuntime.Service.Resolve<WarehouseController>();
            FrozenReason frozenReason;
            // Only Exception04 maps to Exce04; every other type, including 01 to 03, is recorded
            // as Exce05.
            if (exceptionType == ExceptionType.Exception04)
                frozenReason = FrozenReason.Exce04;
            else
                frozenReason = FrozenReason.Exce05;
            var frozenReasonDesc = exceptionType.ToLabel();
            // The reason row is written before the location's frozen flag is set.
            wc.BatchInsertLocFrozenReason(new List<double>() { locId }, frozenReason, frozenReasonDesc);
            //把库位冻结停用
            wc.UpdateLocIsFrozen(locId);
        }

        /// <summary>
        /// Returns null for a null input and throws when the location has no routeway. A candidate
        /// must be in the same warehouse and area, have status NonDeviceArea, be storable, not
        /// frozen, empty and not backup, lie outside the original goods area and not be the
        /// original location.
        /// </summary>
        protected virtual StorageLocation AssignNewLoction(StorageLocation suggestToLoc)
        {
            if(suggestToLoc == null)
                return null;
            if(suggestToLoc.RoutewayId == null)
                throw new ValidationException("库位[{0}]不存在巷道".L10nFormat(suggestToLoc.Code));

            var wc = AppRuntime.Service.Resolve<WarehouseController>();
            StorageLocation storageLocation = null;
            var routewayIds = wc.GetRoutewayIds(suggestToLoc.WarehouseId, suggestToLoc.AreaId);
            var queue = GetRoutewayQueue(routewayIds, suggestToLoc.RoutewayId.Value);
            // Queue.Dequeue throws InvalidOperationException if GetRoutewayIds returns no ids.
            double routewayId = queue.Dequeue();
            var isOK = false;
            while (!isOK)
            {
                var locs = wc.GetStorageLocations(query=> {
                    query.Where(p => p.WarehouseId == suggestToLoc.WarehouseId &&
                                     p.AreaId == suggestToLoc.AreaId &&
                                     p.Status == LocationStatusEnum.NonDeviceArea &&
                                     p.CanInventory == true &&
                                     p.IsFrozen == false &&
                                     p.GoodsAreaCode != suggestToLoc.GoodsAreaCode &&
                                     p.HaveItem == false  &&
                                     p.Id != suggestToLoc.Id);
                    query.Where(p => p.RoutewayId == routewayId);
                    query.Where(p => p.IsBackup == false);
                });

                // A routeway with no candidates moves the search to the next one. Once the queue
                // is empty the loop ends with storageLocation still null.
                if (!locs.Any())
                {
                    if (queue.Count == 0)
                        break;
                    routewayId = queue.Dequeue();
                    continue;
                }

                // The query already excludes backup locations, so only depth-1 locations remain
                // here, taken in Code order.
                var sortedLocs = (from p in locs
                                  where (p.Depth == 1 && !p.IsBackup) || p.IsBackup
                                  orderby p.Depth descending, p.IsBackup, p.Code
                                  select p).ToList();

                foreach (var loc in sortedLocs)
                {
                    // A depth-1 slot is chosen only when the depth-0 slot at the same row, layer
                    // and column is also a candidate. For example, row 2, layer 3, column 5 at
                    // depth 1 needs row 2, layer 3, column 5 at depth 0 in locs.
                    if (loc.Depth == 0 || locs.Any(p => p.RowNo == loc.RowNo && p.LayerNo == loc.LayerNo && p.ColumnNo == loc.ColumnNo && p.Depth == 0))
                    {
                        storageLocation = loc;
                        break;
                    }
                }

                // A routeway whose depth-1 candidates have no free depth-0 partner also moves the
                // search to the next routeway.
                if (storageLocation != null || queue.Count == 0)
                    isOK = true;
                else
                    routewayId = queue.Dequeue();
            }
            return storageLocation;
        }

        protected virtual void UpdateTask(List<double> taskIds, double newSuggestToLocId)
        {
            var tc = AppRuntime.Service.Resolve<TaskController>();
            // A single bulk update sets every task in taskIds to the new suggested location.
            tc.UpdateTasks(query=> {
                query.Set(p => p.SuggestToLocId, newSuggestToLocId);
                query.Where(p => taskIds.Contains(p.Id));
            });
        }

        protected virtual void UpdateInstruct(string lpn, string destinationAddr)
        {
            var ic = AppRuntime.Service.Resolve<InstructController>();
            ic.UpdateLpnInstructDesAddr(lpn, destinationAddr);
        }

        public virtual void HandleException(string warehouseCode, string lpn)
        {
            // 1 根据垛号、仓库获取该垛的执行中任务
            var tasks = GetExecutingTasks(warehouseCode, lpn);

            // The task lookup runs outside the transaction, and a null on-hand location ends
            // handling without freezing anything.
            var onhandLoction = ValidateLocationOnhand(lpn, tasks);
            if (onhandLoction == null)
                return;

            // The freeze, instruction update and task update share this scope. Complete is reached
            // only after all of them succeed, including the case where no replacement is found and
            // only the freeze is kept.
            using (var trans = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // 2 冻结异常数据中的库位（写入冻结原因）
                FrozenLocation(onhandLoction.Id, ExceptionType);
                var isRepeatAssignLoc = CheckIsRepeatAssignLoc();
                if (isRepeatAssignLoc)
                {
                    // 3 重新分配目的地址
                    StorageLocation newLoction = AssignNewLoction(onhandLoction);

                    if (newLoction != null)
                    {
                        // 4 更新对应指令
                        var taskIds = tasks.Select(p => p.Id).ToList();
                        // The instruction's destination becomes the new location's Code, while the
                        // tasks store its Id.
                        UpdateInstruct(lpn, newLoction.Code);

                        // 5 更新分配库存
                        UpdateTask(taskIds, newLoction.Id);
                    }
                }
                trans.Complete();
            }
        }
    }
}
