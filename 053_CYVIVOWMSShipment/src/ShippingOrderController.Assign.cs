/*
 * Allocates stock to shipping order lines by turning each line's open expected quantity into
 * ShippingOrderAssign records. Callers enter through the AssignShippingOrder overloads. These load
 * orders by id inside a WMS transaction, check that each order is released and in an allowed state
 * with lines still open, and then dispatch each order. On orders picked by package, lines for
 * object-serialized items go to AssignDtlPackage, which reserves whole packages; every other line
 * goes to AssignDtl, which asks the assignment strategy for lot/LPN stock and writes assignments
 * through CreateNewSoAssign. One assignOnhandDic is shared by the whole batch, all orders are
 * saved once, and the lines flagged for confirmation are then confirmed together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Strategy;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 出库订单领域服务
    /// </summary>
    public partial class ShippingOrderController : DomainController
    {
        #region 单据分配

        /// <summary>
        /// Assigns whole packages to the serialized-item lines of one order. If no candidate
        /// package exists in the shipping warehouse, the method returns without touching the order,
        /// so earlier automatic assignments of these lines stay in place. Otherwise it rebuilds
        /// their automatic assignments from package stock and registers each assigned package
        /// against the order.
        /// </summary>
        public virtual void AssignDtlPackage(ShippingOrder so, List<ShippingOrderDetail> serialDtls, List<double> needToConfirmDtlIds, bool isAssign, bool allowLess = false, bool allowMore = false)
        {
            var packController = AppRuntime.Service.Resolve<WMS.Common.PackingLabelExController>();
            var onhandController = AppRuntime.Service.Resolve<CYVIVO.Inventory.Onhands.InvOnhandController>();
            var assignParams = GetAssignParams(so, serialDtls);//分配参数
            //查询item_id 分配策略中发货仓库下，所有的包装库存信息。
            var itemIdExt = new List<string>();
            // Builds one key per line: "ItemId," when the line ignores the extension property,
            // otherwise "ItemId,ExtProp". For example, item 7 with extension A gives "7,A", while
            // item 7 ignoring the extension gives "7,", which later matches item 7 with any
            // extension.
            serialDtls.ForEach(p => { itemIdExt.Add(p.ItemId + (p.IsIgnoreItemExtProp ? "," : "," + p.ItemExtProp)); });
            var packOnhandViewList = packController.GetPackingOnhandView(so.ShippingWareHouseId, assignParams, true, true, null);
            var packageNos = packOnhandViewList.Select(p => p.PackageNo).Distinct().ToList();
            if (packageNos.Any())
            {
                // Loads the full contents of every candidate package, not only the rows that
                // matched the assignment parameters, so mixed packages can be detected.
                var allPackList = packController.GetPackingOnhandView(packageNos);
                // A package is excluded when any of its rows matches neither the exact
                // item/extension key nor the item-only key. For example, a package holding 7/A and
                // 9/B is dropped when only item 7 was requested, so packages carrying unrequested
                // goods are never used.
                var exlist = allPackList.Where(p => !itemIdExt.Contains(p.ItemId + "," + p.ItemExtProp) && !itemIdExt.Contains(p.ItemId + ",")).Select(p => p.PackageNo).Distinct().ToList();
                var existPkgNos = packageNos.Except(exlist).ToList();
                var transPackOnhands = allPackList.Where(p => existPkgNos.Contains(p.PackageNo)).ToList();
                // Each row of a kept package becomes a parameter pinned to its exact lot, LPN and
                // location, so the onhand query returns only the stock sitting in those packages.
                var inAssignParams = transPackOnhands.Select(q =>
                    new AssignParam()
                    {
                        ItemId = q.ItemId,
                        WarehouseId = so.ShippingWareHouseId,
                        LotCode = q.Lot,
                        AppointLpn = q.Lpn,
                        AppointStorageLocationId = q.StorageLocationId,
                        InvItemExtProp = q.ItemExtProp,
                        StorerCode = so.ShipperCode,
                        ProjectNo = q.ProjectNo,
                        TaskNo = q.TaskNo
                    }).ToList();
                var onhands = onhandController.GetLotLpnOnhands(so.ShippingWareHouseId, inAssignParams);
                var assignPackageDic = new Dictionary<double, List<AssignPackageData>>();
                var dtlIds = serialDtls.Select(p => p.Id).ToList();
                // Unconfirmed automatic assignments of these lines are discarded before
                // reassigning. Confirmed and manual ones stay and still count toward each line.
                var removeAssigns = so.ShippingOrderAssignList.Where(a => !a.IsConfirm && dtlIds.Contains(a.ShippingOrderDetailId) && !a.IsManual).ToList();
                removeAssigns.ForEach(t => so.ShippingOrderAssignList.Remove(t));
                var routeList = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouseRoute(so.ShippingWareHouseId);
                // assignPackageDic is handed over as DtlAssignDataDic; the coverage check and the
                // package registration below read whatever AssignPackage put into it, keyed by
                // detail id.
                var assignData = new PackingAssignData
                {
                    AllowLess = allowLess,
                    AllowMore = allowMore,
                    DtlAssignDataDic = assignPackageDic,
                    FirstAssgin = true,
                    IsAutoConfirmAssign = isAssign,
                    Onhands = onhands,
                    PackageOnhands = transPackOnhands,
                    RouteList = routeList,
                    ItemIds = serialDtls.Select(p => p.ItemId).Distinct().ToList()
                };
                AssignPackage(serialDtls, assignData);
                if (assignData.NeedToConfirmDtlIds.Any())
                {
                    needToConfirmDtlIds.AddRange(assignData.NeedToConfirmDtlIds.Distinct().ToList());
                }
                // Unless partial allocation is allowed, every line that received packages must be
                // fully covered by them together with its assigned quantity; lines that received
                // none are not checked here.
                if (assignPackageDic.Any() && !allowLess)
                {
                    foreach (var dtl in serialDtls)
                    {
                        if (assignPackageDic.ContainsKey(dtl.Id))
                        {
                            var detAssignQty = assignPackageDic[dtl.Id].Sum(p => p.AssignQty);
                            // For example, if a line expects 10, already has 2 assigned and
                            // receives 6 from packages, then 8 < 10 and the whole call fails. With
                            // allowLess set, the shortfall is accepted.
                            if (detAssignQty + dtl.AssignQty < dtl.ExpectQty)
                                throw new ValidationException("包装库存不足，不允许部分分配".L10N());
                        }
                    }
                }
                // No package went to any line, so no package assignment records are created.
                if (!assignPackageDic.Any()) return;
                var submitPacks = new List<PackAssignData>();
                // Creates one package assignment per distinct package number, even when a single
                // package serves several lines.
                assignPackageDic.SelectMany(p => p.Value).Select(p => p.PackageNo).Distinct().ForEach(p =>
                {
                    var pac = new PackAssignData()
                    {
                        PackageNo = p,
                        OrderNo = so.No,
                        EntityType = typeof(ShippingOrder).FullName,
                        State = PackageState.Create,
                    };
                    submitPacks.Add(pac);
                });
                if (!submitPacks.Any()) return;
                AppRuntime.Service.Resolve<PackingLabelAssignController>().CreatePackingAssign(submitPacks, TransType.出库订单分配);
            }
        }

        /// <summary>
        /// 出库订单明细分配
        /// </summary>
        /// <param name="p">出库订单</param>
        /// <param name="dtls"></param>
        /// <param name="needToConfirmDtlIds">需要确认的出货单明细Id列表</param>
        /// <param name="assignOnhandDic">分配库存列表</param>
        /// <param name="isAssign"></param>
        /// <param name="allowLess">存在货品时是否允许部分分配</param>
        public virtual void AssignDtl(ShippingOrder p, List<ShippingOrderDetail> dtls, List<double> needToConfirmDtlIds, Dictionary<double, decimal> assignOnhandDic, bool isAssign, bool allowLess = false)
        {
            // Lines are handled one after another. The same assignOnhandDic goes to every strategy
            // and assignment call, so whatever one line records there is visible to the lines and
            // orders that follow.
            dtls.ForEach(q =>
            {
                var assignParams = new List<AssignParam>();
                // Drops this line's unconfirmed automatic assignments. Confirmed and manual ones
                // are kept and reduce the quantity still to assign.
                var removeAssigns = p.ShippingOrderAssignList.Where(a => !a.IsConfirm && a.ShippingOrderDetailId == q.Id && !a.IsManual).ToList();
                removeAssigns.ForEach(t => p.ShippingOrderAssignList.Remove(t));
                // Empty project or task numbers are sent as "*", the same value that the shortage
                // message below reports.
                assignParams.Add(new AssignParam()
                {
                    ItemId = q.ItemId,
                    WarehouseId = p.ShippingWareHouseId,
                    AppointLotId = q.AppointLotId,
                    AppointLpn = q.AppointLpn,
                    AppointStorageLocationId = q.AppointStorageLocationId,
                    AppointStorageAreaId = q.AppointStorageAreaId,
                    TransactionId = p.TransactionId,
                    OrderType = p.OrderType,
                    AssignRuleId = q.AssignRuleId,
                    TurnOverRuleId = q.TurnOverRuleId,
                    CustomerId = p.CustomerId,
                    DepartmentId = p.EnterpriseId,
                    Qty = q.ExpectQty,
                    InvItemExtProp = q.ItemExtProp,
                    IsIgnoreItemExtProp = q.IsIgnoreItemExtProp,
                    StorerCode = p.ShipperCode,
                    ProjectNo =q.AppointProject.IsNotEmpty() ? q.AppointProject:"*",
                    TaskNo =q.AppointTaskNo.IsNotEmpty()?q.AppointTaskNo:"*",
                    LotAtt01 = q.LotAtt01,
                    LotAtt02 = q.LotAtt02,
                    LotAtt03 = q.LotAtt03,
                    LotAtt04 = q.LotAtt04,
                    LotAtt05 = q.LotAtt05,
                    LotAtt06 = q.LotAtt06,
                    LotAtt07 = q.LotAtt07,
                    LotAtt08 = q.LotAtt08,
                    LotAtt09 = q.LotAtt09,
                    LotAtt10 = q.LotAtt10,
                    LotAtt11 = q.LotAtt11,
                    LotAtt12 = q.LotAtt12
                });

                var selLotLpnOnhand = AppRuntime.Service.Resolve<AssignStrategyController>().GetAssignOnhands(assignParams, assignOnhandDic, null, allowLess);
                bool isPack = false;
                // The parameter was built without OnhandUseData, so this reads what is present on
                // it after the strategy call. If any of that stock is packaged, both assignment
                // passes treat the line as packaged.
                if (assignParams.FirstOrDefault().OnhandUseData.Any(f => f.IsPack))
                    isPack = true;
                // 获取即时库存
                if (selLotLpnOnhand.Count <= 0)
                {
                    // If the strategy finds nothing, SelectLotLpnOnhand is tried for the full
                    // expected quantity. If that also finds nothing, the line fails validation.
                    selLotLpnOnhand = SelectLotLpnOnhand(p, q, q.ExpectQty, assignParams, assignOnhandDic, allowLess);
                }
                if (selLotLpnOnhand.Count <= 0)
                {
                    throw new ValidationException("物料:[{0}],货主:[{1}],项目号:[{2}],任务号:[{3}]没有足够库存进行分配".L10nFormat(q.ItemCode, p.ShipperCode,q.AppointProject.IsNotEmpty()?q.AppointProject:"*",q.AppointTaskNo.IsNotEmpty()?q.AppointTaskNo:"*"));
                }

                // Counts only the assignments that survived the removal above, so surplusQty is
                // the part still uncovered.
                decimal qty = p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id).Sum(a => a.AssignQty);
                decimal surplusQty = q.ExpectQty - qty;

                // When the stock found cannot cover the remainder, a first pass (isAllot false)
                // assigns what it can and stock is selected again for the rest. For example,
                // expect 100 with 20 kept gives 80; if 50 is available and 50 is assigned, 30
                // remains for the second pass.
                if (selLotLpnOnhand.Sum(s => s.AvailableQty) < surplusQty)
                {
                    surplusQty -= CreateNewSoAssign(p, q, selLotLpnOnhand, surplusQty, assignOnhandDic, isPack, false);
                    selLotLpnOnhand = SelectLotLpnOnhand(p, q, surplusQty, assignParams, assignOnhandDic, allowLess);
                }
                // The final pass runs with isAllot true. It is skipped when nothing remains or the
                // re-selection found no stock.
                if (surplusQty > 0 && selLotLpnOnhand.Count > 0)
                {
                    CreateNewSoAssign(p, q, selLotLpnOnhand, surplusQty, assignOnhandDic, isPack, true);
                }
                // The line is flagged for confirmation whenever isAssign is set, even if no new
                // assignment was created here.
                if (isAssign) needToConfirmDtlIds.Add(q.Id);
            });
        }

        /// <summary>
        /// Creates the assignments for one line from the selected stock and returns the total
        /// quantity they carry. That total is what AssignDtl subtracts from its remainder.
        /// </summary>
        private decimal CreateNewSoAssign(ShippingOrder p, ShippingOrderDetail q, List<LotLpnOnhand> selLotLpnOnhand,
            decimal qty, Dictionary<double, decimal> assignOnhandDic, bool isPack, bool isAllot)
        {
            decimal assignQty = 0;
            var onhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            // Template holding the order, line and item identity. The onhand controller calls use
            // it when building the actual assignment records.
            var newAssign = new ShippingOrderAssign
            {
                ShippingOrderId = p.Id,
                ShippingOrderDetailId = q.Id,
                ItemId = q.ItemId,
                IsManual = false
            };
            var material = Domain.RF.GetById<Item>(q.ItemId);
            newAssign.FEvtatroZczh1 = material.FEvtatroZczh1;
            newAssign.FEvtatroYxqx = material.FEvtatroYxqx;
            var inventoryAssignList = new List<ShippingOrderAssign>();
            // Supported items on an order with a work order are assigned through
            // SupportLotAssignOnhand first. qty is passed by ref, so the amount left for the next
            // step can change here.
            if (material.IsSupport && p.WorkOrderId != null)
                inventoryAssignList = onhandController.SupportLotAssignOnhand(inventoryAssignList, material, (double)p.WorkOrderId, newAssign, selLotLpnOnhand, ref qty, assignOnhandDic, isAllot, isPack);

            // The list returned by the support step is passed on. The wrong-lot or normal call
            // returns the list that gets numbered and added to the order.
            if (material.IsWrongLot && material.WrongLotQty > 0)
                inventoryAssignList = onhandController.WrongLotAssignOnhand(inventoryAssignList, material, newAssign, selLotLpnOnhand, qty, assignOnhandDic, isAllot,isPack);
            else
                inventoryAssignList = onhandController.AssignOnhand(inventoryAssignList, newAssign, selLotLpnOnhand, qty, assignOnhandDic, isAllot, isPack);

            inventoryAssignList.ForEach(a =>
            {
                #region 分配计划键值

                // Each new AssignId is the largest numeric suffix already on the order plus one.
                // Because each record is added before the next is numbered, existing D1 and D3
                // lead to D4 and then D5. Every existing AssignId must be one prefix character
                // followed by an integer, or int.Parse throws.
                var newAssignId = p.ShippingOrderAssignList.Count > 0
                    ? p.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1)))
                    : 0;
                a.AssignId = "D" + (newAssignId + 1).ToString().Trim();

                #endregion
                if (q.PurchaseOrderDetailId != null && q.ConvertFigre > 0)
                {
                    // For lines tied to a purchase order detail, the quantity is also expressed in
                    // purchase units. For example, 12 with a ConvertFigre of 5 gives 2.4, rounded
                    // to five decimals.
                    a.PurchaseAssignQty = Math.Round(a.AssignQty / q.ConvertFigre, 5);
                }
                p.ShippingOrderAssignList.Add(a);
            });
            assignQty = inventoryAssignList.Sum(s => s.AssignQty);
            return assignQty;
        }

        #region 公共方法

        /// <summary>
        /// 单据分配 指定是否允许缺货分配 和允许超额分配 分配是默认不创建任务
        /// </summary>
        /// <param name="shippingOrderIdList">出库单列表</param>
        /// <param name="allowLess">允许部分分配</param>
        /// <param name="allowMore">允许超额分配</param>
        /// <param name="isNotCreateTask">library 中需要使用 指定分配时是否创建任务 </param>
        public virtual void AssignShippingOrder(List<double> shippingOrderIdList, bool allowLess = false,
            bool allowMore = false, bool? isNotCreateTask = default)
        {
            // Everything, including the nested assignment and confirmation, runs in one WMS
            // transaction.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                #region 设置出库订单释放

                DB.Update<ShippingOrder>().Where(p => shippingOrderIdList.Contains(p.Id)).Execute();
                #endregion
                var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>()
                    .GetShippingOrders(shippingOrderIdList);
                // Any id that does not load as an order stops the whole batch.
                if (shippingOrderList.Count < shippingOrderIdList.Count)
                {
                    throw new ValidationException("您想分配的单据不存在于系统！".L10N());
                }

                AssignShippingOrder(shippingOrderList, allowLess, allowMore, isNotCreateTask);

                // Completion is reached only without an exception. Any validation failure leaves
                // the scope uncompleted, so the transaction is not committed.
                scope.Complete();
            }
        }
        /// <summary>
        /// 单据分配
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="allowLess">是否允许缺货分配</param>
        /// <param name="allowMore">是否允许超额分配</param>
        public virtual void AssignShippingOrder(EntityList<ShippingOrder> shippingOrderList, bool allowLess = false, bool allowMore = false, bool? isNotCreateTask = default)
        {
            // Every order must be released. All unreleased order numbers are reported together.
            var unReleaseOrder = shippingOrderList.Where(p => !p.IsRelease).Select(p => p.No).ToList();
            if (unReleaseOrder.Any())
            {
                throw new ValidationException("单据[{0}]未释放".L10nFormat(string.Join(",", unReleaseOrder)));
            }
            // Orders may only be assigned when audited, partly assigned, partly picked or partly
            // delivered.
            var notAllowAssignOrders = shippingOrderList.Where(p => p.OrderState != ShippingOrderState.Audited
            && p.OrderState != ShippingOrderState.PartAssign
            && p.OrderState != ShippingOrderState.PartPicking
            && p.OrderState != ShippingOrderState.PartDelivery).Select(p => p.No).ToList();
            if (notAllowAssignOrders.Count > 0)
            {
                throw new ValidationException("单据[{0}]状态必须为“审核、部分分配、部分拣货、部分发货之一".L10nFormat(string.Join(",", notAllowAssignOrders)));
            }
            // Picks lines with open quantity (ExpectQty greater than AssignQty) that are
            // themselves in one of the four allowed states. If no such line exists across all
            // orders, the call fails.
            var soDtlIdList = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList).Where(q => q.ExpectQty > q.AssignQty
            && (q.OrderState == ShippingOrderState.Audited || q.OrderState == ShippingOrderState.PartAssign || q.OrderState == ShippingOrderState.PartPicking || q.OrderState == ShippingOrderState.PartDelivery)).Select(p => p.Id).ToList();
            if (!soDtlIdList.Any()) throw new ValidationException("不存在可分配的订单明细".L10N());
            AssignShippingOrder(shippingOrderList, soDtlIdList, allowLess, allowMore, isNotCreateTask);
        }

        /// <summary>
        /// 出库订单明细分配
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="soDtlIdList"></param>
        /// <param name="allowLess"></param>
        /// <param name="allowMore"></param>
        public virtual void AssignShippingOrder(EntityList<ShippingOrder> soList, List<double> soDtlIdList, bool allowLess = false, bool allowMore = false, bool? isNotCreateTask = default)
        {
            //检查订单明细状态，如果状态为“申请取消”，报异常
            CheckSoIsReqCancel(soList, "分配".L10N());

            // Shared by every order and line in this batch and passed to every assignment call.
            var assignOnhandDic = new Dictionary<double, decimal>();

            // Filled by both assignment paths. Duplicates are removed before confirming.
            var needConfirmDtlIds = new List<double>();    //需要确认的出货单明细Id

            foreach (var so in soList)
            {
                var dtls = so.ShippingOrderDetailList.Where(q => soDtlIdList.Contains(q.Id)).ToList();
                if (!dtls.Any()) continue;
                var dtlSerialItemIds = new List<double>();
                bool isIdentProcFlag = false;
                // In package mode the confirmation flag is always true. Only object-serialized
                // items take the package path here.
                if (so.IsPickByPackage)//判断标志是否按包装分配
                {
                    isIdentProcFlag = true;
                    var dtlItemIds = dtls.Select(p => p.ItemId).Distinct().ToList();
                    var itemStockDatas = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(dtlItemIds);
                    if (itemStockDatas.Any(p => p.IsSerialNumber.GetValueOrDefault() && p.SerialModel == SerialModel.Object))
                    {
                        List<double> stockItemIds = itemStockDatas
                           .Where(p => p.IsSerialNumber.GetValueOrDefault() && p.SerialModel == SerialModel.Object)
                           .Select(p => p.ItemId)
                           .Distinct()
                           .ToList();
                        // Item ids of this order's lines whose stock data is serialized by object.
                        // These lines are excluded from AssignDtl below.
                        dtlSerialItemIds = dtlItemIds.Where(p => stockItemIds.Contains(p)).ToList();
                        List<ShippingOrderDetail> serialDtls = dtls.Where(p => dtlSerialItemIds.Contains(p.ItemId)).ToList();
                        if (serialDtls.Any())
                            AssignDtlPackage(so, serialDtls, needConfirmDtlIds, isIdentProcFlag, allowLess, allowMore);
                    }
                }
                else
                {
                    var wareHouseExt = AppRuntime.Service.Resolve<WareHouseExtController>()
                        .GetWareHouseExt(so.ShippingWareHouseId);
                    // Outside package mode, the shipping warehouse's IsAssign setting decides
                    // whether assigned lines are confirmed.
                    isIdentProcFlag = wareHouseExt.IsAssign;
                }
                // Lines not handled by package assignment go through lot/LPN assignment. In
                // package mode this covers the non-serialized items as well.
                var notSerialDtls = dtls.Where(p => !dtlSerialItemIds.Contains(p.ItemId)).ToList();
                if (notSerialDtls.Any())
                    AssignDtl(so, notSerialDtls, needConfirmDtlIds, assignOnhandDic, isIdentProcFlag, allowLess);
            }
            // All orders are saved once, after every order has been assigned, and before
            // confirmation runs.
            Domain.RepositoryFactory.Save(soList);
            // Confirmation runs only when some line was flagged. isNotCreateTask is passed through
            // unchanged.
            if (needConfirmDtlIds.Count > 0)
                ConfirmAssignShippingOrderDetail(needConfirmDtlIds.Distinct().ToList(), isNotCreateTask);
        }

        #endregion

        #endregion
    }
}
