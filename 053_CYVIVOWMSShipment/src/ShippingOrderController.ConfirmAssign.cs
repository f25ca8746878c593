/*
 * Confirms stock assignments for selected shipping-order lines, and also adds stock transactions
 * for each order and, when asked, warehouse tasks. The public entry point checks that the lines
 * exist, belong to released orders, are in an allowed state and still lack quantity, then passes
 * the surviving ids to the private worker. That worker collects the selected assignments, checks
 * stock, location locks and cancellation, and works out a target station for each assigned LPN.
 * Inside one "WMS" transaction scope it then creates tasks, records the stock transactions,
 * updates piles and saves the orders. The helpers below it only feed that worker with assignment
 * lists, per-LPN summaries and station instructions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources.Employees;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Stations;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
	//出货订单
	public partial class ShippingOrderController : DomainController
	{
        public virtual void ConfirmAssignShippingOrderDetail(List<double> shippingOrderDetailIdList, EntityList<ShippingOrder> shippingOrderList, bool? isNotCreateTask = null)
        {
            // Flattens every detail of every passed order and keeps those whose Id is requested;
            // each matching detail appears once, so the result can be shorter than the id list.
            List<ShippingOrderDetail> shippingOrderDetailList = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList).Where(q => shippingOrderDetailIdList.Contains(q.Id)).ToList();
            // Fewer matches than requested ids means some id is not among the passed orders; a
            // repeated id also trips this, e.g. ids [5,5] with one detail 5 gives 1 < 2.
            if (shippingOrderDetailList.Count < shippingOrderDetailIdList.Count)
                throw new ValidationException("您想确认分配的单据明细不存在于系统！".L10N());

            // Lists each unreleased order number once, so the message names orders rather than
            // repeating them per line.
            var noReleaseList = shippingOrderDetailList.Where(p => !p.ShippingOrder.IsRelease).Select(p => p.ShippingOrder.No).Distinct().ToList();
            if (noReleaseList.Count > 0)
                throw new ValidationException("单据号为[{0}]还没释放，不能分配！".L10nFormat(string.Join(",", noReleaseList)));

            // Only Audited, PartAssign, PartPicking and PartDelivery lines may be confirmed; the
            // message lists the offending line numbers.
            var stautsList = shippingOrderDetailList.Where(p => p.OrderState != ShippingOrderState.Audited && p.OrderState != ShippingOrderState.PartAssign && p.OrderState != ShippingOrderState.PartPicking && p.OrderState != ShippingOrderState.PartDelivery).Select(p => p.LineNo).ToList();
            if (stautsList.Count > 0)
                throw new ValidationException("单据行[{0}]状态必须为“审核、部分分配、部分拣货、部分发货”之一！".L10nFormat(string.Join(",", stautsList)));


            // Keeps lines whose expected quantity is not yet fully assigned, e.g. ExpectQty 10
            // with AssignQty 6 is kept, while 10 with 10 is dropped.
            List<double> resultDetailIdList = shippingOrderDetailList
                .Where(p => p.ExpectQty > p.AssignQty
                && (p.OrderState == ShippingOrderState.Audited || p.OrderState == ShippingOrderState.PartAssign || p.OrderState == ShippingOrderState.PartPicking || p.OrderState == ShippingOrderState.PartDelivery))
                .Select(p => p.Id).ToList();

            // Reached when every requested line is already fully assigned.
            if (!resultDetailIdList.Any()) throw new ValidationException("不存在可确认分配的订单明细".L10N());
            // Only the filtered ids go on, so fully assigned lines are silently left out of the
            // confirmation.
            ConfirmAssignShippingOrder(shippingOrderList, resultDetailIdList, isNotCreateTask);
        }

        private void ConfirmAssignShippingOrder(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList, bool? isNotCreateTask = null)
        {
            var pileService = AppRuntime.Service.Resolve<PileController>();
            var warehouseService = AppRuntime.Service.Resolve<WarehouseController>();
            var wmsAssignController = AppRuntime.Service.Resolve<WmsCommonAssignController>();
            // Checks the orders for a cancellation request before any work, passing the operation
            // name for the message.
            CheckSoIsReqCancel(shippingOrderList, "确认分配".L10N());

            var assignList = new List<ShippingOrderAssign>();
            // Fills assignList with the selected assignments as a side effect; the station and
            // lot-count steps below read that list, so this call must come first.
            var automatedLocIds = ValidConfirmAssignData(shippingOrderList, shippingOrderDetailIdList, assignList);
            var whIds = shippingOrderList.Select(p => p.ShippingWareHouseId).Distinct().ToList();
            // Pick-to locations of every involved warehouse, later passed to GetAssignTransaction
            // for each order.
            var strorageLocationList = warehouseService.GetPickToStorageLocation(whIds);

            // Target LPNs are taken from all details of the orders, not just the selected ones;
            // blank values are skipped and duplicates removed.
            var soLpnList = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList.Where(t => !string.IsNullOrEmpty(t.TargetLpn)).Select(t => t.TargetLpn)).Distinct().ToList();
            var piles = pileService.GetPiles(soLpnList);

            var confirmAssignDataList = new List<ConfirmAssignLpnData>();
            // Station instructions are only worked out when some detail has a target LPN;
            // otherwise the list stays empty and no LPN instructions are sent.
            if (soLpnList.Any())
            {
                // Maps each LPN to itself; only the keys are used, as the set of LPNs to
                // summarise.
                var lpnDict = soLpnList.ToDictionary(p => p, p => p);
                confirmAssignDataList.AddRange(GetSoAssignDataLpnTostation(assignList, lpnDict, whIds, piles));
            }

            var soDtlList = new List<ShippingOrderDetail>();
            // Adds the detail once per selected assignment, so a detail with three assignments
            // appears three times.
            shippingOrderList.ForEach(p => p.ShippingOrderDetailList.ForEach(soDtl => soDtlList.AddRange(soDtl.ShippingOrderAssignList.Where(assign => shippingOrderDetailIdList.Contains(assign.ShippingOrderDetailId)).Select(assign => assign.ShippingOrderDetail))));

            CheckPickingLotCount(soDtlList, assignList);

            // Runs before the transaction scope opens, so it is not inside the scope that the
            // saves below use.
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(shippingOrderList.ToList());

            var invTransactionController = AppRuntime.Service.Resolve<InvTransactionController>();

            // Everything up to Complete shares this scope; if any step throws, Complete is not
            // reached.
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                var soNoList = shippingOrderList.Select(p => p.No).Distinct().ToList();
                var pileCodes = new List<string>();

                // Tasks are created only when the flag is null; passing either true or false skips
                // task creation.
                if (isNotCreateTask == null)
                {
                    var createEmpcode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                    // Builds task data for the selected lines, including the LPN-to-station data
                    // worked out above.
                    var taskCollectDataList = CreateConfirmTask(shippingOrderList, shippingOrderDetailIdList, createEmpcode, confirmAssignDataList);
                    var tasks = AppRuntime.Service.Resolve<TaskController>().CreateTask(taskCollectDataList);

                    //暂时不管成功与失败，加到这里，为了可以自动执行规则
                    AsyncHelper.InvokeSafe(() => { AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks); });

                    // LPN instructions are sent only when at least one assignment got a station.
                    if (confirmAssignDataList.Any())
                    {
                        // Ties the new tasks to the station instructions; it needs the tasks
                        // created above.
                        wmsAssignController.HandleAssignLpnInstruct(tasks, confirmAssignDataList);
                    }
                }

                var invCollectDataList = new List<InvCollectData>();
                // The same current-user code as for tasks, looked up again because task creation
                // may be skipped.
                var employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                //创建完任务以后才进行下面这个操作
                shippingOrderList.ForEach(shippingOrder =>
                {
                    // One assignment transaction per order; an order that yields none contributes
                    // nothing.
                    var collectAssignInvtr = GetAssignTransaction(shippingOrder, strorageLocationList, employeeCode);
                    if (collectAssignInvtr != null)
                    {
                        invCollectDataList.Add(collectAssignInvtr);
                    }

                    shippingOrder.ShippingOrderDetailList.ForEach(soDetail =>
                    {
                        soDetail.ShippingOrderAssignList.ForEach(soAssign =>
                        {
                            // Only assignments of the selected lines count, matching the filter
                            // used in ValidConfirmAssignData.
                            if (shippingOrderDetailIdList.Contains(soAssign.ShippingOrderDetailId))
                            {
                                if (soAssign.IsPiecePick)
                                {
                                    // Piece-pick LPNs on non-floor locations get their pile
                                    // records tagged; the same LPN can be added more than once.
                                    if (!soAssign.PickSourceStorageLocation.IsFloorLocation)
                                        pileCodes.Add(soAssign.Lpn);
                                }
                            }
                        });
                    });
                });

                //更新批次实物库存扣减事务
                invTransactionController.AllotInvTransaction(invCollectDataList);

                if (pileCodes.Any())
                {
                    var soNos = string.Join(",", soNoList);
                    // The piles are tagged with every order number in the batch joined by commas,
                    // e.g. "SO1,SO2", not just the order owning each LPN.
                    pileService.UpdatePiles(pileCodes, soNos, BusinessType.Sales);
                }

                // Saves the orders with the changes made above before completing the scope.
                RepositoryFactory.Save(shippingOrderList);
                trans.Complete();
            }
        }

        private List<ConfirmAssignLpnData> GetSoAssignDataLpnTostation(List<ShippingOrderAssign> soAssignList, Dictionary<string, string> lpnDict, List<double> whIds, EntityList<Pile> piles)
        {
            var stationController = AppRuntime.Service.Resolve<StationController>();
            var itemExtController = AppRuntime.Service.Resolve<ItemExtController>();
            var wmsAssignController = AppRuntime.Service.Resolve<WmsCommonAssignController>();
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var confirmAssignLpnToStationList = new List<ConfirmAssignLpnData>();

            // Pile bill numbers are matched to assignment LPNs further down, so these act as the
            // LPNs used for the station-group lookup.
            var pickToNos = piles.Select(t => t.BillNo).Distinct().ToList();
            var locIds = soAssignList.Select(p => p.SourceStorageLocationId).Distinct().ToList();
            // One flag for all source locations together, reused for every LPN below.
            var locIsUse = warehouseController.GetLocationsIsAllowManualGrounding(locIds);
            var stationGroups = stationController.GetOutAndPickingStationGroups(whIds, pickToNos);
            // With no station groups, an empty result is allowed only when the locations permit
            // manual grounding; otherwise confirmation fails.
            if (!stationGroups.Any())
            {
                if (!locIsUse)
                {
                    throw new ValidationException("未找到出库站台组或拣选站台组数据".L10N());
                }

                return confirmAssignLpnToStationList;
            }
            var itemIds = soAssignList.Select(p => p.ItemId).Distinct().ToList();
            var stockDataList =
                itemExtController.GetItemStockData(itemIds);

            // Keyed by item id; a repeated item in the stock data would make ToDictionary throw.
            var itemStockDataDict = stockDataList.ToDictionary(p => p.ItemId, p => p);

            #region Serial商品是否全部找到流水号判断数据
            var fullLpnDict = new Dictionary<string, FullLpnData>();
            // Fills fullLpnDict with one summary per target LPN: whole-LPN assignment, single
            // order, serial checks and quantities.
            HandleFullLpnDatas(lpnDict, fullLpnDict, soAssignList, itemStockDataDict);
            #endregion 

            // These running tallies are shared by every call in the loop, so stations picked for
            // earlier LPNs shape the choices for later ones.
            var pickToStationQtyDict = new Dictionary<string, string>();
            var lpnToQtyDict = new Dictionary<string, int>();
            var pickToQtyDict = new Dictionary<string, int>();
            // Sorting by LPN keeps all assignments of one LPN together, so the shared tallies fill
            // up LPN by LPN.
            foreach (var assign in soAssignList.Where(p => !string.IsNullOrWhiteSpace(p.Lpn)).OrderBy(p => p.Lpn))
            {
                var so = assign.ShippingOrder;
                var confirmLpnToStation = new ConfirmAssignLpnData();
                confirmLpnToStation.BillDtlAssignId = assign.Id;
                confirmLpnToStation.Lpn = assign.Lpn;
                confirmLpnToStation.IsPick = false;
                confirmLpnToStation.WarehouseId = so.ShippingWareHouseId;
                confirmLpnToStation.AssignLoc = assign.SourceStorageLocation?.Code;
                confirmLpnToStation.AssignLocId = assign.SourceStorageLocationId;
                // Rush orders get priority 99, all others 89.
                confirmLpnToStation.Priority = so.PriorityType == WMS.Common.PriorityType.Rush ? 99 : 89;
                confirmLpnToStation.BillNo = so.No;
                //下方数据获取
                FullLpnData fullLpnData = new FullLpnData();
                // TryGetValue resets fullLpnData to null when the Lpn has no entry, so the
                // FullLpnData created above is not a fallback; an Lpn without an entry in
                // fullLpnDict gets no station instruction and is skipped.
                if (!fullLpnDict.TryGetValue(assign.Lpn, out fullLpnData) || fullLpnData == null) continue;

                confirmLpnToStation.SoNos = fullLpnData.SoNos;
                confirmLpnToStation.WarehouseId = so.ShippingWareHouseId;
                confirmLpnToStation.StorageAreaId = assign.StorageAreaId;
                // The pile is found by its bill number equal to the assignment's LPN.
                var pile = piles.FirstOrDefault(P => P.BillNo == assign.Lpn);
                confirmLpnToStation.Model = pile.Model;

                ItemStockData itemStockData;
                // itemStockData stays null when the item has no stock data; the null-conditional
                // check below then treats it as non-serial.
                itemStockDataDict.TryGetValue(assign.ItemId, out itemStockData);
                // An LPN holding any out-serial item always goes to a picking station, whatever
                // the whole-LPN and single-order flags say; it is kept only if a station was
                // found.
                if (fullLpnData.IsHasSerialModelCheck)
                {
                    wmsAssignController.HandleConfirmAssignPickingStation(confirmLpnToStation, stationGroups, locIsUse, pickToStationQtyDict, lpnToQtyDict, pickToQtyDict);//这里不进行完全拣选判断的计算
                    if (confirmLpnToStation.ToStation.IsNotEmpty())
                    {
                        confirmAssignLpnToStationList.Add(confirmLpnToStation);
                    }
                }
                else
                {
                    // Only an LPN assigned in full to a single order may leave whole through an
                    // LPN out-station; any other case goes to a picking station.
                    if (fullLpnData.IsFullLpnAssign && fullLpnData.IsSameBillNo)
                    {
                        if (itemStockData?.IsSerialNumber == true)
                        {
                            // Serial items get their station from the serial handling, which is
                            // told whether the item uses in-serial mode.
                            wmsAssignController.HandleSerialModelIsLocation(so.Station, stationGroups, fullLpnData, confirmLpnToStation, pickToStationQtyDict, locIsUse, lpnToQtyDict, pickToQtyDict, itemStockData.SerialModel == SerialModel.InSerial);
                        }
                        else
                        {
                            // Non-serial whole LPNs only consider groups of type LPNOutStation,
                            // and the instruction stays marked as not a pick.
                            var lpnstationGroups = stationGroups.Where(t => t.UseType == WMS.Common.StationUseType.LPNOutStation).ToList();
                            confirmLpnToStation.ToStation = wmsAssignController.GetLpnOutSation(so.Station, confirmLpnToStation.StorageAreaId, lpnstationGroups, confirmLpnToStation.Model, locIsUse);
                            confirmLpnToStation.IsPick = false;
                        }
                    }
                    else
                    {
                        wmsAssignController.HandleConfirmAssignPickingStation(confirmLpnToStation, stationGroups, locIsUse, pickToStationQtyDict, lpnToQtyDict, pickToQtyDict);//这里不进行完全拣选判断的计算
                    }

                    // Assignments for which no station was found are dropped rather than returned
                    // with a blank station.
                    if (confirmLpnToStation.ToStation.IsNullOrEmpty()) continue;
                    confirmAssignLpnToStationList.Add(confirmLpnToStation);
                }
            }

            return confirmAssignLpnToStationList;
        }


        /// <summary>
        /// 处理部分拣选至工作站的数据
        /// </summary>
        /// <param name="lpnDict"></param>
        /// <param name="fullLpnDict"></param>
        /// <param name="soAssignList"></param>
        /// <param name="itemStockDataDict"></param>
        private void HandleFullLpnDatas(Dictionary<string, string> lpnDict, Dictionary<string, FullLpnData> fullLpnDict, List<ShippingOrderAssign> soAssignList, Dictionary<double, ItemStockData> itemStockDataDict)
        {
            var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            // The dictionary keys are already unique; this is the list of LPNs to fetch on-hand
            // stock for.
            var lpnList = lpnDict.Select(t => t.Key).Distinct().ToList();

            var onhands = invOnhandController.GetLotLpnOnHands(lpnList);
            lpnDict.ForEach(l =>
            {
                var lpnSoAssignList = soAssignList.Where(t => t.Lpn == l.Key).ToList();
                var fullLpnData = new FullLpnData();
                fullLpnData.Lpn = l.Key;
                fullLpnData.IsFullLpnAssign = false;
                fullLpnData.IsSameBillNo = false;

                // Full assignment means the LPN's total on-hand equals the total assigned from it,
                // e.g. on-hand 20 with assignments 12 and 8 is full, while 12 alone is not.
                var onhandLpnQty = onhands.Where(t => t.Lpn == l.Key).Sum(t => t.Qty);
                var assignLpnQty = soAssignList.Where(t => t.Lpn == l.Key).Sum(t => t.AssignQty);
                if (onhandLpnQty == assignLpnQty)
                {
                    fullLpnData.IsFullLpnAssign = true;
                }

                var itemIds = lpnSoAssignList.Select(t => t.ItemId).Distinct().ToList();
                // Marks the LPN for the serial check when any of its own items uses out-serial
                // mode.
                var itemSerials = itemStockDataDict.Where(t => itemIds.Contains(t.Key) && t.Value != null && t.Value.SerialModel == SerialModel.OutSerial).ToList();
                // Unlike the line above, this takes serial-numbered items from the whole stock
                // dictionary, not only the items on this LPN.
                var itemids = itemStockDataDict.Where(a => a.Value.IsSerialNumber == true).Select(f => f.Key).ToList();

                fullLpnData.IsHasSerialModelCheck = itemSerials.Any();

                //是否可能处理至工作站
                var soNos = lpnSoAssignList.Select(p => p.ShippingOrderNo).Distinct().ToList();
                // True only when every assignment on this LPN belongs to one order number.
                if (soNos.Count == 1) fullLpnData.IsSameBillNo = true;
                fullLpnData.SoNos = string.Join(",", soNos);
                // Serial quantity is the assigned total of this LPN's assignments whose item is
                // serial-numbered.
                fullLpnData.SerQty = lpnSoAssignList.Where(f => itemids.Contains(f.ItemId)).Sum(a => a.AssignQty);
                // Keeps each assignment's quantity separately, in assignment order.
                fullLpnData.Qtys.AddRange(lpnSoAssignList.Select(p => p.AssignQty).ToList());
                if (!fullLpnDict.ContainsKey(l.Key))
                {
                    fullLpnDict.Add(l.Key, fullLpnData);
                }
            });
        }


        /// <summary>
        /// 检查分配订单，返回自动化库位Ids
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="shippingOrderDetailIdList"></param>
        /// <param name="shippingOrderAssignList"></param>
        /// <returns></returns>
        private List<double> ValidConfirmAssignData(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList, List<ShippingOrderAssign> shippingOrderAssignList)
        {
            var noList = new List<string>();
            var onhandIdList = new List<double>();
            var assignLocIds = new List<double>();
            var automatedLocIds = new List<double>();

            shippingOrderList.ForEach(so =>
            {
                so.ShippingOrderDetailList.ForEach(detail =>
                {
                    detail.ShippingOrderAssignList.ForEach(assign =>
                    {
                        //只统计选中的明细
                        if (!shippingOrderDetailIdList.Contains(assign.ShippingOrderDetailId))
                            return;

                        // Appends into the caller's list; the caller passes a new empty list, so
                        // it ends up holding exactly the selected assignments.
                        shippingOrderAssignList.Add(assign);

                        assignLocIds.Add(assign.SourceLocIds);
                        // On-hand ids are de-duplicated, while location ids above may repeat.
                        if (!onhandIdList.Contains(assign.OnhandId))
                            onhandIdList.Add(assign.OnhandId);
                    });
                });
            });

            // Fails when no line ids were passed for confirmation.
            if (shippingOrderDetailIdList.Count == 0)
                throw new ValidationException("单据已经没有未确认分配的分配明细".L10N());

            var eagerLoadOption = new EagerLoadOptions();
            eagerLoadOption.LoadWith(BaseOnhand.StorageLocationProperty);
            eagerLoadOption.LoadWith(BaseOnhand.ItemProperty);
            // Loads the on-hand records with their location and item so the quantity check works
            // on one fetched set.
            var lotLpnOnhandList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(onhandIdList, eagerLoadOption);

            //库存数量检查
            var itemQtyList = shippingOrderAssignList.GroupBy(p => p.ItemId)
                .Select(g => new { ItemId = g.Key, ItemCode = g.First().ShippingOrderDetail.ItemCode, Qty = g.Sum(p => p.AssignQty) })
                .ToList();
            itemQtyList.ForEach(item =>
            {
                // Compares against the total of the loaded on-hand records for that item; with 10
                // on hand and 12 assigned the item code is reported.
                var onhandQty = lotLpnOnhandList.Where(t => t.ItemId == item.ItemId).Sum(t => t.Qty);
                if (onhandQty < item.Qty)
                    noList.Add(item.ItemCode);
            });
            if (noList.Count > 0)
                throw new ValidationException("物料为：{0}没有足够库存可分配".L10nFormat(string.Join("、", noList)));

            //锁判断
            var locations = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(assignLocIds, new EagerLoadOptions().LoadWithViewProperty());
            // Any source location whose status matches the combined pick-in lock, check lock,
            // reserve or unavailable flags blocks the whole confirmation.
            if (locations.Any(p => p.Status.IsSet(LocationStatus.PickInLock | LocationStatus.CheckLock | LocationStatus.ReserveLocation | LocationStatus.Unavailable)))
            {
                throw new ValidationException("所在库位勾选了出库锁或盘点锁或预留库位".L10N());
            }

            return automatedLocIds;
        }
    }
}
