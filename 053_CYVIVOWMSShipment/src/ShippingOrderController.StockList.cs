/*
 * Part of the shipping-order controller that handles stock-list follow-up work.
 * CreateNewAssignData splits off a new allocation record (ShippingOrderAssign) with its own
 * quantity, saves it, and turns it into a pick task through CreateNewAssignTask and
 * TaskController. UpdateSoReqData spreads the picked and cancelled quantities of the given order
 * lines over their requirement details, then copies the totals up to delivery plans and outsourced
 * stock plans. The remaining methods work on a chosen subset of assigns, selected by id. They
 * release location locks through the warehouse and onhand controllers, check or update pile
 * (turnover box) data by LPN, and build inbound notices for distributed orders.
 */
using CYVIVO.Inventory.Commom;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Task;

using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.PO;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Strategy;
using System.Data;
using System.Resources;
using CYVIVO.Resources.Employees;
using ICSharpCode.SharpZipLib.Zip;
using CYVIVO.ShipPlan;
using CYVIVO.Threading;
using CYVIVO.LogEvent;
using CYVIVO.MES;
using CYVIVO.MES.OutSourceStockPlans;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        #region 私有方法
        /// <summary>
        /// 周转规则配置的批次字段 验证拣货批次批次数
        /// </summary>
        /// <param name="sortField"></param>
        /// <param name="lotCountLimit"></param>
        /// <param name="lotList"></param>
        void ValidateTurnOverRuleLotCount(SortField sortField, int lotCountLimit, List<Lot> lotList)
        {
            // Only the lot-code and production-batch fields are checked; any other SortField
            // passes without an exception.
            switch (sortField)
            {
                case SortField.LotCode:
                    // Counts every entry in lotList, with no de-duplication of codes, while the
                    // production-batch branch below counts distinct LotAtt04 values. With limit 2,
                    // lots coded A, A and B give a count of 3 and fail.
                    int lotCodeCount = lotList.Select(p => p.Code).ToList().Count;
                    if (lotCodeCount > lotCountLimit) { throw new ValidationException("拣货批次不允许超过周转规则配置的批次号批次数上限".L10N()); }
                    break;
                case SortField.LotAtt04:
                    // Duplicates are removed before counting: LotAtt04 values X, X and Y give 2,
                    // which passes a limit of 2.
                    int lotAtt04Count = lotList.Select(p => p.LotAtt04).ToList().Distinct().ToList().Count;
                    if (lotAtt04Count > lotCountLimit) { throw new ValidationException("拣货批次不允许超过周转规则配置的生产批次批次数上限".L10N()); }
                    break;
            }
        }
        /// <summary>
        /// 创建重建波次的参数
        /// </summary>
        /// <param name="so"></param>
        /// <param name="soDetail"></param>
        /// <param name="assign"></param>
        /// <param name="qty"></param>
        public virtual void CreateNewAssignData(ShippingOrder so, ShippingOrderDetail soDetail, ShippingOrderAssign assign, decimal qty) 
        {
            // Every identifying and stock field is copied from the source assign. Quantity comes
            // from the qty argument, so the new record picks qty from the same location, lot and
            // LPN.
            var assignData = new ShippingOrderAssign();
            assignData.ShippingOrderId = assign.ShippingOrderId;
            assignData.ShippingOrderDetailId = assign.ShippingOrderDetailId;
            assignData.ItemId = assign.ItemId;
            assignData.IsManual = assign.IsManual;
            assignData.ItemExtPropName = assign.ItemExtPropName;
            assignData.ItemExtProp = assign.ItemExtProp;
            assignData.SourceStorageLocationId = assign.SourceStorageLocationId;
            assignData.LotId = assign.LotId;
            // The new assign uses the same onhand record as the assign it was split from, and
            // CreateNewAssignTask keys its stock transaction by the new assign's own Id.
            assignData.LotLpnOnhandId = assign.LotLpnOnhandId;
            assignData.AssignQty = qty;
            // The new assign starts fully to be picked: picking quantity equals the assigned qty.
            assignData.PickingQty = assignData.AssignQty;
            assignData.ProjectNo = assign.ProjectNo;
            assignData.TaskNo = assign.TaskNo;
            assignData.StorerCode = assign.StorerCode;
            assignData.OnhandState = assign.OnhandState;
            assignData.Lpn = assign.Lpn;
            assignData.FEvtatroZczh1 = assign.FEvtatroZczh1;
            assignData.FEvtatroYxqx = assign.FEvtatroYxqx;
            // AssignId is treated as a one-letter prefix plus an integer. The prefix is stripped
            // and the highest number on the order is taken. With D1 and D3 present the max is 3
            // and the new id is D4; with no assigns it is D1. int.Parse throws if any existing id
            // has a non-numeric tail.
            var maxAssignIndex = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
            assignData.AssignId = "D" + (maxAssignIndex + 1).ToString().Trim();
            //采购的
            if (soDetail.PurchaseOrderDetailId.HasValue && soDetail.ConvertFigre > 0)
            {
                // Only purchase-linked lines with a positive ConvertFigre get a purchase-unit
                // quantity, rounded to 5 decimals. For example, 10 / 3 = 3.33333. A zero or
                // negative factor leaves the field unset and avoids a division by zero.
                assignData.PurchaseAssignQty = Math.Round(assignData.AssignQty / soDetail.ConvertFigre, 5);
            }
            // The assign is saved before the task is built, because the task's stock transaction
            // is keyed by assignData.Id.
            RepositoryFactory.Save(assignData);
            //创建拣货任务
            var employeeNo = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // The task data is recorded under the current user's employee code, looked up from
            // AppRuntime.IdentityId.
            var taskCollectDatas = this.CreateNewAssignTask(so, soDetail, assignData, employeeNo);
            // CreateNewAssignTask always returns exactly one entry, so this branch is always
            // taken.
            if (taskCollectDatas.Any())
            {
                var tasks = AppRuntime.Service.Resolve<TaskController>().CreateTask(taskCollectDatas);
                //自动执行任务分配规则
                AsyncHelper.InvokeSafe(() =>
                {
                    // Allot rules run on the tasks just created and are passed as a delegate to
                    // AsyncHelper.InvokeSafe rather than called inline.
                    AppRuntime.Service.Resolve<TaskController>().ExecuteTaskAllotRule(tasks);
                });
            }
        }
        /// <summary>
        /// 重新波次过后的拣货任务参数
        /// </summary>
        /// <param name="shippingOrder"></param>
        /// <param name="soDetail"></param>
        /// <param name="assign"></param>
        /// <param name="employeeNo"></param>
        /// <returns></returns>
        List<TaskCollectData> CreateNewAssignTask(ShippingOrder shippingOrder, ShippingOrderDetail soDetail, ShippingOrderAssign assign,string employeeNo) 
        {
            //拣货任务
            List<TaskCollectData> pickTasks = new List<TaskCollectData>();
            // Header data describing the shipping order and line. Transaction type and task level
            // are fixed to Shipping and FullLpn.
            BaseTransactionData baseTransactionData = new BaseTransactionData();
            baseTransactionData.StorerCode = shippingOrder.ShipperCode;
            baseTransactionData.BillNo = shippingOrder.No;
            baseTransactionData.BillId = shippingOrder.Id;
            baseTransactionData.BillDetailId = soDetail.Id;
            baseTransactionData.BillDetailNo = soDetail.LineNo;
            baseTransactionData.EmployeeNo =employeeNo;
            baseTransactionData.Remark = shippingOrder.Remark;
            baseTransactionData.SourceBillId = shippingOrder.SourceKey;
            baseTransactionData.SourceBillDtlId = soDetail.SourceKey;
            baseTransactionData.OrderType = shippingOrder.OrderType;
            baseTransactionData.TransactionId = shippingOrder.TransactionId;
            baseTransactionData.TransactionType = TransactionType.Shipping;
            baseTransactionData.TaskLevel = TaskLevel.FullLpn;
            var pickTask = new TaskCollectData();
            // One ToContainer task per assign. SecondLineNo carries the D-numbered AssignId,
            // linking the task back to the assign.
            pickTask.operationType = OperationType.ToContainer;
            pickTask.SecondLineNo = assign.AssignId;
            pickTask.Item = assign.Item;
            pickTask.Lot = assign.Lot;
            StockTrans pickStockTran = new StockTrans();
            pickStockTran.FromLpn = assign.Lpn;
            pickStockTran.FromLocationId = assign.SourceStorageLocationId;
            // The destination is the target location/LPN when a target location is set; otherwise
            // it is the picking location/LPN. If neither location has a value,
            // PickingStorageLocationId.Value throws InvalidOperationException.
            pickStockTran.ToLpn = assign.TargetStorageLocationId.HasValue ? assign.TargetLpn : assign.PickingLpn;
            pickStockTran.ToLocationId = assign.TargetStorageLocationId.HasValue ? assign.TargetStorageLocationId.Value : assign.PickingStorageLocationId.Value;
            pickStockTran.Qty = assign.AssignQty;
            // The move is keyed by the assign's Id and covers its whole AssignQty.
            pickTask.StockTransList.Add(assign.Id, pickStockTran);
            // This overwrites the StorerCode taken from the order's ShipperCode: owner, project,
            // task and stock state all come from the onhand record the assign draws on.
            baseTransactionData.StorerCode = assign.LotLpnOnhand.StorerCode;
            baseTransactionData.ProjectNo = assign.LotLpnOnhand.ProjectNo;
            baseTransactionData.TaskNo = assign.LotLpnOnhand.TaskNo;
            baseTransactionData.OnhandState = assign.LotLpnOnhand.State;
            pickTask.BaseTransactionData = baseTransactionData;
            // Item extension properties come from the order line, not from the assign.
            pickTask.ItemExtProp = soDetail.ItemExtProp;
            pickTask.ItemExtPropName = soDetail.ItemExtPropName;
            pickTasks.Add(pickTask);
            return pickTasks;
        }
     
        #endregion

        #region  扩展的方法
        /// <summary>
        /// 执行备货单行的出库
        /// </summary>
        /// <param name="shipOrderDetailIds"></param>
        public virtual void UpdateStockList(List<double> shipOrderDetailIds) { }

        /// <summary>
        /// 更新备货单的物流商角色存放的约定车牌号和约定司机账号
        /// </summary>
        /// <param name="soList"></param>
        public virtual void UpdateSoFeedInfo(List<ShippingOrder> soList, List<double> soDtlIds) { }
        /// <summary>
        /// 执行备货单行订单量强制完结
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="soDtlIds"></param>
        public virtual void CloseStockList(EntityList<ShippingOrder> soList, List<double> soDtlIds) { }
        /// <summary>
        /// 更新备货需求数据
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="soDtlIds"></param>
        public virtual void UpdateSoReqData(EntityList<ShippingOrder> soList, List<double> soDtlIds) 
        {
            // Requirement details are loaded for every order passed in, but only the lines in
            // soDtlIds supply picked and shipped quantities.
            List<double> soIds = soList.Select(p => p.Id).ToList();
            EntityList<ShippingOrderRequireDetail> soReqList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderRequireDetails(soIds, new EagerLoadOptions().LoadWithViewProperty());
            if (soReqList.Any() && soDtlIds.Any())
            {
                EntityList<ShippingOrderDetail> soDtlList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(soDtlIds);
                // These running totals carry between iterations. pickQty and cancelQty can roll
                // over from one requirement detail to the next when one detail cannot absorb them.
                decimal pickQty = 0,shipQty = 0,cancelQty = 0;
                bool isPickEmpty = true;
                // Purchase-linked requirement details are excluded from the spreading, and details
                // are processed in Id order, so earlier details are filled first.
                var soReqOrderList = soReqList.Where(p => !p.PurchaseOrderDetailId.HasValue).OrderBy(p => p.Id).ToList();
                foreach (var p in soReqOrderList)
                {
                    // Quantities are reloaded from this detail's own order lines only when nothing
                    // is carried over. cancelQty is the line ShipQty total minus the PickQty
                    // total. For example, ShipQty 10 and PickQty 8 give pickQty 8 and cancelQty 2.
                    if (isPickEmpty)
                    {
                        var soDtls = soDtlList.Where(t => t.SoReqDtlId == p.Id).ToList();
                        pickQty = soDtls.Sum(t => t.PickQty);
                        shipQty = soDtls.Sum(t => t.ShipQty);
                        cancelQty = shipQty - pickQty;
                    }
                    // Open quantity still to cover on this requirement: required minus already
                    // shipped minus already cancelled.
                    var rdQty = p.RequireQty - p.ShippingQty - p.CancelQty;
                    // A requirement with nothing left open is skipped and keeps its current
                    // values.
                    if (rdQty <= 0)
                    {
                        continue;
                    }
                    // Skipped when there is nothing to add: no picked quantity and no positive
                    // cancelled quantity.
                    if (pickQty <= 0 && cancelQty <= 0)
                    {
                        continue;
                    }
                    // If the open quantity absorbs everything picked, all of it is added and the
                    // next detail reloads its own totals. Example: open 10 and pick 8 gives
                    // ShippingQty +8.
                    if (rdQty >= pickQty)
                    {
                        p.ShippingQty += pickQty;
                        pickQty = 0;
                        isPickEmpty = true;
                    }
                    else
                    {
                        // Otherwise only the open part is added and the rest is carried. Example:
                        // open 5 and pick 8 gives ShippingQty +5, and 3 is carried. The next
                        // detail then uses that 3 instead of loading its own line totals.
                        p.ShippingQty += rdQty;
                        pickQty -= rdQty;
                        isPickEmpty = false;
                    }
                    // Cancellation fills what remains open after shipping. Continuing open 10 and
                    // pick 8, 2 remains, so a cancelQty of 2 is added in full. A larger cancelQty
                    // is capped at the remainder and the excess carries on.
                    var cancelRdQty = p.RequireQty - p.ShippingQty - p.CancelQty;
                    if (cancelRdQty >= cancelQty)
                    {
                        p.CancelQty += cancelQty;
                        cancelQty = 0;
                    }
                    else
                    {
                        p.CancelQty += cancelRdQty;
                        cancelQty -= cancelRdQty;
                    }
                }
                // The whole loaded list is saved, including the purchase-linked details the loop
                // never touches.
                RepositoryFactory.Save(soReqList);
                // Delivery plans linked to the non-purchase requirement details are refreshed from
                // them.
                var deliveryPlanIds = soReqList.Where(p => !p.PurchaseOrderDetailId.HasValue && p.DeliveryPlanId != null).Select(p => p.DeliveryPlanId.Value).Distinct().ToList();
                if (deliveryPlanIds.Any())
                {
                    EntityList<ShippingNoticePlan> deliveryPlans = AppRuntime.Service.Resolve<DeliveryPlanController>().GetShippingNoticePlans(deliveryPlanIds);
                    deliveryPlans.ForEach(deliveryPlan =>
                    {
                        var soReqList1 = soReqList.Where(p => !p.PurchaseOrderDetailId.HasValue && p.DeliveryPlanId == deliveryPlan.Id).ToList();
                        // Plan totals are summed over the requirement details loaded for these
                        // orders that point at the plan. They are set, not added to, so they
                        // reflect the values just computed.
                        deliveryPlan.ShipmentQty = soReqList1.Sum(p => p.ShippingQty);
                        deliveryPlan.CancelledQty = soReqList1.Sum(p => p.CancelQty);
                    });
                    // Plan state is recalculated from the new totals before the plans are saved.
                    AppRuntime.Service.Resolve<DeliveryPlanController>().UpdateDeliveryPlanState2(deliveryPlans);
                    RepositoryFactory.Save(deliveryPlans);
                }
                // Outsourced stock plans are matched through TicketCardDtlId, and their shipped,
                // picked and unpicked quantities are rebuilt the same way.
                var mesTicketIds = soReqList.Where(p => !p.PurchaseOrderDetailId.HasValue && p.TicketCardDtlId != null).Select(p => p.TicketCardDtlId.Value).Distinct().ToList();
                if (mesTicketIds.Any())
                {
                    EntityList<OutSourceStockPlan> outSourceStockPlans = AppRuntime.Service.Resolve<OutSourceStockPlanController>().GetOutSourceStockPlans(mesTicketIds);
                    outSourceStockPlans.ForEach(p =>
                    {
                        var perSoReqList = soReqList.Where(t => !t.PurchaseOrderDetailId.HasValue && t.TicketCardDtlId == p.Id).ToList();
                        var shippingQty = perSoReqList.Sum(t => t.ShippingQty);
                        var pickedQty = perSoReqList.Sum(t => t.PickingQty);
                        p.ShipQty = shippingQty;
                        p.UnPickQty = perSoReqList.Sum(t => t.UnPickQty);
                        p.PickQty = pickedQty;
                    });
                    AppRuntime.Service.Resolve<OutSourceStockPlanController>().UpdateOutSourceStockPlanState(outSourceStockPlans);
                    RepositoryFactory.Save(outSourceStockPlans);
                }
            }
        }
        #region 配送地点是否允许手工上架
        /// <summary>
        /// 是否允许手工上架的配送地点
        /// </summary>
        /// <param name="locId"></param>
        /// <returns></returns>
        public virtual bool GetIsAllowManualGrounding(double locId)
        {
            // The lookup is done by WarehouseController; the result is returned unchanged.
            var locIsAutoMatedLocationOutLock = AppRuntime.Service.Resolve<WarehouseController>().GetLocIsAllowManualGrounding(locId);
            return locIsAutoMatedLocationOutLock;
        }
        /// <summary>
        /// 确认备货单工艺路线填写的周转箱码是否存在在未被平库的周转箱下
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="soAssignIds"></param>
        void ValidaPickingPileData(EntityList<ShippingOrder> soList, List<double> soAssignIds)
        {
            // Only assigns in soAssignIds take part in the check.
            PileController pileCtl = AppRuntime.Service.Resolve<PileController>();
            // Target LPNs that are empty or the placeholder "*" are not checked. Duplicates are
            // removed within each order, but the same LPN on two orders appears twice in the list.
            List<string> pilingPickingNos = soList.SelectMany(p => p.ShippingOrderAssignList.Where(t => soAssignIds.Contains(t.Id) && t.TargetLpn.IsNotEmpty() && t.TargetLpn != "*").Select(t => t.TargetLpn).Distinct().ToList()).ToList();
            // The collected box codes are validated in one batch call, which reports any failure
            // itself.
            pileCtl.ValidateBatchPileData(pilingPickingNos);
        }
        /// <summary>
        /// 释放备货单分配表及拣货表的源储位与拣货储位锁定
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="shippingOrderAssignIds"></param>
        public virtual void UpdateAssignAndPickLocLock(EntityList<ShippingOrder> soList, List<double> shippingOrderAssignIds)
        {
            // A null or empty order list returns before any lock is touched.
            if (soList == null || !soList.Any())
                return;
            // Both the source location and, when set, the picking location of each chosen assign
            // are collected. Ids may repeat across orders.
            List<double> locIds = new List<double>();
            List<double> soAssignLocIds = soList.SelectMany(p => p.ShippingOrderAssignList.Where(t => shippingOrderAssignIds.Contains(t.Id)).Select(t => t.SourceStorageLocationId).Distinct().ToList()).ToList();
            locIds.AddRange(soAssignLocIds);
            List<double> soPickLocIds = soList.SelectMany(p => p.ShippingOrderAssignList.Where(t => shippingOrderAssignIds.Contains(t.Id) && t.PickingStorageLocationId.HasValue).Select(t => t.PickingStorageLocationId.Value).Distinct().ToList()).ToList();
            locIds.AddRange(soPickLocIds);
            // All collected ids are passed on to UpdateSoAssignLocLock, which does the unlocking.
            UpdateSoAssignLocLock(locIds);
        }
        /// <summary>
        /// 释放拣货储位锁定
        /// </summary>
        /// <param name="locIds"></param>
        public virtual void UpdateSoAssignLocLock(List<double>locIds) 
        {
            // Nothing is done for an empty list. A null list throws here.
            if (!locIds.Any()) return;
            var wareCtl = AppRuntime.Service.Resolve<WarehouseController>();
            var onhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            //批量释放配送地点是否允许手工上架
            var isAllowManualGroundingLocIds = wareCtl.GetIsAllowManualGroundingLocs(locIds.Distinct().ToList());
            if (isAllowManualGroundingLocIds.Any())
            {
                wareCtl.UpdateIsAutoMatedLocationOutLock(isAllowManualGroundingLocIds, false);
            }
            //批量释放储位
            var notInSoAllowManualGroundingLocIds = onhandCtl.GetLocNotOnhands(locIds.Where(p => !isAllowManualGroundingLocIds.Contains(p)).ToList());
            if (notInSoAllowManualGroundingLocIds.Any())
            {
                wareCtl.UpdateIsAutoMatedLocationOutLock(notInSoAllowManualGroundingLocIds, false);
            }
        }
        #endregion

        #region 更新拣货工序平库数据
        /// <summary>
        /// 根据备货单分配表的目标箱码更新拣货工序平库数据
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="shippingOrderAssignIds"></param>
        public virtual void UpdatePickingPileData(EntityList<ShippingOrder> soList, List<double> shippingOrderAssignIds)
        {
            // Each order is handled on its own and updates only the piles on its selected assigns.
            PileController pileCtl = AppRuntime.Service.Resolve<PileController>();
            soList.ForEach(delegate(ShippingOrder so)
            {
                // Only assigns whose Id is in shippingOrderAssignIds are used.
                var soAssignList = so.ShippingOrderAssignList.Where(p => shippingOrderAssignIds.Contains(p.Id)).ToList();
                var pilePickingNos = new List<string>();
                // A picking LPN that differs from the source LPN marks stock picked into a
                // separate box, so that box is updated too.
                var otherPickPileLipList = soAssignList.Where(p => p.PickingLpn.IsNotEmpty() && p.PickingLpn != p.Lpn).Select(p=>p.PickingLpn).Distinct().ToList();//是否拣货直接拣入周转箱
                if (otherPickPileLipList.Any())
                {
                    pilePickingNos.AddRange(otherPickPileLipList);
                }
                // Target LPNs are added without the empty or "*" filtering that
                // ValidaPickingPileData applies.
                pilePickingNos.AddRange(soAssignList.Select(p => p.TargetLpn).Distinct().ToList());
                // The final list is de-duplicated and tagged with the order number and the
                // ShippingOrder business type.
                pileCtl.UpdatePiles(pilePickingNos.Distinct().ToList(), so.No, BusinessType.ShippingOrder);
            });
        }
        #endregion

        #region 周转通知单
        /// <summary>
        /// 创建周转通知单
        /// </summary>
        /// <param name="billList"></param>
        /// <param name="billDtlIds"></param>
        public virtual void CreateOtherAsnBySo(EntityList<ShippingOrder> billList, List<double> billDtlIds)
        {
            // Assigns are loaded by order-line id, so only the lines in billDtlIds can contribute.
            EntityList<ShippingOrderAssign> shippingOrderAssignList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssigns(billDtlIds, new EagerLoadOptions().LoadWithViewProperty());
            var asnParamDatas = new List<OtherInAsnParamData>();
            // Notices are built only for orders in Delivery state with the Distributed allot model
            // and a receiving warehouse. The receiving warehouse becomes the notice's warehouse.
            billList.Where(p => p.OrderState == ShippingOrderState.Delivery && p.AllotModel == AllotModel.Distributed && p.RecWarehouseId != null).ForEach(so =>
            {
                var soAssignList = shippingOrderAssignList.Where(t => t.ShippingOrderId == so.Id && billDtlIds.Contains(t.ShippingOrderDetailId)).ToList();//备货单分配
                // One notice is produced per owner, project and task combination of the order's
                // assigns.
                var groupShipper = soAssignList.GroupBy(p => new { p.StorerCode, p.ProjectNo, p.TaskNo });//通知单按货主号，项目号分组
                groupShipper.ForEach(a =>
                {
                    OtherInAsnParamData asnParamData = new OtherInAsnParamData();
                    asnParamData.SoNo = so.No;
                    asnParamData.WarehouseId = so.RecWarehouseId.Value;
                    asnParamData.ShipperCode = a.Key.StorerCode;
                    asnParamData.ProjectNo = a.Key.ProjectNo;
                    asnParamData.TaskNo = a.Key.TaskNo;
                    // This selection holds the same assigns as the current group, found again by
                    // matching the key fields.
                    var soAssigns = soAssignList.Where(t => t.ShippingOrderId == so.Id && billDtlIds.Contains(t.ShippingOrderDetailId) && t.StorerCode == a.Key.StorerCode && t.ProjectNo == a.Key.ProjectNo && t.TaskNo == a.Key.TaskNo).ToList();
                    // The grouping key is an OtherInAsnDtlParamData built from line number, item,
                    // extension properties, stock state and lot. Assigns whose keys compare equal
                    // merge into one detail with AssignQty summed; for example, 3 and 4 give Qty
                    // 7.
                    var groupItems = soAssigns.GroupBy(t => new OtherInAsnDtlParamData { SoDtlLineNo = t.ShippingOrderDetailLineNo, ItemId = t.ItemId, ItemExtProp = t.ItemExtProp, ItemExtPropName = t.ItemExtPropName, OnhandState = (int)t.OnhandState, LotId = t.LotId, LotCode = t.LotCode }, (m, d) => new { Dtl = m, Qty = d.Sum(s => s.AssignQty) });
                    groupItems.ForEach(t =>
                    {
                        // A new detail object is filled from the key fields and the summed
                        // quantity.
                        OtherInAsnDtlParamData orderDetailParamData = new OtherInAsnDtlParamData();
                        orderDetailParamData.SoDtlLineNo = t.Dtl.SoDtlLineNo;
                        orderDetailParamData.ItemId = t.Dtl.ItemId;
                        orderDetailParamData.ItemExtProp = t.Dtl.ItemExtProp;
                        orderDetailParamData.ItemExtPropName = t.Dtl.ItemExtPropName;
                        orderDetailParamData.LotId = t.Dtl.LotId;
                        orderDetailParamData.OnhandState = t.Dtl.OnhandState;
                        orderDetailParamData.LotCode = t.Dtl.LotCode;
                        orderDetailParamData.Qty = t.Qty;
                        asnParamData.AsnDtlParamDatas.Add(orderDetailParamData);
                    });
                    asnParamDatas.Add(asnParamData);
                });
            });
            // The receipt service is called once, with all notices together, and only when at
            // least one was built.
            if (asnParamDatas.Any())
            {
                AppRuntime.Service.Resolve<IReceipt>().CreateOtherInAsnData(asnParamDatas);
            }
        }
        #endregion
        #endregion
    }
}
