/*
 * Completes move instructions for a pallet identified by its LPN, in one of two ways. When the
 * pallet reached a storage location, the move bill lines behind its tasks are completed and their
 * inventory transactions, task finishes, location locks and bill state are written in one pass.
 * Otherwise the pallet is treated as leaving its location: its inventory is moved to the storage
 * area's down transit location, the move details and allocated location-tracked serial numbers are
 * repointed there, the old source locations are unlocked, and the tasks are reopened so they can
 * be finished later from the transit location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.INV.Move;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using CYVIVO.Domain.Validation;
using System.Transactions;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    public class FinishMove : FinihsInstructStrategy
    {
        public FinishMove(double warehouseId, string lpn, string actualDestAddr)
           : base(warehouseId, lpn, actualDestAddr)
        {
        }

        /// <summary>
        /// Marks this strategy as handling move tasks.
        /// </summary>
        protected override Inventory.Task.OperationType OperationType { get; set; } = OperationType.Move;
        /// <summary>
        /// Entry point for a pallet that did not arrive at a storage location; it gathers onhand,
        /// item and serial-label data and then hands over to HandleFinishMoveLpnData.
        /// </summary>
        private void FinishMoveLpnTasks(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            var onhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            var pileController = AppRuntime.Service.Resolve<PileController>();
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            var processCommonController = AppRuntime.Service.Resolve<ProcessCommonController>();

            Pile pile = pileController.GetPile(lpn);
            // Keeps only tasks still in Create state whose bill number is contained in the pile's
            // BillNo, so tasks for other bills or already opened tasks are ignored.
            var moveTasks = tasks.Where(p => pile.BillNo.Contains(p.BillNo) && p.State == TaskState.Create).ToList();

            EntityList<LotLpnOnhand> onhands = onhandController.GetLotLpnOnhands(lpn, true);

            processCommonController.ValidateLpnOnhand(lpn, onhands, moveTasks);

            List<double> itemIDs = onhands.Select(p => p.ItemId).Distinct().ToList();
            // ToDictionary throws if the item data returns the same ItemId twice.
            Dictionary<double, ItemStockData> itemStockDataDict = itemExtController.GetItemStockData(itemIDs).ToDictionary(p => p.ItemId);
            var labelSns = packingLabelSnService.GetLabelSnLocationDatasByLpn(lpn);
            // The serial quantity check runs only when the LPN has label serial numbers; both
            // branches then do the same handling.
            if (labelSns.Any())
            {
                ValidateMoveLpnData(lpn, labelSns, onhands, itemStockDataDict);
                HandleFinishMoveLpnData(lpn, moveTasks, onhands, labelSns, itemStockDataDict);
            }
            else
            {
                HandleFinishMoveLpnData(lpn, moveTasks, onhands, labelSns, itemStockDataDict);
            }
        }

        /// <summary>
        /// Moves the LPN's inventory to the down transit location unless it is already there, then
        /// reopens the move tasks.
        /// </summary>
        private void HandleFinishMoveLpnData(string lpn, List<TaskManagement> moveTasks, EntityList<LotLpnOnhand> onhands, IList<LabelSnLocationData> labelSns, Dictionary<double, ItemStockData> itemStockDataDict)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var inventoryMoveController = AppRuntime.Service.Resolve<InventoryMoveController>();
            var invTransactionController = AppRuntime.Service.Resolve<InvTransactionController>();
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var processInstructController = AppRuntime.Service.Resolve<ProcessInstructController>();
            var onhandController = AppRuntime.Service.Resolve<InvOnhandController>();

            var moveTaskIds = moveTasks.Select(p => p.Id).ToList();
            List<double> invMoveIds = moveTasks.Select(p => p.BillDtlId).Distinct().ToList();
            var invCollectDatas = new List<InvCollectData>();
            var locIds = new List<double>();

            // The first onhand row decides the storage area and current location for the whole
            // LPN, so all rows are assumed to share them.
            var lotlpnOnhand = onhands.FirstOrDefault();

            var actualLocationId = lotlpnOnhand.StorageAreaId;
            var downTransitLocation = warehouseController.GetDownTransitLocation(actualLocationId);
            if (downTransitLocation == null)
            {
                throw new ValidationException("垛码:[{0}]所在的库区不存在下架过渡库位".L10nFormat(lpn));
            }
            // If the stock is already at the transit location, no transaction is posted and the
            // tasks are only reopened.
            if (lotlpnOnhand.StorageLocationId != downTransitLocation.Id)
            {
                EntityList<InventoryMoveDetail> invMoveDetails = inventoryMoveController.GetInventoryMoveDetails(invMoveIds);
                invMoveDetails.ForEach(invdtl =>
                {

                    // The collect data is built before the next lines change SourceLocationId,
                    // because it reads that field as the transaction's from location; swapping the
                    // order would post a move from the transit location to itself.
                    invCollectDatas.Add(InvMoveLpnInvCollectData(invdtl.InventoryMove, invdtl, lpn, downTransitLocation.Id));
                    if (!locIds.Contains(invdtl.SourceLocationId))
                    {
                        // Each old source location is recorded once so it can be unlocked after
                        // the move.
                        locIds.Add(invdtl.SourceLocationId);
                    }
                    invdtl.SourceLocationId = downTransitLocation.Id;

                });

                // Item ids of serial-numbered items tracked by location, keyed to themselves for
                // fast lookup.
                var locationItemIdDict = itemStockDataDict.Where(p => p.Value?.IsSerialNumber == true && p.Value.SerialModel == SerialModel.Location).Select(p => p.Key).ToDictionary(p => p);
                // Only allocated serials of those items follow the pallet to the transit location.
                var snList = labelSns.Where(p => p.SNState == SNState.Allocation && locationItemIdDict.ContainsKey(p.ItemId)).Select(p => p.Sn).ToList();
                if (snList.Any())
                {
                    packingLabelSnService.UpdatePackingLabelSns(snList, null, downTransitLocation.Id, string.Empty, false);
                }

                if (invCollectDatas.Any())
                {
                    // Posts one transaction per move detail, from its old source location to the
                    // transit location.
                    invTransactionController.InvTransaction(invCollectDatas);
                }

                // Reloads the onhand rows that the transaction created at the transit location.
                EntityList<LotLpnOnhand> newOnhands = onhandController.GetLotLpnOnhands(warehouseId: lotlpnOnhand.WarehouseId, locationId: downTransitLocation.Id, lpn: lpn);

                invMoveDetails.ForEach(p =>
                {
                    // Matches each detail to its new onhand row by all identifying fields;
                    // SourceLocationId already holds the transit id here, so only rows at the
                    // transit location can match.
                    var dr = newOnhands.FirstOrDefault(t => t.ItemId == p.ItemId
                    && t.LotId == p.LotId
                    && t.Lpn == p.SourceLpn
                    && t.StorageLocationId == p.SourceLocationId
                    && t.State == p.OnhandState
                    && t.StorerCode == p.StorerCode
                    && t.ProjectNo == p.ProjectNo
                    && t.TaskNo == p.TaskNo
                    && t.ItemExtProp == p.ItemExtProp);

                    if (dr == null)
                    {
                        // A detail with no matching row aborts the whole finish with a
                        // ValidationException naming the LPN.
                        throw new ValidationException("LPN:[{0}]未找到下架过渡库位库存".L10nFormat(lpn));
                    }
                    // Relinks the detail to the onhand row at the transit location.
                    p.LotLpnOnhandId = dr.Id;
                });

                RepositoryFactory.Save(invMoveDetails);
                if (locIds.Any())
                {
                    processInstructController.UpdateLpnLocationLock(locIds, false);
                }
                // Reopens the tasks and makes the transit location their suggested pick-up point.
                taskController.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Open)
                    .Set(p => p.SuggestFromLocId, downTransitLocation.Id)
                    .Where(p => moveTaskIds.Contains(p.Id));
                });
            }
            else
            {
                taskController.UpdateTasks(query =>
                {
                    query.Set(p => p.State, TaskState.Open)
                     .Where(p => moveTaskIds.Contains(p.Id));
                });
            }

        }

        /// <summary>
        /// Builds the transaction record for one move detail: same LPN and onhand state on both
        /// sides and the detail's full quantity, so only the location changes.
        /// </summary>
        private InvCollectData InvMoveLpnInvCollectData(InventoryMove inventoryMove, InventoryMoveDetail invdtl, string lpn, double toLocId)
        {
            var invCollectData = new InvCollectData();

            var stockTrans = new StockTrans()
            {
                FromLpn = lpn,
                FromLocationId = invdtl.SourceLocationId,
                FromOnhandState = invdtl.OnhandState,
                ToLpn = lpn,
                ToLocationId = toLocId,
                ToOnhandState = invdtl.OnhandState,
                Qty = invdtl.Qty,
            };

            var baseTransactionData = new BaseTransactionData
            {
                StorerCode = invdtl.StorerCode,
                BillNo = inventoryMove.No,
                BillId = inventoryMove.Id,
                BillDetailNo = invdtl.LineNo,
                BillDetailId = invdtl.Id,
                ProjectNo = invdtl.ProjectNo,
                TaskNo = invdtl.TaskNo,
                EmployeeNo = inventoryMove.Employee?.Code,
                TransactionType = TransactionType.WCSMove,
                OrderType = inventoryMove.OrderType,
                TransactionId = inventoryMove.TransactionId
            };

            invCollectData.baseTransactionData = baseTransactionData;
            invCollectData.item = invdtl.Item;
            invCollectData.lot = invdtl.Lot;
            invCollectData.stockTrans = stockTrans;
            // Both sides use allotted quantity, so the reserved stock moves as reserved; state
            // validation is turned off and the pile is not updated.
            invCollectData.isFromAllottedQty = true;
            invCollectData.isToAllottedQty = true;
            invCollectData.isValidateState = false;
            invCollectData.ItemExtProp = invdtl.ItemExtProp;
            invCollectData.ItemExtPropName = invdtl.ItemExtPropName;
            invCollectData.isNotCheckNone = true;
            invCollectData.IsUpdatePile = false;

            return invCollectData;
        }

        /// <summary>
        /// Checks that allocated serial quantity equals onhand quantity for location-tracked serial
        /// items only. Example: three allocated serials of quantity 1 against an onhand total of 3
        /// passes; against 5 it throws. Other items count on neither side.
        /// </summary>
        private void ValidateMoveLpnData(string lpn, IList<LabelSnLocationData> labelSns, EntityList<LotLpnOnhand> onhands, Dictionary<double, ItemStockData> itemStockDataDict)
        {
            var locationItemIdDict = itemStockDataDict.Where(p => p.Value?.IsSerialNumber == true && p.Value.SerialModel == SerialModel.Location).Select(p => p.Key).ToDictionary(p => p);
            decimal labelSnTotalQty = labelSns.Where(p => p.SNState == SNState.Allocation && locationItemIdDict.ContainsKey(p.ItemId)).Sum(p => p.Qty);
            decimal lotLpnOnhandTotalQty = onhands.Where(p => locationItemIdDict.ContainsKey(p.ItemId)).Sum(p => p.Qty);
            if (labelSnTotalQty != lotLpnOnhandTotalQty)
            {
                throw new ValidationException("垛码:[{0}]的序列号数量汇总:[{1}]不等于位置跟踪序列号物料的库存现有量汇总:[{2}]".L10nFormat(lpn, labelSnTotalQty, lotLpnOnhandTotalQty));
            }
        }

        /// <summary>
        /// Completes the move when the pallet reached a storage location: finishes the bill lines
        /// behind the tasks, posts their transactions and updates locks and bill state.
        /// </summary>
        private void FinishMoveInTasks(string lpn, List<TaskManagement> tasks, StorageLocation actualLocation)
        {

            var inventoryMoveController = AppRuntime.Service.Resolve<InventoryMoveController>();
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var invTransactionController = AppRuntime.Service.Resolve<InvTransactionController>();
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            var processCommonController = AppRuntime.Service.Resolve<ProcessCommonController>();

            var taskNos = tasks.Select(p => p.No).ToList();
            var invMoveIds = tasks.Select(p => p.BillId).Distinct().ToList();
            // All tasks must belong to one move bill; otherwise it throws, listing the task
            // numbers.
            if (invMoveIds.Count > 1)
            {
                throw new ValidationException("垛号[{0}]存在多个移动单[{1}]中".L10nFormat(lpn, String.Join(",", tasks.Select(p => p.No).Distinct().ToList())));
            }
            var loadOptions = new EagerLoadOptions();
            loadOptions.LoadWith(InventoryMove.InventoryMoveDetailListProperty);
            loadOptions.LoadWith(InventoryMoveDetail.LotProperty);
            loadOptions.LoadWith(InventoryMoveDetail.ItemProperty);
            // Loads the bill with its details, lots and items in one query, since each detail's
            // lot and item are needed below.
            var mainBill = inventoryMoveController.GetInventoryMove(invMoveIds.FirstOrDefault(), loadOptions);

            if (mainBill == null)
            {
                throw new ValidationException("任务[{0}]的单据号不存在移动单中".L10nFormat(String.Join(",", taskNos)));
            }
            var task = tasks.FirstOrDefault();
            var taskDtlIds = tasks.Select(p => p.BillDtlId).Distinct().ToList();
            // Only the bill lines referenced by these tasks are completed; other lines on the same
            // bill stay untouched.
            var invMoveDetails = mainBill.InventoryMoveDetailList.Where(p => taskDtlIds.Contains(p.Id)).ToList();
            var taskFinishDatas = new List<TaskFinishData>();
            var invCollectDatas = new List<InvCollectData>();
            var itemIDs = invMoveDetails.Select(p => p.ItemId).Distinct().ToList();
            var itemStockDataDict = itemExtController.GetItemStockData(itemIDs).ToDictionary(p => p.ItemId);
            IList<LabelSnLocationData> labelSns = null;

            // Serial labels are fetched only if some item is location-tracked; otherwise null is
            // passed on to CreateMoveDetailSns.
            if (itemStockDataDict != null && itemStockDataDict.Values.Any(p => p.IsSerialNumber.GetValueOrDefault() && p.SerialModel == SerialModel.Location))
            {
                labelSns = packingLabelSnService.GetLabelSnLocationDatasByLpn(lpn);
            }

            EntityList<StorageLocation> lockLocs = new EntityList<StorageLocation>();
            foreach (var invMoveDtl in invMoveDetails)
            {
                invMoveDtl.InvState = InvState.Complete;
                // The actual location where the pallet arrived becomes the target, whatever
                // location was planned.
                invMoveDtl.TargetLocation = actualLocation;
                invMoveDtl.TargetLpn = lpn;
                processCommonController.CreateMoveDetailSns(mainBill, invMoveDtl, labelSns, itemStockDataDict);
                // The first task is passed for every detail, and the shared lists collect
                // transaction and task-finish data.
                processCommonController.GetInvMoveCollectDatas(mainBill, invMoveDtl, task, invCollectDatas, taskFinishDatas, true);
                // Both source and target locations are gathered so UpdateLocLock can adjust their
                // locks.
                lockLocs.Add(invMoveDtl.SourceLocation);
                lockLocs.Add(invMoveDtl.TargetLocation);

            }
            if (taskFinishDatas.Count > 0)
            {
                taskController.FinishTask(taskFinishDatas);
            }

            // Tasks are finished first, then inventory is posted, then locks and bill state are
            // updated before the bill is saved.
            invTransactionController.InvTransaction(invCollectDatas);
            inventoryMoveController.UpdateLocLock(invMoveDetails, lockLocs);
            inventoryMoveController.UpdateInventoryMoveState(mainBill);
            RepositoryFactory.Save(mainBill);

        }

        /// <summary>
        /// Pallet arrived at a storage location: complete the move bill lines.
        /// </summary>
        protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
        {
            FinishMoveInTasks(lpn, tasks, actualLoc);
        }

        /// <summary>
        /// Pallet went elsewhere: move its stock to the transit location and reopen the tasks.
        /// </summary>
        protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            FinishMoveLpnTasks(lpn, tasks, actualDestAddr);
        }
    }
}
