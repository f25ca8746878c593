/*
 * Completes a pull-off instruct for one pallet: it checks that the pallet has an executing task
 * held by the current identity, then books the confirmed, not-yet-picked shipping-order
 * assignments behind the pallet's open tasks as picked onto that pallet. Inside one autonomous
 * transaction scope it sets picking fields, records serial numbers and package assignments, posts
 * inventory transactions, refreshes detail and order states, saves, updates the pallet's label
 * serials, releases location locks and sends quality-inspection data. Orders whose transaction
 * function allows auto delivery are handed to shipping only after the scope is completed. Only
 * FinishToOtherInstruct carries work; FinishToLocInstruct is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Equipments;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Task;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.Items;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    public class FinishPullOff : FinihsInstructStrategy
    {
        protected override OperationType OperationType { get; set; } = OperationType.pullOff;
        public FinishPullOff(double warehouseId, string lpn, string actualDestAddr)
            : base(warehouseId, lpn, actualDestAddr)
        {

        }
        /// <summary>
        /// Keeps only the open tasks pulled from lpn and fails with a ValidationException before
        /// changing data when none is executing for the current identity. actualDestAddr is not
        /// read here.
        /// </summary>
        private void FinishPullOffTasks(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            var soCtl = AppRuntime.Service.Resolve<ShippingOrderController>();
            var invTransactionCtl = AppRuntime.Service.Resolve<InvTransactionController>();
            var itemExtCtl = AppRuntime.Service.Resolve<ItemExtController>();
            var processInstructCtl = AppRuntime.Service.Resolve<ProcessInstructController>();
            var transactionCtl = AppRuntime.Service.Resolve<TransactionController>();

            // Finished and cancelled tasks are dropped, so a repeated finish only works on what is
            // still open.
            var lpnTasks = tasks.Where(p => p.SuggestFromLpn == lpn && p.State != TaskState.Finished && p.State != TaskState.Cancel).ToList();
            var labelSns = ValidatePickFinish(lpn, lpnTasks);

            // A task's TaskSourceId is matched against assignment Ids below, so these three lists
            // limit the work to the assignments, details and orders behind the open tasks.
            var assignIds = lpnTasks.Select(p => p.TaskSourceId).Distinct().ToList(); ;
            var billDtlIds = lpnTasks.Select(p => p.BillDtlId).Distinct().ToList();
            var billIds = lpnTasks.Select(p => p.BillId).Distinct().ToList();

            var options = new EagerLoadOptions();
            options.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            options.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
            var shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(billIds, options);
            var soSns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(billIds);

            // ItemId.Value throws if any open task has no item.
            var skids = lpnTasks.Select(p => p.ItemId.Value).Distinct().ToList();
            var itemStockDataDic = itemExtCtl.GetItemStockData(skids).ToDictionary(p => p.ItemId);
            var invCollectDataList = new List<Inventory.TransactionProcessing.InvCollectData>();
            var pickerCode = AppRuntime.Service.Resolve<Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            var locIds = new List<double>();
            var oqcDtlIds = new List<double>();

            // Shared by every assignment of this call: HandleAssignSnData skips any label whose Id
            // is already a key, and AssignDtlPackingLabelSns also receives it.
            var dtlSnDic = new Dictionary<double, double>();

            // Functions are keyed by Code and looked up with the order type text, so an order type
            // without a function never auto-ships; duplicate codes make ToDictionary throw.
            var orderTypes = shippingOrders.Select(p => p.OrderType.ToString()).Distinct().ToList();
            var afTransactions = transactionCtl.GetFunctionByTypes(orderTypes).ToDictionary(p => p.Code);
            var autoShipBillIds = new List<double>();

            // Complete is reached only when every step succeeds; an exception skips it and also
            // skips the auto-shipping call after this block.
            using (var db = DbAccesserFactory.AutonomousTransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                foreach (var so in shippingOrders)
                {
                    so.ShippingOrderDetailList.Where(t => billDtlIds.Contains(t.Id)).ForEach(q =>
                    {
                        decimal allQty = 0;
                        // Only confirmed assignments not yet marked as picking are taken, so a
                        // rerun does not pick one twice; they are handled smallest AssignQty
                        // first.
                        so.ShippingOrderAssignList.Where(p => assignIds.Contains(p.Id) && p.ShippingOrderDetailId == q.Id && p.IsConfirm && !p.IsPicking).OrderBy(t => t.AssignQty).ForEach(assign =>
                        {
                            // The assigned source is copied as the picked source and the whole
                            // AssignQty counts as picked; this path has no partial pick.
                            assign.PickingLotLpnOnhandId = assign.LotLpnOnhandId;
                            assign.PickingLotId = assign.LotId;
                            assign.PickingStorageLocationId = assign.SourceStorageLocationId;
                            assign.PickingLpn = assign.Lpn;
                            assign.PickingQty = assign.AssignQty;
                            assign.TargetLpn = lpn;
                            assign.IsPicking = true;
                            assign.PickerId = AppRuntime.IdentityId;
                            assign.PickingDate = DateTime.Now;
                            var snList = soSns.Where(t => t.ItemId == assign.ItemId && t.AssignId == assign.AssignId && t.ShippingOrderDetailId == assign.ShippingOrderDetailId).ToList();
                            // Serials are attached only for items CheckIsLocation accepts, when
                            // the pallet has label serials and this assignment has none recorded
                            // yet, which keeps a rerun from adding them again.
                            if (itemExtCtl.CheckIsLocation(itemStockDataDic, assign.ItemId) && labelSns.Any() && !snList.Any())
                            {
                                HandleAssignSnData(so, assign, labelSns, soSns, dtlSnDic);
                            }
                            // One inventory record per assignment is gathered here and posted as
                            // one batch after the loop.
                            invCollectDataList.Add(soCtl.PickingInvTransaction(so, q, assign, pickerCode, true, 0, false));
                            if (assign.PickingStorageLocationId.HasValue)
                            {
                                locIds.Add(assign.PickingStorageLocationId.Value);
                            }
                            allQty += assign.AssignQty;
                        });
                        // The detail's assigned quantity is the sum of its confirmed assignments, and
                        // the quantity picked in this call is added to the earlier picked value.
                        q.AssignQty = so.ShippingOrderAssignList.Where(p => p.ShippingOrderDetailId == q.Id && p.IsConfirm && p.PersistenceStatus != PersistenceStatus.Deleted).Sum(p => p.AssignQty);
                        // For example, assignments of 2 and 3 with an earlier PickingQty of 4 give
                        // allQty 5 and PickingQty 9.
                        q.PickingQty += allQty;
                        AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlState(q);

                        // Details that reach pickOver with an inspection state on a normal library
                        // are queued for the OQC send after saving.
                        if (q.OrderState == ShippingOrderState.pickOver && q.QuaInspectionState.HasValue && so.LibraryType == LibraryType.normal)
                        {
                            oqcDtlIds.Add(q.Id);
                        }
                    });

                    Inventory.Transactions.Function function;
                    // The order state is refreshed here so the auto-delivery check below reads the
                    // state after this pick.
                    AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(new List<ShippingOrder>() { so });
                    // A partial-shipping order qualifies whenever its function allows auto
                    // delivery; any other order only once it is pickOver.
                    if (afTransactions.TryGetValue(so.OrderType.ToString(), out function)
                        && function.IsAutoDelivery
                        && (so.IsPartShipping || (!so.IsPartShipping && so.OrderState == ShippingOrderState.pickOver))
                        )
                    {
                        autoShipBillIds.Add(so.Id);
                    }

                }
                if (invCollectDataList.Any())
                {
                    invTransactionCtl.InvTransaction(invCollectDataList);
                }
                // States are refreshed again for all orders after inventory posting, then the
                // picking tasks of these assignments are closed for the current identity before
                // the orders are saved.
                AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(shippingOrders.ToList());
                soCtl.FinishPickingTask(shippingOrders, assignIds, new List<double>() { AppRuntime.IdentityId });
                RepositoryFactory.Save(shippingOrders);
                // Writes every label serial of the pallet as PickOut, grouped by location and LPN.
                UpdateLabelSns(labelSns);
                if (soSns.Any())
                {
                    RepositoryFactory.Save(soSns);
                }
                if (locIds.Any())
                {
                    // Releases locks on the source locations of the picked assignments; one id is
                    // added per assignment, so the list can hold duplicates.
                    processInstructCtl.UpdateLpnLocationLock(locIds, false);
                }
                if (oqcDtlIds.Any())
                {
                    soCtl.AutoSentSoDtlOqcData(oqcDtlIds);
                }
                db.Complete();
            }
            if (autoShipBillIds.Any())
            {
                // Runs after the scope block, so shipping starts only for work that reached
                // Complete.
                soCtl.PickingToShip(autoShipBillIds);
            }
        }

        /// <summary>
        /// Matches free label serials to one assignment, records them as shipping-order serials and
        /// marks their outer packages as assigned to the order. Throws a ValidationException when
        /// nothing matches, which stops the whole finish before Complete.
        /// </summary>
        private void HandleAssignSnData(ShippingOrder so, ShippingOrderAssign assign, IList<LabelSnLocationData> labelSns, EntityList<ShippingOrderSn> soSns, Dictionary<double, double> snDtlDic)
        {
            var lableCtl = AppRuntime.Service.Resolve<ProcessCommonController>();

            // A label must agree with the assignment on item, lot code, extension property, source
            // location, LPN and the onhand's state, storer, project and task; larger quantities
            // are offered first.
            var tempSns = labelSns.Where(t => !snDtlDic.ContainsKey(t.Id) && t.ItemId == assign.ItemId
              && t.Lot == assign.Lot.Code
              && t.ItemExtPropName == assign.ItemExtPropName
              && t.StorageLocationId == assign.SourceStorageLocationId
              && t.Lpn == assign.Lpn
              && t.OnhandState == assign.LotLpnOnhand.State
              && t.StorerCode == assign.LotLpnOnhand.StorerCode
              && t.ProjectNo == assign.LotLpnOnhand.ProjectNo
              && t.TaskNo == assign.LotLpnOnhand.TaskNo
              ).OrderByDescending(p => p.Qty).ToList();

            var assignSns = lableCtl.AssignDtlPackingLabelSns(assign.Id, assign.AssignQty, tempSns, snDtlDic);
            if (!assignSns.Any())
            {
                throw new ValidationException("订单分配明细:[{0}]无法分配到匹配序列号".L10nFormat(assign.AssignId));
            }

            // Line numbers restart at 1 for each assignment, so one order can hold several serials
            // with the same LineNo.
            var lineIndex = 0;
            assignSns.ForEach(t =>
            {
                soSns.Add(new ShippingOrderSn()
                {
                    LineNo = (++lineIndex).ToString(),
                    SN = t.Sn,
                    ItemId = t.ItemId,
                    ShippingOrderId = so.Id,
                    ShippingOrderDetailId = assign.ShippingOrderDetailId,
                    AssignId = assign.AssignId,
                    Qty = t.Qty,
                    SourceType = SourceType.SO
                });
                // The matched serials are moved to the assignment's target location and LPN; the
                // caller has just set TargetLpn to the pallet's LPN.
                t.StorageLocationId = assign.TargetStorageLocationId;
                t.Lpn = assign.TargetLpn;
                t.SNState = SNState.PickOut;
            });

            var packController = AppRuntime.Service.Resolve<PackingLabelAssignController>();
            var sns = assignSns.Select(p => p.Sn).ToList();
            // Serials are mapped to their highest package label, and each distinct package number
            // is handled once.
            var addpacksns = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(sns);
            var pkgNos = addpacksns.Select(p => p.No).Distinct().ToList();

            var updateAssignPkgNos = new List<string>();
            var packAssignDatas = new List<PackAssignData>();
            var packAss = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssignByBillNo(new List<string>() { so.No }, typeof(ShippingOrder).FullName);
            pkgNos.ForEach(f =>
            {
                // A package with no assignment to this order gets a new Assigned record; an
                // existing one is switched to Assigned only from UnAssigned, and any other state
                // is left as it is.
                if (!packAss.Any(a => a.PackageNo == f))
                {
                    packAssignDatas.Add(new PackAssignData
                    {
                        EntityType = typeof(ShippingOrder).FullName,
                        LastState = null,
                        OrderNo = so.No,
                        PackageNo = f,
                        State = PackageState.Assigned
                    });
                }
                else
                {
                    var pkgAssignMsg = packAss.FirstOrDefault(a => a.PackageNo == f);
                    if (pkgAssignMsg.PackageState == PackageState.UnAssigned)
                    {
                        updateAssignPkgNos.Add(f);
                    }
                }
            });
            if (packAssignDatas.Count > 0)
            {
                packController.CreatePackingAssign(packAssignDatas, TransType.AddPackageAssign);
            }
            if (updateAssignPkgNos.Any())
            {
                packController.UpdatePackingAssigns(updateAssignPkgNos, PackageState.Assigned, TransType.EditPackageAssign);
            }
        }
        /// <summary>
        /// Requires at least one executing task claimed by the current identity and rejects the
        /// pallet if any label serial is neither InStorage nor OutStorage; the returned serials
        /// feed matching and the final update.
        /// </summary>
        private IList<LabelSnLocationData> ValidatePickFinish(string lpn, List<TaskManagement> tasks)
        {
            var packSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            if (!tasks.Any(p => p.State == TaskState.Executeing && p.GetById == AppRuntime.IdentityId))
            {
                throw new ValidationException("LPN[{0}]不存在执行中并且任务领取人为WCS的任务".L10nFormat(lpn));
            }
            var labelSns = packSnService.GetLabelSnLocationDatasByLpn(lpn);
            if (labelSns.Any(p => p.SNState != SNState.InStorage && p.SNState != SNState.OutStorage))
            {
                throw new ValidationException("LPN:[{0}]位置跟踪管理的序列号的状态不是“入库、出库”之一".L10nFormat(lpn));
            }
            return labelSns;
        }
        /// <summary>
        /// Issues one update per location and LPN pair; for example serials at location 5 with LPN
        /// A, location 5 with LPN A and location 7 with LPN A give two updates. Every serial passed
        /// in is set to PickOut; null or empty input does nothing.
        /// </summary>
        private void UpdateLabelSns(IList<LabelSnLocationData> labelSns)
        {
            var snService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            if (labelSns == null || !labelSns.Any())
            {
                return;
            }
            var groups = labelSns.GroupBy(p => new { p.StorageLocationId, p.Lpn })
                .Select(p => new { StorageLocationId = p.Key.StorageLocationId, Lpn = p.Key.Lpn, Details = p.ToList() });
            foreach (var group in groups)
            {
                var snIds = group.Details.Select(p => p.Id).ToList();
                snService.UpdatePackingLabelSns(snIds, query =>
                {
                    query.Set(p => p.StorageLocationId, group.StorageLocationId);
                    query.Set(p => p.Lpn, group.Lpn);
                    query.Set(p => p.SNState, SNState.PickOut);
                });
            }
        }
        /// <summary>
        /// Left empty, so finishing at a storage location does no pull-off work.
        /// </summary>
        protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
        {

        }
        /// <summary>
        /// actualDestAddr is passed on but FinishPullOffTasks does not use it.
        /// </summary>
        protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            FinishPullOffTasks(lpn, tasks, actualDestAddr);
        }
    }
}
