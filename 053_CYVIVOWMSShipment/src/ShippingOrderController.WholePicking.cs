/*
 * Performs whole-order picking for shipping orders and checks data before un-picking.
 * WholePickingShippingOrder first validates the tasks, the target location and the pile. It then
 * goes through every submitted pick record: it checks the assignment, the packing labels and the
 * available stock, updates the assignment and its detail, and collects inventory transactions,
 * task-finish data and lock locations. It posts these in batches, saves the order and commits the
 * single WMS transaction, and only then hands the collected order and detail ids to PickingToShip.
 * ValidUnPickingData is a separate check that confirms orders, details and serial-number
 * quantities allow un-picking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.AspNetCore;
using CYVIVO.Domain.Validation;
using CYVIVO.DataSync;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Labels;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.Data.Transaction;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : CYVIVO.DomainController
    {
        /// <summary>
        /// Repoints each assignment's LotLpnOnhandId to the onhand found by picking location, item,
        /// picking lot and picking LPN. State comes from the picking onhand when
        /// PickingLotLpnOnhandId is set, otherwise from the allocated onhand. Storer, project and
        /// task numbers become null when no picking onhand is loaded. PickingStorageLocationId must
        /// have a value, or .Value throws.
        /// </summary>
        private void SetAssignLotLpnOnhand(List<ShippingOrderAssign> assignList)
        {
            var onhandCtrl = Resolve<InvOnhandController>();
            foreach (var assign in assignList)
            {
                var invOption = new InvOptionalParam()
                {
                    Lpn = assign.PickingLpn,
                    State = assign.PickingLotLpnOnhandId != null ? assign.PickingLotLpnOnhand.State : assign.LotLpnOnhand.State,
                    StorerCode = assign.PickingLotLpnOnhand?.StorerCode,
                    ProjectNo = assign.PickingLotLpnOnhand?.ProjectNo,
                    TaskNo = assign.PickingLotLpnOnhand?.TaskNo,
                    ItemExtProp = assign.ItemExtProp,
                    ItemExtPropName = assign.ItemExtPropName,
                };
                var onhand = onhandCtrl.GetLotLpnOnhand(assign.PickingStorageLocationId.Value, assign.ItemId, assign.PickingLot.Code, invOption);
                assign.LotLpnOnhandId = onhand.Id;
            }
        }
        #region 分拣任务-边拣边发

        /// <summary>
        /// 校验反拣时订单、配货明细、配货记录
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="soDetailIds"></param>
        /// <param name="soAssignIds"></param>
        private void ValidUnPickingData(EntityList<ShippingOrder> shippingOrderList, List<double> soDetailIds, List<double> soAssignIds)
        {
            // Serial-number rows for all orders are fetched in one call and filtered per order in
            // memory below.
            var soSns = Resolve<ShippingOrderService>().GetShippingOrderSns(shippingOrderList.Select(p => p.Id).ToList());
            shippingOrderList.ForEach(p =>
            {
                // The order as a whole must contain a picked, not yet shipped assignment, even
                // before the passed id lists are considered.
                if (!p.ShippingOrderAssignList.Any(t => t.IsPicking && t.ShippingQty.GetValueOrDefault() == 0))
                {
                    throw new ValidationException("发运单:[{0}]未存在至少有一个是否拣货=True、发货数=0的订单分配明细".L10nFormat(p.No));
                }
                // An assignment counts only when both its own id and its detail id are in the
                // passed lists and it is picked with zero shipped quantity.
                var assigns = p.ShippingOrderAssignList.Where(t => soAssignIds.Contains(t.Id) && soDetailIds.Contains(t.ShippingOrderDetailId) && t.IsPicking && t.ShippingQty.GetValueOrDefault() == 0).ToList();
                var soDtlIds = assigns.Select(t => t.ShippingOrderDetailId).Distinct().ToList();
                if (p.ShippingOrderDetailList.Where(q => soDtlIds.Contains(q.Id)).Any(q => q.QuaInspectionState.GetValueOrDefault() == QuaInspectionState.die))
                {
                    throw new ValidationException("发运单:[{0}]明细状态已报检,不能进行反拣操作".L10nFormat(p.No));
                }
                // Serial numbers are linked by AssignId, not by the assignment row Id, so this
                // collects AssignId values.
                var assignIds = assigns.Select(t => t.AssignId).Distinct().ToList();
                var sns = soSns.Where(t => t.ShippingOrderId == p.Id && soDetailIds.Contains(t.ShippingOrderDetailId) && assignIds.Contains(t.AssignId)).Select(t => t.SN).Distinct().ToList();
                if (sns.Count > 0)
                {
                    var labelList = Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(sns);
                    // The top-level package quantities must add up to the serial-number
                    // quantities. For example, serial rows of 5 and 5 make 10, and a single outer
                    // label of 10 passes, while an outer label of 12 throws.
                    decimal s1 = labelList.Distinct().Sum(t => t.Qty);
                    decimal s2 = soSns.Where(t => t.ShippingOrderId == p.Id && soDetailIds.Contains(t.ShippingOrderDetailId) && assignIds.Contains(t.AssignId)).Sum(t => t.Qty);
                    if (s1 != s2)
                    {
                        throw new ValidationException("发运单:[{0}]序列号汇总数量:[{1}]不等于最上级包装汇总数量:[{2}]".L10nFormat(p.No, s2, s1));
                    }
                }
            });
        }
        /// <summary>
        /// 发运单拣货
        /// </summary>
        /// <param name="submmitDatas"></param>
        /// <param name="type"></param>
        public virtual void WholePickingShippingOrder(List<PickSubmitData> submmitDatas, int type)
        {
            // type 1 requires the target location to allow manual grounding, and type 2 also binds
            // the pile to the order number; other values skip both extra checks.
            var taskCtrl = Resolve<TaskController>();
            var itemExtCtrl = Resolve<ItemExtController>();
            var pkgLabelAssignCtrl = Resolve<PackingLabelAssignController>();
            var warehouseCtrl = Resolve<WarehouseController>();
            var invOnhandCtrl = Resolve<InvOnhandController>();
            var pickingToShipData = new PickingToShipData();
            // Every validation and update below commits or rolls back together; PickingToShip runs
            // only after the scope is disposed.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                // The first record supplies the target LPN, location and warehouse for all
                // records, so the list must be non-empty or firstData is null.
                var firstData = submmitDatas.FirstOrDefault();
                var targetLpn = firstData.TargetLpn;
                var targetLocCode = firstData.TargetLocationCode;
                //所有子拣货序列号
                var allSonSns = submmitDatas.SelectMany(f => f.Sns).SelectMany(f => f.SonSn).ToList();
                var taskIds = submmitDatas.Select(p => p.TaskId).Distinct().ToList();
                var tasks = taskCtrl.GetTaskManagements(taskIds);
                ValidateTasks(tasks);
                var targetLoc = warehouseCtrl.GetEffectiveLocation(firstData.WarehouseId, targetLocCode, true);
                ValidateTargetLoc(targetLoc, targetLocCode, type);
                //取任务1单据
                var so = this.GetById<ShippingOrder>(tasks.FirstOrDefault().BillId, new EagerLoadOptions().LoadWithViewProperty());
                ValidatePile(targetLpn, so.No, type);
                pickingToShipData.SoIds.Add(so.Id);
                var itemIds = tasks.Select(p => p.ItemId.Value).Distinct().ToList();
                var itemDatas = itemExtCtrl.GetItemStockData(itemIds);
                var itemStockDic = itemDatas.ToDictionary(p => p.ItemId);
                var pkgAssigns = pkgLabelAssignCtrl.GetPackingLabelAssignByBillNo(new List<string> { so.No }, typeof(ShippingOrder).FullName, PackageState.Shiped);
                // Picking onhands named on the assignments and on the submitted records are loaded
                // in one query and looked up by id inside the loop.
                var pickOnhandIds = so.ShippingOrderAssignList.Where(p => p.PickingLotLpnOnhandId > 0).Select(p => p.PickingLotLpnOnhandId.Value).Distinct().ToList();
                pickOnhandIds.AddRange(submmitDatas.Where(p => p.PickLotLpnOnhandId > 0).Select(p => p.PickLotLpnOnhandId.Value).Distinct().ToList());
                var pickOnhands = invOnhandCtrl.GetLotLpnOnhands(pickOnhandIds);
                var pickOnhandDic = pickOnhands.ToDictionary(p => p.Id);
                var picker = Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                var empList = new List<double> { AppRuntime.IdentityId };
                var whExt = Resolve<WareHouseExtController>().GetWareHouseExt(so.ShippingWareHouseId);

                var invCollectDataList = new List<InvCollectData>();
                var taskFinishDataList = new List<TaskFinishData>();
                var updateLockLocIds = new List<double>();
                var soAssignIds = new List<double>();
                var soAssigns = new List<ShippingOrderAssign>();
                var oqcSoDtlIds = new List<double>();
                var soDtlIds = new List<double>();
                //拣货序列号 soOrder的整单拣货序列号
                var allSoSnDic = Resolve<ShippingOrderService>().GetShippingOrderSns(so.Id).ToDictionary(p => p.SN);
                //核对，整单以发运单为单位进行，一张发运单，有多条拣货记录
                submmitDatas.ForEach(data =>
                {
                    //拣货数量
                    var pickQty = data.PickQty;
                    var task = tasks.FirstOrDefault(p => p.Id == data.TaskId);
                    var assign = so.ShippingOrderAssignList.FirstOrDefault(p => p.Id == task.TaskSourceId);
                    // ValidateSoAssign always throws for a null assignment, so the detail lookup
                    // below never runs with null.
                    if (assign == null)
                    {
                        ValidateSoAssign(assign, task, pickQty, null);
                    }
                    var detail = so.ShippingOrderDetailList.FirstOrDefault(p => p.Id == assign.ShippingOrderDetailId);
                    
                    // This is the same dictionary instance, not a copy; item stays null when the
                    // item has no stock data.
                    var itemStockDic2 = itemStockDic;
                    itemStockDic2.TryGetValue(task.ItemId.Value, out var item);

                    // An onhand chosen on the submitted record overrides the assignment's
                    // allocated picking onhand; if both are null, .Value throws.
                    var pickOnhandId = data.PickLotLpnOnhandId ?? assign.PickingLotLpnOnhandId.Value;
                    pickOnhandDic.TryGetValue(pickOnhandId, out var pickOnhand);

                    // The quantity check against available stock runs only when the picking onhand
                    // was found in the loaded set.
                    ValidateSoAssign(assign, task, pickQty, pickOnhand);
                    //拣货序列号
                    var insideLabels = data.Sns.Select(f => f.ParentSn).ToList();
                    ValidatePackingAssign(insideLabels, pkgAssigns, so.IsPickByPackage, item);

                    var soSns = ValidatePackingLabels(allSonSns, data.Sns, pickQty, item);

                    // The assignment first takes the picked onhand, target location, LPN and
                    // quantity. Partial-pick handling and serial creation then work on the updated
                    // assignment.
                    UpdateSoAssignData(assign, pickOnhand, targetLoc, targetLpn, pickQty);
                    PartPickingSoAssign(assign, null, task);
                    CreateShippingOrderSns(assign, soSns, allSoSnDic, item);

                    // Picking from stock other than the allocated onhand adds a transaction
                    // releasing that allocation, ahead of the move transactions.
                    if (assign.LotLpnOnhandId != pickOnhand.Id)
                    {
                        invCollectDataList.Add(ReleaseAllotInvCollectData(so, detail, assign, picker));
                    }

                    // Without a warehouse extension record, IsAllowOut is treated as false.
                    var invDataList = GetAssignTransactionDatas(so, detail, assign, picker, whExt?.IsAllowOut ?? false);
                    invCollectDataList.AddRange(invDataList);

                    var taskData = GetAssignTaskDatas(so, assign, empList);
                    taskFinishDataList.AddRange(taskData);

                    // Detail totals are recomputed from every assignment of the detail, not just
                    // this record. Two picked assignments of 3 and 4 give PickingQty 7, and a
                    // picked assignment with a null PickingQty makes .Value throw.
                    var soAssignList = so.ShippingOrderAssignList.Where(f => f.ShippingOrderDetailId == detail.Id).ToList();
                    detail.AssignQty = soAssignList.Where(f => f.IsConfirm).Sum(f => f.AssignQty);
                    detail.PickingQty = soAssignList.Where(f => f.IsPicking).Sum(f => f.PickingQty.Value);

                    var lp = this.GetById<StorageLocation>(pickOnhand.StorageLocationId);
                    detail.SourceErpWarehouseId = lp?.ErpWarehouseId;
                    Resolve<ShippingOrderService>().UpdateSoDtlState(detail);
                    // Only details that reached Picking, carry an inspection state and sit in a
                    // Normal-library warehouse are queued for automatic OQC after save.
                    if (detail.OrderState == ShippingOrderState.Picking && detail.QuaInspectionState != null && so.ShippingWareHouse.LibraryType == LibraryType.Normal)
                    {
                        oqcSoDtlIds.Add(detail.Id);
                    }
                    updateLockLocIds.AddRange(GetAssignLockLocIds(assign));
                    soAssignIds.Add(assign.Id);
                    soAssigns.Add(assign);
                    soDtlIds.Add(detail.Id);

                    pickingToShipData.SoDetailIds.Add(detail.Id);
                });
                // Runs once after the loop, so label and pick-package updates see every serial
                // row, including those created for this submission.
                var allSoSns = allSoSnDic.Values.AsEntityList();
                UpdateSoPackingLabelSns(allSoSns, soAssigns, 0, itemStockDic);
                var snStr = allSoSnDic.Keys.ToList();
                CreateUpdatePickPackingAssign(so.No, snStr, pkgAssigns);
                // Tasks are finished and inventory transactions are posted in one batch each,
                // after all records have been checked and updated.
                taskCtrl.FinishTask(taskFinishDataList);
                Resolve<InvTransactionController>().InvTransaction(invCollectDataList);

                // Order state is derived from the updated details before the order is saved, and
                // pile and lock updates follow the save.
                Resolve<ShippingOrderService>().UpdateShippingOrderState(new List<ShippingOrder> { so });
                RepositoryFactory.Save(so);
                UpdatePickingPileData(new EntityList<ShippingOrder> { so }, soAssignIds);
                UpdateSoAssignLocLock(updateLockLocIds);
                AutoSentSoDtlOqcData(oqcSoDtlIds);
                trans.Complete();
            }
            // Called through a resolved controller outside the transaction. The detail id list can
            // repeat when several records hit the same detail.
            Resolve<ShippingOrderController>().PickingToShip(pickingToShipData);
        }
        private void ValidateTasks(EntityList<TaskManagement> tasks)
        {
            // Checks run in order: no tasks, then any task not Executing, then any task whose
            // GetById is not the current identity. Each error lists every offending task number
            // joined by commas.
            if (!tasks.Any())
            {
                throw new ValidationException("单据不存在可拣货任务".L10N());
            }
            if (tasks.Any(p => p.State != TaskState.Executing))
            {
                var no = tasks.Where(p => p.State != TaskState.Executing).Select(p => p.No).Distinct().ToList();
                throw new ValidationException("任务[{0}]状态不是执行中".L10nFormat(String.Join(",", no)));
            }
            if (tasks.Any(p => p.GetById != AppRuntime.IdentityId))
            {
                var no = tasks.Where(p => p.GetById != AppRuntime.IdentityId).Select(p => p.No).Distinct().ToList();
                throw new ValidationException("任务[{0}]领取人不是当前用户".L10nFormat(String.Join(",", no)));
            }
        }

        /// <summary>
        /// 校验目标库位
        /// </summary>
        /// <param name="targetLoc"></param>
        private void ValidateTargetLoc(StorageLocation targetLoc, string targetLocCode, int type)
        {
            // The null or missing-location check comes first, so IsAllowManualGrounding is never
            // read on a null location.
            var warehouseCtrl = Resolve<WarehouseController>();
            warehouseCtrl.ValidateTargetLocationNotNull(targetLoc, targetLocCode);
            if (type == 1)
            {
                if (!targetLoc.IsAllowManualGrounding)
                {
                    throw new ValidationException("库位不允许人工上架".L10N());
                }
            }
        }
        /// <summary>
        /// 校验托盘
        /// </summary>
        private void ValidatePile(string targetLpn, string soNo, int type)
        {
            // The pile is validated for every type; only type 2 also checks the pile against the
            // order number.
            var pileCtrl = Resolve<PileController>();
            var pile = pileCtrl.ValidatePileData(targetLpn);
            if (type == 2)
            {
                pileCtrl.ValidatePileBillNo(pile, soNo);
            }
        }

        /// <summary>
        /// 校验订单配货信息
        /// </summary>
        /// <param name="assign"></param>
        /// <param name="task"></param>
        private void ValidateSoAssign(ShippingOrderAssign assign, TaskManagement task, decimal pickQty, LotLpnOnhand pickOnhand)
        {
            // The checks run in order. A null PickingLotLpnOnhandId does not trigger the <= 0
            // check, because a lifted comparison with null is false.
            if (assign == null)
            {
                throw new ValidationException("任务[{0}]关联发运单分配明细不存在".L10nFormat(task.No));
            }
            if (assign.ShippingOrderId != task.BillId)
            {
                throw new ValidationException("任务[{0}]关联发运单不是分配明细的发运单".L10nFormat(task.No));
            }
            if (assign.PickingLotLpnOnhandId <= 0)
            {
                throw new ValidationException("任务[{0}]关联发运单分配明细没有分配库存".L10nFormat(task.No));
            }
            // Only the excess over the task quantity must be covered by available stock. With
            // pickQty 12, task Qty 10 and AvailableQty 1, the excess of 2 exceeds 1, so it throws.
            if (pickOnhand != null && (pickQty - task.Qty) > pickOnhand.AvailableQty)
            {
                throw new ValidationException("“拣货数量-任务数”不能大于拣货库存的可用数".L10N());
            }
        }
        #endregion
    }
}
