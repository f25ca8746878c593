/*
 * Completes allocation instructions for one pallet code, in one of two directions. When the pallet
 * reaches a destination that is not a storage location, FinishToOtherInstruct checks the tasks'
 * from-warehouse and takes the outbound path. FinishAllotTasks selects the matching tasks and
 * validates on-hand stock and picking. HandleAllotDetailData then stamps each allocation detail,
 * creates SN rows through CreateAllotDetailSns and AssignAllocateDtlLabelSns, saves, unlocks the
 * source locations and posts the bill. When the pallet reaches a storage location,
 * FinishToLocInstruct checks the to-warehouse, and FinishAllotInTasks posts the inbound side and
 * unlocks the cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Labels;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;
namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    /// <summary>
    /// 调拨完成
    /// </summary>
    public class FinishAllot : FinihsInstructStrategy
    {
        protected override OperationType OperationType { get; set; } = OperationType.AllocateOut;

        public FinishAllot(double warehouseId, string lpn, string actualDestAddr) : base(warehouseId, lpn, actualDestAddr)
        {


        }
        /// <summary>
        /// 调拨出库完成
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="tasks"></param>
        private void FinishAllotTasks(string lpn, List<TaskManagement> tasks)
        {
            var invService = AppRuntime.Service.Resolve<InvOnhandController>();
            var processCommonService = AppRuntime.Service.Resolve<ProcessCommonController>();
            // Only Submitted AllocateOut tasks whose suggested source pallet equals lpn are
            // handled. If none match, completion is rejected before any on-hand stock is read.
            var filterTasks = tasks.Where(p => p.SuggestFromLpn == lpn && p.State == TaskState.Submitted && p.OperationType == OperationType.AllocateOut).ToList();
            if (!filterTasks.Any())
            {
                throw new ValidationException(StringExtension.L10nFormat("垛码:[{0}]未找到符合条件的任务", lpn));
            }
            //获取垛码库存信息
            var lpnOnHands = invService.GetLotLpnOnhands(lpn, true);
            //校验状态
            processCommonService.ValidateLpnOnhand(lpn, lpnOnHands, filterTasks);
            //校验拣货完成
            var sns = processCommonService.ValidatePickFinish(lpn, filterTasks);
            //处理相关明细
            HandleAllotDetailData(lpn, filterTasks, sns);
        }
        /// <summary>
        /// 处理调拨单明细
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="allotTasks"></param>
        private void HandleAllotDetailData(string lpn, List<TaskManagement> allotTasks, IList<LabelSnLocationData> labelSns)
        {
            var allotService = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var warehouseService = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            var itemExtService = AppRuntime.Service.Resolve<ItemExtController>();
            var processInstructService = AppRuntime.Service.Resolve<ProcessInstructController>();
            //获取拣货仓地址
            var pickfromWhIds = allotTasks.Where(p => p.FromWarehouseId.HasValue).Select(p => p.FromWarehouseId.Value).Distinct().ToList();
            // ToDictionary throws if the service returns two locations for one warehouse id.
            // Warehouses of tasks without a FromWarehouseId get no entry.
            var pickToLocDict = warehouseService.GetPickToStorageLocation(pickfromWhIds).ToDictionary(p => p.WarehouseId);
            //获取暂存仓地址
            var stageToWhIds = allotTasks.Where(p => p.ToWarehouseId.HasValue).Select(p => p.ToWarehouseId.Value).Distinct().ToList();
            var stageLocDict = warehouseService.GetStageStorageLocations(stageToWhIds).ToDictionary(p => p.WarehouseId);
            // Every task must carry an ItemId, because .Value throws otherwise; unlike
            // FinishAllotInTasks, tasks are not filtered on HasValue here.
            var itemIds = allotTasks.Select(p => p.ItemId.Value).Distinct().ToList();
            var itemStockDataDict = itemExtService.GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            var invBillDtlIds = allotTasks.Select(p => p.BillDtlId).Distinct().ToList();
            var allotDetails = allotService.GetInventoryAllocateDetails(invBillDtlIds);
            if (!allotDetails.Any())
            {
                throw new ValidationException(StringExtension.L10nFormat("垛码:[{0}]未找到符合条件的调拨明细", lpn));
            }

            // The first detail's bill is used for every detail: it supplies the SN-bearing detail
            // ids, the bill id on new SN rows and the bill that is posted at the end.
            var billDtl = allotDetails.FirstOrDefault().InventoryAllocate;
            //获取调拨单有SN检验的调拨明细Ids
            var hasSnDtlIds = allotService.GetHasSnAllocateDtlIds(billDtl.Id);
            var allocateSns = new EntityList<InventoryAllocateSn>();
            var locIds = new List<double>();
            var dtlSnDic = new Dictionary<double, double>();
            // Details still being assigned without confirmation, and canceled ones, are left
            // untouched but are still saved below. Ascending AssignQty lets smaller lines claim
            // SNs first; for example, a line of 2 picks from the shared label SNs before a line of
            // 10.
            var waitToAllocateDetails = allotDetails.Where(p => !p.IsUnconfirmAssigning && p.AllocateState != AllocateState.Canceled).OrderBy(p => p.AssignQty).ToList();
            waitToAllocateDetails.ForEach(invdtl =>
            {
                //设置指定容器，否则回传时候，验证回传容器会失败
                invdtl.TargetLpn = lpn;
                //指定目标地址
                if (!invdtl.TargetLocationId.HasValue && invdtl.InvAllocateOrderType == CYVIVO.Core.Enums.OrderType.PickAllocate)
                {
                    // The indexer throws KeyNotFoundException if the detail's source warehouse has
                    // no entry in pickToLocDict. An existing TargetLocationId is never
                    // overwritten.
                    invdtl.TargetLocationId = pickToLocDict[invdtl.SourceWarehouseId].Id;
                }
                if (!invdtl.TargetLocationId.HasValue && invdtl.InvAllocateOrderType == CYVIVO.Core.Enums.OrderType.StageAllocate)
                {
                    // Same rule for stage allocations, keyed by the detail's target warehouse in
                    // stageLocDict.
                    invdtl.TargetLocationId = stageLocDict[invdtl.TargetWarehouseId].Id;
                }
                invdtl.FinishById = AppRuntime.IdentityId;
                invdtl.FinishDate = DateTime.Now;

                invdtl.IsCarrying = false;
                // SN rows are created only when the pallet has label SNs and the detail has no SN
                // records yet, so a detail that already has SNs is not given a second set.
                if (labelSns.Any() && !hasSnDtlIds.Any(p => p == invdtl.Id))
                {
                    // allocateSns and dtlSnDic are shared across all details in this loop, so SNs
                    // already recorded in dtlSnDic are not matched again for a later line.
                    CreateAllotDetailSns(billDtl, invdtl, allocateSns, labelSns, itemStockDataDict, dtlSnDic);
                }
                // Keeps each source location once, so the lock release below touches each location
                // only once.
                if (!locIds.Contains(invdtl.SourceStorageLocationId))
                {
                    locIds.Add(invdtl.SourceStorageLocationId);
                }
            });
            // Details are saved before the SN rows, the location unlock and the bill posting that
            // follow.
            RepositoryFactory.Save(allotDetails);
            if (allocateSns.Any())
            {
                RepositoryFactory.Save(allocateSns);
            }
            if (locIds.Any())
            {
                processInstructService.UpdateLpnLocationLock(locIds, false);
            }
            // Posts inventory only for the detail ids taken from the tasks, not for every detail
            // on the bill.
            allotService.HandleInvDetailExecuteData(billDtl, invBillDtlIds, itemStockDataDict, false);
        }
        /// <summary>
        /// 分配调拨明细行对应容器标签的sn
        /// </summary>
        /// <param name="invdtl"></param>
        /// <param name="labelSns"></param>
        private IList<LabelSnLocationData> AssignAllocateDtlLabelSns(InventoryAllocateDetail invdtl, IList<LabelSnLocationData> labelSns, Dictionary<double, double> snDtlDic)
        {
            var processService = AppRuntime.Service.Resolve<ProcessCommonController>();
            // An SN qualifies only if its Id is not already a key in snDtlDic and it matches the
            // detail on item, lot, extended property, source location, pallet, on-hand state,
            // storer, project and task number.
            var matchSns = labelSns.Where(t => !snDtlDic.ContainsKey(t.Id)
                    && t.ItemId == invdtl.ItemId
                    && t.Lot == invdtl.LotCode
                    && t.ItemExtPropName == invdtl.ItemExtPropName
                    && t.StorageLocationId == invdtl.SourceStorageLocationId
                    && t.Lpn == invdtl.Lpn
                    && t.OnhandState == invdtl.LotLpnOnhandState
                    && t.StorerCode == invdtl.LotLpnOnhandStorerCode
                    && t.ProjectNo == invdtl.LotLpnOnhandProjectNo
                    && t.TaskNo == invdtl.LotLpnOnhandTaskNo)
                .OrderByDescending(p => p.Qty).ToList();
            // The candidates are ordered by descending Qty, so larger SN quantities are offered
            // first against invdtl.AssignQty.
            var assignSns = processService.AssignDtlPackingLabelSns(invdtl.Id, invdtl.AssignQty, matchSns, snDtlDic);
            return assignSns;
        }
        /// <summary>
        /// 调拨出库时创建调拨的近码
        /// </summary>
        /// <param name="invdtl"></param>
        /// <param name="labelSn"></param>
        private void CreateAllotDetailSns(InventoryAllocate bill, InventoryAllocateDetail invdtl, EntityList<InventoryAllocateSn> allotSns, IList<LabelSnLocationData> labelSns, Dictionary<double, ItemStockData> itemStockDataDict, Dictionary<double, double> snDtlDic)
        {
            var packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var itemExtService = AppRuntime.Service.Resolve<ItemExtController>();
            // Items for which CheckIsLocation returns false get no SN rows and no label update.
            if (itemExtService.CheckIsLocation(itemStockDataDict, invdtl.ItemId))
            {
                var assignSns = AssignAllocateDtlLabelSns(invdtl, labelSns, snDtlDic);
                // A detail that gets no matching SN aborts the whole completion, naming its line
                // number.
                if (!assignSns.Any())
                {
                    throw new ValidationException(StringExtension.L10nFormat("明细行[{0}]无法分配到匹配序列号", invdtl.LineNo));
                }
                assignSns.ForEach(t =>
                {
                    allotSns.Add(new InventoryAllocateSn()
                    {
                        LineNo = invdtl.LineNo,
                        SN = t.Sn,
                        ItemId = t.ItemId,
                        InventoryAllocateId = bill.Id,
                        InventoryAllocateDetailId = invdtl.Id,
                        Qty = t.Qty,
                        SourceType = SourceType.Auto
                    });
                });
                var packingLabelSnIds = assignSns.Select(p => p.PackingLabelId).ToList();
                // The labels behind the assigned SNs move to the Lock state and take the detail's
                // target location and pallet, which are set earlier in the loop in
                // HandleAllotDetailData.
                packingLabelSnService.UpdatePackingLabelSns(packingLabelSnIds, SNState.Lock, null, invdtl.TargetLocationId, invdtl.TargetLpn, true);
            }
        }
        public virtual void FinishAllotInTasks(string lpn, List<TaskManagement> tasks, Warehouses.StorageLocation actualLocation)
        {
            var allotService = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var itemExtService = AppRuntime.Service.Resolve<ItemExtController>();
            // The actual location code must contain "Cell", or the inbound completion is rejected
            // before any data is read.
            if (actualLocation.Code.IndexOf("Cell") < 0)
            {
                throw new ValidationException(StringExtension.L10nFormat("当前地址[{0}]编码不符合立库编码定义", actualLocation.Code));
            }
            //获取垛码信息
            var invService = AppRuntime.Service.Resolve<InvOnhandController>();
            var processCommonService = AppRuntime.Service.Resolve<ProcessCommonController>();
            var lpnOnHands = invService.GetLotLpnOnhands(lpn, true);
            //校验状态
            processCommonService.ValidateLpnOnhand(lpn, lpnOnHands, tasks);
            //校验序列明细
            processCommonService.ValidateAllocateDtlSns(lpn, tasks);
            var taskNos = tasks.Select(p => p.No).ToList();
            // The pallet's tasks must all point at one BillId; two distinct values fail the check
            // below.
            var billDtlIds = tasks.Select(p => p.BillId).Distinct().ToList();
            //任务明细号
            var taskDtlIds = tasks.Select(p => p.TaskSourceId).Distinct().ToList();
            //获取物料信息
            var itemIds = tasks.Where(p => p.ItemId.HasValue).Select(p => p.ItemId.Value).Distinct().ToList();

            if (billDtlIds.Count > 1)
            {
                var taskNos2 = tasks.Select(p => p.No).Distinct().ToList();
                throw new ValidationException(StringExtension.L10nFormat("垛号[{0}]存在多个移动单[{1}]中", lpn, string.Join(",", taskNos2)));
            }
            var loadWith = new EagerLoadOptions();
            loadWith.LoadWith(InventoryAllocate.InventoryAllocateDetailListProperty);
            //在单据得到所有调拨明细
            var bill = allotService.GetInventoryAllocate(billDtlIds.FirstOrDefault(), loadWith);
            if (bill == null)
            {
                throw new ValidationException(StringExtension.L10nFormat("任务[{0}]的单据号不存在调拨单中", string.Join(",", taskNos)));
            }
            var itemStockDataDict = itemExtService.GetItemStockData(itemIds).ToDictionary(p => p.ItemId);
            // Only the bill lines referenced by the tasks' TaskSourceId get the pallet and the
            // actual location as their target.
            bill.InventoryAllocateDetailList.Where(p => taskDtlIds.Contains(p.Id)).ForEach(p => { p.TargetLpn = lpn; p.TargetLocation = actualLocation; });
            //处理调拨出库库存
            allotService.HandleInvDetailExecuteData(bill, taskDtlIds, itemStockDataDict);


            var warehouseService = AppRuntime.Service.Resolve<Warehouses.WarehouseController>();
            // The location lock is released only after the inventory has been posted.
            warehouseService.UpdateLocationLock(actualLocation.Id, false, null, null);
            //解除上层库位状态
            if (actualLocation.Depth == 0)
            {
                // For a depth-0 cell, the neighbouring cell with the same routeway, row, layer and
                // column at depth 1 is also unlocked. For example, depth 0 unlocks depth 1.
                warehouseService.UpdateLocationLock(actualLocation.RoutewayId, actualLocation.RowNo, actualLocation.LayerNo, actualLocation.ColumnNo, actualLocation.Depth + 1, null, false, null);
            }
        }

        protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, Warehouses.StorageLocation actualLoc)
        {
            // ValidateTaskWarehouseType must be set before base.ValidateTaskWarehouse runs, so
            // inbound tasks are checked against their to-warehouse.
            ValidateTaskWarehouseType = ValidateWarehouseType.To;
            base.ValidateTaskWarehouse(tasks);
            FinishAllotInTasks(lpn, tasks, actualLoc);
        }

        protected override void ValidateTaskWarehouse(List<TaskManagement> tasks)
        {
            // Any call through the virtual method does nothing here. Warehouse validation happens
            // only inside the two finish overrides, through base, after the direction has been
            // set.
            ;
        }

        protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            // Outbound completion checks the tasks against their from-warehouse before
            // FinishAllotTasks runs.
            ValidateTaskWarehouseType = ValidateWarehouseType.From;
            base.ValidateTaskWarehouse(tasks);
            FinishAllotTasks(lpn, tasks);
        }

    }
}
