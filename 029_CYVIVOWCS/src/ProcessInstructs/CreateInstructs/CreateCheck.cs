/*
 * Creates the return-to-storage work for a pallet after its stock count (check) task has finished
 * or been closed. The base class's HandleInstruct passes the pallet's tasks to CreateInstruct,
 * which keeps the finished or closed Check tasks and hands them to CreateCountBlackInstruct. That
 * method loads the single stock count bill behind those tasks and checks that the pallet's on-hand
 * stock is free. It then picks a destination: a recommended location or station, or the location
 * the task came from. Finally it builds one BackCheck task per on-hand row through
 * getTaskCollectData, saves them, and issues one instruct carrying all the new task ids.
 */
using Newtonsoft.Json;

using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WCS.Commom;
using CYVIVO.WCS.Commom.Datas;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.Labels;

using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.CreateInstructs
{
    /// <summary>
    /// 盘点黑箱作业实现
    /// </summary>
    public class CreateCheck : CreateInstructStrategy
    {
        /// <summary>
        /// 创建盘点黑箱作业
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="lpn"></param>
        /// <param name="startAddr"></param>
        /// <param name="pile"></param>
        public CreateCheck(double warehouseId, string lpn, string startAddr, Pile pile) : base(warehouseId, lpn, startAddr, pile) { }

        /// <summary>
        /// Check selects the tasks this class works on and names the operation in the error text.
        /// The tasks it creates carry BackCheck instead (see getTaskCollectData).
        /// </summary>
        protected override OperationType OperationType { get; set; } = OperationType.Check;

        /// <summary>
        /// 获取任务执行库存数据
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="task"></param>
        /// <param name="onhands"></param>
        /// <param name="startAddr"></param>
        /// <returns></returns>
        private List<TaskCollectData> getTaskCollectData(string lpn,
                                                    TaskManagement task,
                                                    EntityList<LotLpnOnhand> onhands,
                                                    string startAddr,
                                                    StockCount stockCount, StorageLocation toLoc)
        {
            // Builds one task record per on-hand row of the pallet, so an empty onhands gives an
            // empty list, which the caller rejects. Every record shares the task, bill and station
            // data, while its item, lot, owner, project and state come from its own row.
            List<TaskCollectData> list = new List<TaskCollectData>();
            foreach (var onhand in onhands)
            {
                // Each record gets its own dictionary holding a single transfer under key 0, so no
                // two records share a transfer entry.
                Dictionary<double, StockTrans>@stockTransList = new();
                // The transfer keeps the row's state and moves its full Qty onto the pallet code
                // passed in. By default it stays at the row's own location.
                StockTrans stockTrans = new StockTrans()
                {
                    FromLpn = onhand.Lpn,
                    FromLocationId = onhand.StorageLocationId,
                    FromOnhandState = onhand.State,
                    ToLpn = lpn,
                    ToLocationId = onhand.StorageLocationId,
                    ToOnhandState = onhand.State,
                    Qty = onhand.Qty
                };
                // toLoc is null when the chosen destination is a station or station group, and
                // then the transfer keeps the row's location id.
                if (toLoc is not null)
                {
                    stockTrans.ToLocationId = toLoc.Id;
                }
                stockTransList.Add(0, stockTrans);

                var stockCountData = new TaskCollectData();
                stockCountData.BaseTransactionData.OrderType = task.OrderType;
                stockCountData.BaseTransactionData.TransactionId = task.TransactionId;
                stockCountData.BaseTransactionData.TransactionType = TransactionType.StockCountBalck;
                stockCountData.BaseTransactionData.BillId = stockCount.Id;
                stockCountData.BaseTransactionData.BillNo = stockCount.No;
                stockCountData.BaseTransactionData.TaskLevel = TaskLevel.Residue;
                stockCountData.BaseTransactionData.StorerCode = onhand.StorerCode;
                stockCountData.BaseTransactionData.ProjectNo = onhand.ProjectNo;
                stockCountData.BaseTransactionData.TaskNo = onhand.TaskNo;
                stockCountData.BaseTransactionData.OnhandState = onhand.State;
                stockCountData.BaseTransactionData.Remark = string.Format("盘点单[{0}]进行回库", stockCount.No);
                stockCountData.BaseTransactionData.RelationOrderNo = task.BillNo;
                stockCountData.EmployeeIdList.Add(AppRuntime.IdentityId);
                stockCountData.operationType = OperationType.BackCheck;
                stockCountData.StockTransList = stockTransList;
                stockCountData.Item = onhand.Item;
                stockCountData.Lot = onhand.Lot;
                stockCountData.ItemExtProp = onhand.ItemExtProp;
                stockCountData.ItemExtPropName = onhand.ItemExtPropName;
                // New tasks start released, with the start address as both the suggested and the
                // actual source station.
                stockCountData.TaskState = TaskState.Release;
                stockCountData.SuggestFromStation = startAddr;
                stockCountData.ActualFromStation = startAddr;
                list.Add(stockCountData);
            }
            return list;
        }

        /// <summary>
        /// 回退 -- 创建盘点黑箱作业
        /// </summary>
        /// <param name="tasks"></param>
        private void CreateCountBlackInstruct(string lpn, string startAddr, List<TaskManagement> tasks, InstructRequestData instructData = null)
        {
            StockCountController stockCountController = AppRuntime.Service.Resolve<StockCountController>();
            InvOnhandController invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            // Through HandleInstruct this early return is not reached, because GetOperationTasks
            // throws on an empty selection before this method is called.
            if (!tasks.Any())
            {
                //没有任务需要生成指令.
                return;
            }
            // All tasks must belong to one stock count bill. The bill ids are looked up, and
            // finding more than one bill is an error listing their distinct numbers joined by
            // commas.
            List<double> billIds = tasks.Select(p => p.BillId).ToList();
            var stockCounts = stockCountController.GetStockCounts(billIds);
            if (stockCounts.Count > 1)
            {
                IEnumerable<string> billNos = stockCounts.Select(p => p.No).Distinct();
                throw new ValidationException("垛号[{0}]存在多个盘点单[{1}]中".L10nFormat(lpn, string.Join(",", billNos)));
            }
            StockCount stockCount = stockCounts.FirstOrDefault();
            //如果盘点单为完工状态，需要报错.
            if (stockCount.State == CountState.Finish)
            {
                throw new ValidationException("垛号[{0}]对应的盘点单[{1}]的状态为完工状态，创建任务和指令失败".L10nFormat(lpn, stockCount.No));
            }
            // Only the first range of the bill decides how the destination is chosen.
            StockCountRange stockCountRange = stockCounts.SelectMany(p => p.StockCountRangeList).FirstOrDefault();
            // The first task supplies the order data, the source warehouse and the fallback
            // destination for every new record.
            var task = tasks.FirstOrDefault();

            var eagerLoadOption = new EagerLoadOptions();
            eagerLoadOption.LoadWith(LotLpnOnhand.LotProperty);
            eagerLoadOption.LoadWithViewProperty();
            double warehouseId = task.SuggestFromLoc.WarehouseId;
            var lpns = new List<string> { lpn };
            // Stock is read for this pallet only, in the warehouse of the first task's suggested
            // source location, with lot and view properties loaded.
            EntityList<LotLpnOnhand> onhands = invOnhandController.GetLotLpnOnHands(warehouseId, lpns, eagerLoadOption);
            //校验库存是否可用
            if (!onhands.Any())
            {
                throw new ValidationException("垛号[{0}]库存不存在或不可用".L10nFormat(lpn));
            }
            // Any row with allotted or frozen quantity blocks the whole pallet. For example, a row
            // with 0 allotted and 2 frozen sums to 2 and throws.
            if (onhands.Any(p => p.AllottedQty + p.FreezingQty > 0))
            {
                throw new ValidationException("垛号[{0}]库存已分配或冻结".L10nFormat(lpn));
            }

            StorageLocation toLoc = null;
            DataEntity toBin = null;
            // With AutoRecommend, the destination comes from ProcessCommonController.GetTaskLoc
            // and may be a storage location, a station or a station group. Any other claim sends
            // the pallet back to the location the first task suggested as its source.
            if (stockCountRange.BackLibraryClaim == BackLibraryClaim.AutoRecommend)
            {
                toBin = AppRuntime.Service.Resolve<ProcessCommonController>().GetTaskLoc(tasks, startAddr, instructData);
                if (toBin is null)
                {
                    throw new ValidationException("垛号[{0}]没有可推荐的搬运目的地址".L10nFormat(lpn));
                }
                else if (toBin is StorageLocation)
                {
                    toLoc = toBin as StorageLocation;
                }
            }
            else
            {
                toLoc = task.SuggestFromLoc;
            }


            List<TaskCollectData> taskCollectDatas = getTaskCollectData(lpn,
                           task, onhands, startAddr, stockCount, toLoc);

            if (!taskCollectDatas.Any())
            {
                throw new ValidationException("盘点单[{0}]回库创建任务失败，没有可用任务".L10nFormat(stockCount.No));
            }
            TaskController taskController = AppRuntime.Service.Resolve<TaskController>();
            WcsCommonController wcsCommonController = AppRuntime.Service.Resolve<WcsCommonController>();
            // Tasks are saved before the instruct is created so that their ids can be attached to
            // it.
            var result = taskController.CreateTask(taskCollectDatas);
            var taskIds = result.Select(p => p.Id).ToList();
            // A storage location destination gives an IN instruct. A station or station group
            // gives a STATION_MOVE instruct addressed by its own warehouse and code.
            if (toLoc is not null)
            {
                wcsCommonController.CreateInstruct(lpn, startAddr, toLoc, InstructType.IN, taskIds);
            }
            else
            {
                if (toBin is Station)
                {
                    var station = toBin as Station;
                    wcsCommonController.CreateInstruct(station.WarehouseId, lpn, startAddr, station.Code, InstructType.STATION_MOVE, taskIds);
                }
                if (toBin is StationGroup)
                {
                    var stationGroup = toBin as StationGroup;
                    wcsCommonController.CreateInstruct(stationGroup.WarehouseId, lpn, startAddr, stationGroup.Code, InstructType.STATION_MOVE, taskIds);
                }
            }
        }

        protected override List<TaskManagement> GetOperationTasks(List<TaskManagement> lpnTasks)
        {
            // Only Check tasks in the Finish or Closed state qualify. If none do, the request
            // fails with an error naming the pallet and the operation type.
            var tasks = lpnTasks.Where(p => p.OperationType == OperationType && (p.State == TaskState.Finish || p.State == TaskState.Closed)).ToList();
            if (!tasks.Any())
            {
                throw new ValidationException("垛号[{0}]下不存在操作类型为[{1}]，状态为“完成、关闭”的任务"
                    .L10nFormat(Lpn, OperationType.ToLabel()));
            }
            return tasks;
        }

        protected override void CreateInstruct(string lpn, string startAddr, List<TaskManagement> tasks, InstructRequestData instructData = null)
        {
            // HandleInstruct has already passed the list through GetOperationTasks, so filtering
            // again yields the same tasks.
            var isWarehouseCheckTasks = GetOperationTasks(tasks);
            CreateCountBlackInstruct(lpn, startAddr, isWarehouseCheckTasks, instructData);
        }
    }
}
