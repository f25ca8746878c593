/*
 * Turns a stock count bill's detail lines into count task groups and count tasks, and audits count
 * bills. CreateTask picks a grouping level (warehouse, area or location) from the range's task
 * group type, or from its count dimension when no type is set, and loads the items and lots the
 * details refer to. CreateCountTaskGroupAndTaskData then builds one TaskGroup per group key and
 * one task data record per matching detail line. It saves the groups, creates the tasks and hands
 * them to allotment. For vertical store counts it also raises outbound instructs and shared
 * location locks. The audit methods run AuditSotckCount inside a "WMS" transaction scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Domain;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountController : DomainController
    {
        
        /// <summary>
        /// Returns one key-only StockCountDetail per distinct key combination. For example, details
        /// at (W1,A1,L1), (W1,A1,L2) and (W1,A2,L3) under Area grouping give two entries, (W1,A1)
        /// and (W1,A2). If the group type or dimension matches none of the cases, the list stays
        /// empty and no groups or tasks are created.
        /// </summary>
        private List<StockCountDetail> GetTaskGroup(StockCount bill, StockCountRange range)
        {
            var countDetails = new List<StockCountDetail>();
            if (range.TaskGroupType.HasValue)
            {
                switch (range.TaskGroupType)
                {
                    case CountTaskGroupType.Warehouse:
                        countDetails.AddRange(bill.StockCountDetailList.GroupBy(p => new {p.WarehouseId})
                            .Select(t => new StockCountDetail()
                            {
                                WarehouseId = t.Key.WarehouseId,
                            }).ToList());
                        break;
                    case CountTaskGroupType.Area:
                        countDetails.AddRange(bill.StockCountDetailList.GroupBy(p => new {p.WarehouseId,p.StorageAreaId})
                            .Select(t => new StockCountDetail()
                            {
                                WarehouseId = t.Key.WarehouseId,
                                StorageAreaId = t.Key.StorageAreaId
                            }).ToList());
                        break;
                    case CountTaskGroupType.Location:
                        countDetails.AddRange(bill.StockCountDetailList.GroupBy(p => new {p.WarehouseId,p.StorageAreaId,p.StorageLocationId})
                            .Select(t => new StockCountDetail()
                            {
                                WarehouseId = t.Key.WarehouseId,
                                StorageAreaId = t.Key.StorageAreaId,
                                StorageLocationId = t.Key.StorageLocationId,
                            }).ToList());
                        break;
                }
            }
            else
            {
                // Without an explicit task group type, the count dimension decides: WHLot groups
                // like Warehouse, and AreaSUKU and LocationSKU group like Location.
                switch (range.CountDimension)
                {
                    case CountDimension.WHLot:
                    case CountDimension.Warehouse:
                        countDetails.AddRange(bill.StockCountDetailList.GroupBy(p => new {p.WarehouseId})
                            .Select(t => new StockCountDetail()
                            {WarehouseId = t.Key.WarehouseId}).ToList());
                        break;
                    case CountDimension.Area:
                        countDetails.AddRange(bill.StockCountDetailList.GroupBy(p => new {p.WarehouseId,p.StorageAreaId})
                            .Select(t => new StockCountDetail()
                            {
                                WarehouseId = t.Key.WarehouseId,
                                StorageAreaId = t.Key.StorageAreaId
                            }).ToList());
                        break;
                    case CountDimension.AreaSUKU:
                    case CountDimension.Location:
                    case CountDimension.LocationSKU:
                        countDetails.AddRange(bill.StockCountDetailList.GroupBy(p => new {p.WarehouseId,p.StorageAreaId,p.StorageLocationId})
                            .Select(t => new StockCountDetail()
                            {
                                WarehouseId = t.Key.WarehouseId,
                                StorageAreaId = t.Key.StorageAreaId,
                                StorageLocationId = t.Key.StorageLocationId,
                            }).ToList());
                        break;
                }
            }
            return countDetails;
        }

        /// <summary>
        /// Collects the ids of the given tasks, which the caller passes for a single source
        /// location. The route check runs once per distinct source location code. The dictionary
        /// remembers checked codes, so later tasks on the same code are only added.
        /// </summary>
        private List<double> GetInstructTask(StockCountRange range, List<TaskManagement> locTasks)
        {
            var routewayController = AppRuntime.Service.Resolve<RouteController>();
            var taskIds = new List<double>();
            var routewayStationDic = new Dictionary<string, string>();
            foreach (var task in locTasks)
            {
                if (routewayStationDic.ContainsKey(task.SuggestFromLoc.Code))
                {
                    taskIds.Add(task.Id);
                    continue;
                }

                // A location with no positive routeway id cannot be routed to a station, so the
                // whole call fails instead of skipping that task.
                if (task.SuggestFromLoc.RoutewayId <= 0)
                {
                    throw new ValidationException("立库库位[{0}]未维护巷道".L10nFormat(task.SuggestFromLoc.Code));
                }

                routewayController.CheckRoute(task.SuggestFromLoc.Routeway.Code, range.StationGroup);
                routewayStationDic.Add(task.SuggestFromLoc.Code, range.StationGroup);
                taskIds.Add(task.Id);
            }

            return taskIds;
        }

        /// <summary>
        /// Creates one outbound instruct per automated-storage source location found among the
        /// tasks and share-locks that location. It does nothing for an empty task list or a scene
        /// other than VerticalStoreCount.
        /// </summary>
        private void CreateCountInstruct(StockCount bill, StockCountRange range, EntityList<TaskManagement> tasks)
        {
            if (!tasks.Any())
            {
                return;
            }

            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var instructInterface = AppRuntime.Service.Resolve<IInstruct>();
            if (bill.SceneType != SceneType.VerticalStoreCount)
            {
                return;
            }

            // An instruct needs a destination station group, so a missing one rejects the request.
            if (range.StationGroup.IsNullOrEmpty())
                throw new ValidationException("创建盘点指令失败，盘点站台组不存在".L10N());
            // Tasks without a positive suggested source location are left out, so they never get
            // an instruct.
            var locationIds = tasks.Where(p => p.SuggestFromLocId > 0).Select(p => p.SuggestFromLocId.Value).Distinct()
                .ToList();
            var fetching = new EagerLoadOptions();
            fetching.LoadWith(StorageLocation.AreaProperty);
            var locations = warehouseController.GetStorageLocations(locationIds, fetching);
            // Only automated-storage locations get instructs; tasks on other locations are left as
            // they are.
            var insLocations = locations.Where(p => p.IsAutomatedStorage).ToList();
            foreach (var loc in insLocations)
            {
                if (!loc.RoutewayId.HasValue)
                    throw new ValidationException("立库库位[{0}]没有维护巷道".L10nFormat(loc.Code));
                var locTasks = tasks.Where(p => p.SuggestFromLocId == loc.Id).ToList();
                var taskIds = GetInstructTask(range, locTasks);
                if (!taskIds.Any())
                    continue;
                // The LPN and location code for the instruct come from the first of the location's
                // tasks, and the instruct carries every task id for that location.
                var task = locTasks.FirstOrDefault(p => taskIds.Contains(p.Id));
                instructInterface.CreateInstruct(loc.WarehouseId, task.SuggestFromLpn, task.SuggestFromLoc.Code,
                    range.StationGroup, InstructType.Outbound, taskIds);
                // When the location has depth above 0 or is the maximum depth, the slot in the
                // same routeway, row, layer and column at Depth - 1 is also share-locked. For
                // example, a location at depth 2 also locks its depth-1 neighbour.
                warehouseController.UpdateLocationLock(loc.Id, isSharedLock: true);
                // 处理同组立体库深度锁
                if (loc.Depth > 0 || loc.IsMaxDepth)
                    warehouseController.UpdateLocationLock(loc.RoutewayId, loc.RowNo, loc.LayerNo, loc.ColumnNo,
                        loc.Depth - 1, isSharedLock: true);
            }
        }

        /// <summary>
        /// A null bill or a bill with no detail lines creates nothing. Item and lot lookups are
        /// built once here so each detail line can resolve them by id without further queries.
        /// </summary>
        public virtual void CreateTask(StockCount bill, StockCountRange range)
        {
            if (bill == null)
                return;
            var itemController = AppRuntime.Service.Resolve<ItemController>();
            var lotController = AppRuntime.Service.Resolve<LotController>();
            // 生成盘点任务组数据
            var groupTaskDtl = GetTaskGroup(bill, range);
            var dtlList = bill.StockCountDetailList;
            if (!dtlList.Any())
                return;
            var itemIds = dtlList.Where(p => p.ItemId > 0).Select(p => p.ItemId).Distinct().ToList();
            var itemList = itemController.GetItemList(itemIds)
                .ToDictionary(x => x.Id, x => x);
            var lotIds = dtlList.Where(p => p.LotId.HasValue).Select(p => p.LotId.Value).Distinct().ToList();
            var lots = lotController.GetLots(lotIds).ToDictionary(x => x.Id, x => x);
            CreateCountTaskGroupAndTaskData(bill, dtlList, range, groupTaskDtl, itemList, lots);
        }

        /// <summary>
        /// Pairs each group key with the detail lines that belong to it, in the same order as
        /// groupTaskDtl. Group numbers are fetched in one batch sized to the group count and taken
        /// in sequence through index.
        /// </summary>
        private void CreateCountTaskGroupAndTaskData(StockCount bill, EntityList<StockCountDetail> dtlList, StockCountRange range,
            List<StockCountDetail> groupTaskDtl, Dictionary<double, Item> itemDic, Dictionary<double, Lot> lotDic)
        {
            var taskController = AppRuntime.Service.Resolve<CountTaskController>();
            var taskGroupController = AppRuntime.Service.Resolve<TaskGroupController>();
            var countGroups = new EntityList<TaskGroup>();
            var countGroupNos =
                taskGroupController.GetTaskGroupNos(groupTaskDtl.Count);
            var index = 0;
            var detailList = new List<StockCountDetail>();
            var taskCollectList = new List<TaskCollectData>();
            foreach (var groupDtl in groupTaskDtl)
            {
                // 根据组类型查找需要生成的单据行		
                if (range.TaskGroupType.HasValue)
                {
                    // Detail lines with ItemId of 0 or less are excluded from tasks even though
                    // they helped form the group keys, so a group can end up with no tasks.
                    // Location grouping here matches on warehouse and location only, not on area.
                    switch (range.TaskGroupType)
                    {
                        case CountTaskGroupType.Warehouse:
                            detailList = dtlList
                                .Where(p => p.WarehouseId == groupDtl.WarehouseId && p.ItemId > 0).ToList();
                            break;
                        case CountTaskGroupType.Area:
                            detailList = dtlList.Where(p =>
                                p.WarehouseId == groupDtl.WarehouseId && p.StorageAreaId == groupDtl.StorageAreaId &&
                                p.ItemId > 0).ToList();
                            break;
                        case CountTaskGroupType.Location:
                            detailList = dtlList.Where(p =>
                                p.WarehouseId == groupDtl.WarehouseId &&
                                p.StorageLocationId == groupDtl.StorageLocationId &&
                                p.ItemId > 0).ToList();
                            break;
                    }
                }
                else
                {
                    switch (range.CountDimension)
                    {
                        case CountDimension.WHLot:
                        case CountDimension.Warehouse:
                            detailList = dtlList
                                .Where(p => p.WarehouseId == groupDtl.WarehouseId && p.ItemId > 0).ToList();
                            break;
                        case CountDimension.Area:
                            detailList = dtlList.Where(p =>
                                p.WarehouseId == groupDtl.WarehouseId && p.StorageAreaId == groupDtl.StorageAreaId &&
                                p.ItemId > 0).ToList();
                            break;
                        case CountDimension.AreaSUKU:
                        case CountDimension.LocationSKU:
                        case CountDimension.Location:
                            detailList = dtlList.Where(p =>
                                p.WarehouseId == groupDtl.WarehouseId && p.StorageLocationId == groupDtl.StorageLocationId &&
                                p.ItemId > 0).ToList();
                            break;
                    }
                }
                // 生成对应的组和任务
                var group = new TaskGroup
                {
                    No = countGroupNos[index],
                    BillId = bill.Id,
                    BillNo = bill.No,
                    ReleaseDate = bill.ReleaseDate ?? DateTime.Now,
                    WarehouseId = groupDtl.WarehouseId,
                    StorageAreaId = groupDtl.StorageAreaId,
                    StorageLocationId = groupDtl.StorageLocationId,
                    CountDimension = range.CountDimension,
                    OrderType = bill.OrderType,
                };
                // The id is generated before saving because each task data record copies group.Id
                // as its TaskGroupId.
                group.GenerateId();
                countGroups.Add(group);
                index++;
                foreach (var countDtl in detailList)
                {
                    // A detail with no StorageLocation passes this check, because both
                    // null-conditional comparisons yield a result that is not true.
                    if (countDtl.StorageLocation?.IsOutLock != true && countDtl.StorageLocation?.IsCountLock != true)
                    {
                        taskCollectList.Add(GenerateTaskData(bill, countDtl, group, itemDic, lotDic));
                    }
                    else
                    {
                        AppRuntime.Logger.Info(string.Format("盘点单[{0}]明细行[{1}]库位出库锁=true或盘点锁=true，无法创建盘点任务",
                            bill.No, countDtl.LineNo));
                    }
                }
            }

            // Groups are saved even when no task data was collected, so empty groups can be
            // persisted.
            BulkSaver.Save(countGroups);
            // 按照条件生成盘点任务
            if (taskCollectList.Count > 0)
            {
                // Tasks are created synchronously. Allotment rules are handed to
                // AsyncHelper.InvokeSafe rather than being called directly, and instruct creation
                // below uses the returned task list.
                var tasks = taskController.CreateTaskStockCount(taskCollectList);
                AsyncHelper.InvokeSafe(() => AppRuntime.Service.Resolve<TaskController>().
                        ExecuteTaskAllotRule(tasks)
                    , null);
                if (bill.SceneType == SceneType.VerticalStoreCount)//立库盘点出库
                {
                    CreateCountInstruct(bill, range, tasks);
                }
            }
        }
        /// <summary>
        /// 创建盘点任务数据
        /// </summary>
        /// <param name="bill">盘点单</param>
        /// <param name="countDtl">盘点单明细</param>
        /// <param name="taskGroup">盘点任务组</param>
        /// <param name="itemDic">商品数据字典</param>
        /// <param name="lotDic">批属性数据字典</param>
        private TaskCollectData GenerateTaskData(StockCount bill, StockCountDetail countDtl,
            TaskGroup taskGroup, Dictionary<double, Item> itemDic, Dictionary<double, Lot> lotDic)
        {
             // Builds one task data record for a single detail line. Item and lot are attached
             // only when found in the preloaded dictionaries, and an absent one stays unset
             // instead of throwing.
             var data = new TaskCollectData();
             CreateCountTaskBaseTransactionData(data, bill, countDtl);
             if (countDtl.ItemId > 0 && itemDic.ContainsKey(countDtl.ItemId))
             {
                 data.Item = itemDic[countDtl.ItemId];
             }

             if (countDtl.LotId.HasValue && lotDic.ContainsKey(countDtl.LotId.Value))
             {
                 data.Lot = lotDic[countDtl.LotId.Value];
             }

             data.FromWarehouseId = countDtl.WarehouseId;
             data.FromAreaId = countDtl.StorageAreaId;
             data.ReleaseDate = bill.ReleaseDate ?? DateTime.Now;
             data.operationType = OperationType.StockCount;
             // A detail with no storage location produces a transaction with FromLocationId 0. The
             // single transaction is keyed by the detail id, which ties the task back to its bill
             // line.
             var transaction = new StockTrans
                {
                    FromLocationId = countDtl.StorageLocationId ?? 0,
                    FromLpn = countDtl.Lpn,
                    Qty = countDtl.Qty,
                };
             var transactions = new Dictionary<double, StockTrans>();
             transactions.Add(countDtl.Id, transaction);
             data.StockTransList = transactions;
            // The presence check is on Operator, but the value added is OperatorId.Value, so the
            // two are expected to be set together.
            if (bill.Operator != null)
            {
                data.EmployeeIdList.Add(bill.OperatorId.Value);
            }
            data.TaskGroupId = taskGroup.Id;
            data.ItemExtProp = countDtl.ItemExtProp;
            data.ItemExtPropName = countDtl.ItemExtPropName;
             return data;
        }

        /// <summary>
        /// 创建盘点任务数据
        /// </summary>
        /// <param name="data">盘点任务数据</param>
        /// <param name="bill">盘点单</param>
        /// <param name="countDtl">盘点单明细</param>
        public virtual void CreateCountTaskBaseTransactionData(TaskCollectData data, StockCount bill,
            StockCountDetail countDtl)
        {
            // Copies bill-level and line-level identifiers into the base transaction data.
            // TaskLevel.Value throws InvalidOperationException when the bill has no task level, so
            // a task level is required before tasks are created.
            data.BaseTransactionData.OrderType = bill.OrderType;
            data.BaseTransactionData.TransactionType = TransactionType.StockCount;
            data.BaseTransactionData.BillId = bill.Id;
            data.BaseTransactionData.BillNo = bill.No;
            data.BaseTransactionData.BillDetailId = countDtl.Id;
            data.BaseTransactionData.BillDetailNo = countDtl.LineNo;
            data.BaseTransactionData.StorerCode = countDtl.StorerCode;
            data.BaseTransactionData.ProjectNo = countDtl.ProjectNo;
            data.BaseTransactionData.TaskNo = countDtl.TaskNo;            
            data.BaseTransactionData.OnhandState = countDtl.OnhandState;
            data.BaseTransactionData.TaskLevel = bill.TaskLevel.Value;
        }

        /// <summary>
        /// 审核盘点单
        /// </summary>
        public virtual void AuditStockCounts(List<double> stockCountIds)
        {
            var stockCounts = GetStockCounts(stockCountIds);
            if (!stockCounts.Any())
            {
                throw new ValidationException("提交的数据为空".L10N());
            }

            if (stockCounts.Any(p => p.State != StockCountState.New))
            {
                throw new ValidationException("提交的数据单据状态已经审核了".L10N());
            }
            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                stockCounts.ForEach(bill =>
                {
                    AuditSotckCount(bill);
                });
                ts.Complete();
            }
        }

        /// <summary>
        /// Loads the bill with its view properties and audits it in its own transaction. Unlike the
        /// batch method, it makes no empty or state check here, and it returns the loaded entity.
        /// </summary>
        public virtual StockCount AuditStockCount(double stockCountId)
        {
            var fetch = new EagerLoadOptions().LoadWithViewProperty();
            var stockCount = RF.GetById<StockCount>(stockCountId, fetch);
            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                AuditSotckCount(stockCount);
                ts.Complete();
            }
            return stockCount;
        }
    }
}
