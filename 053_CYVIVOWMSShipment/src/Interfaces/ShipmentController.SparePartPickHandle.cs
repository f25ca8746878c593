/*
 * Records manual spare-part picking against a shipping order, and lists delivery-plan lines
 * together with the stock that could fill them. The submit path checks each order line's state and
 * quantities and turns every submitted stock row into a confirmed assignment. It then recomputes
 * line and order states, saves the order, and posts inventory transactions, auto-finished tasks,
 * quality-inspection requests and pile records, all inside one WMS transaction scope. The
 * warehouse flag IsSameOnhand decides whether earlier confirmed assignments are cancelled first
 * and whether lines in Assign state may be picked. The lookup path fans each new delivery-plan
 * line out into one row per available stock record of its item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using System.Data;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Data;

using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;

using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Items;
using CYVIVO.Rbac;
using CYVIVO.Inventory.Task;
using CYVIVO.ShipPlan;
using CYVIVO.Inventory.Piles;
using CYVIVO.PO;
using DeliveryPlanState = CYVIVO.ShipPlan.DeliveryState;
using LotLpnOnhandState = CYVIVO.Inventory.Onhands.OnhandState;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, CYVIVO.EventMessages.WMS.Shipment.IShipmentService
    {
        #region 配件备货(新)
        /// <summary>
        /// Expects dtls to belong to so, and datas to carry the stock rows chosen for those lines.
        /// onhands, locs and lots are preloaded lookups that the rows are matched against by id or
        /// code. Nothing is committed unless every step succeeds, because Complete is the last
        /// statement in the scope.
        /// </summary>
        private void SubmitSparePartPickHandle(ShippingOrder so, List<ShippingOrderDetail> dtls, EntityList<ShippingOrderSn> soSns
            , EntityList<LotLpnOnhand> onhands, EntityList<StorageLocation> locs, EntityList<Lot> lots,
            List<SparePartModelPickModel> datas, WareHouseExt wareHouseExt)
        {
            var soCtl = AppRuntime.Service.Resolve<ShippingOrderController>();
            var transCtl = AppRuntime.Service.Resolve<ShippmentTransactionController>();
            var invCollectDataList = new List<InvCollectData>();
            var isSameOnhand = wareHouseExt.IsSameOnhand;
            // These ids drive both the state recalculation and the choice of lines that produce
            // inventory transactions later.
            List<double> soDetailIdList = dtls.Select(p => p.Id).Distinct().ToList();

            EntityList<ShippingOrderAssign> newAssigns = new EntityList<ShippingOrderAssign>();
            using (var ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<ShippingOrderDetail>()
                    .Where(l => soDetailIdList.Contains(l.Id))
                    .Execute();

                // SetAllowOutQty fills this list, and an entry's OutQty is added back to its
                // line's remaining quantity further down.
                List<AllowOutQtyData> allowOutQtyList = new List<AllowOutQtyData>();
                SetAllowOutQty(so, dtls, allowOutQtyList);
                // Cancellation happens only when stock is not shared. With shared stock, earlier
                // confirmed assignments stay, and a line in Assign state is rejected below.
                if (!isSameOnhand)
                {
                    //取消已经确认的分配记录
                    CancelConfirmAssign(so, dtls);
                }

                foreach (var dtl in dtls)
                {
                    // Pick rows from all submitted models are pooled and matched to this line by
                    // SoDtlId. A line with no rows is left untouched.
                    var onhandDatas = datas.SelectMany(p => p.Onhands).Where(p => p.SoDtlId == dtl.Id).ToList();
                    if (!onhandDatas.Any()) continue;

                    // The two state checks differ only in Assign: with shared stock an assigned
                    // line cannot be picked again, otherwise it can.
                    if (isSameOnhand && dtl.OrderState != ShippingOrderState.Audited
                        && dtl.OrderState != ShippingOrderState.PartAssign
                        && dtl.OrderState != ShippingOrderState.PartPicking
                        && dtl.OrderState != ShippingOrderState.PartDelivery)
                    {
                        throw new ValidationException(
                            "发运单明细行号:[{0}]状态不是审核、部分分配、部分拣货、部分发货之一,不能进行人工拣货操作".L10nFormat(dtl.LineNo));
                    }
                    if (!isSameOnhand && dtl.OrderState != ShippingOrderState.Audited
                        && dtl.OrderState != ShippingOrderState.Assign
                        && dtl.OrderState != ShippingOrderState.PartAssign
                        && dtl.OrderState != ShippingOrderState.PartPicking
                        && dtl.OrderState != ShippingOrderState.PartDelivery)
                    {
                        throw new ValidationException(
                            "发运单明细行号:[{0}]状态不是审核、分配、部分分配、部分拣货、部分发货之一,不能进行人工拣货操作".L10nFormat(dtl.LineNo));
                    }

                    // The remaining quantity is expected minus already assigned, plus any
                    // allowed-out quantity for the line. Example: expect 10, assigned 6 and OutQty
                    // 2 give 6, so a pick of 7 fails and a pick of 6 passes.
                    decimal assignQty = dtl.ExpectQty - dtl.AssignQty;
                    decimal pickingQty = onhandDatas.Sum(p => p.PickingQty);
                    var allocateDataItem = allowOutQtyList.FirstOrDefault(a => a.SourceId == dtl.Id);
                    assignQty += allocateDataItem?.OutQty ?? 0;
                    if (assignQty < pickingQty) throw new ValidationException("拣货数量:[{0}]超过了待拣数:[{1}]".L10nFormat(pickingQty,assignQty));

                    // Duplicate ids are collapsed, so a stock record's available quantity is
                    // counted once even when several rows point at it.
                    var dtlOnhandIds = onhandDatas.Select(p => p.Id).Distinct().ToList();
                    var dtlOnhands = onhands.Where(p => dtlOnhandIds.Contains(p.Id)).ToList();
                    if (dtlOnhands.Count == 0)
                    {
                        throw new ValidationException("当前拣货位置没有库存".L10N());
                    }
                    decimal onhandCanPickQty = dtlOnhands.Sum(p => p.AvailableQty);
                    if (onhandCanPickQty < pickingQty)
                    {
                        throw new ValidationException("当前拣货位置库存可用数为:{0},小于拣货数".L10nFormat(onhandCanPickQty));
                    }
                    foreach (var onhandData in onhandDatas)
                    {
                        // Locations are looked up by code within the shipping warehouse, and the
                        // lot by its code. Any of them may be null when the code is not found, and
                        // they are passed on as they are.
                        var sou = locs.FirstOrDefault(l => l.WarehouseId == so.ShippingWareHouseId && l.Code == onhandData.SourceLocCode);
                        var tlo = locs.FirstOrDefault(l => l.WarehouseId == so.ShippingWareHouseId && l.Code == onhandData.TargetLocCode);
                        var lot = lots.FirstOrDefault(l => l.Code == onhandData.Lot);
                        var assign = new ShippingOrderAssign();
                        GenerateSoAssignData(so, dtl, assign, onhandData, lot, sou, tlo);
                        // Both counters grow by the row's quantity. The source ERP warehouse is
                        // overwritten for each row, so the last row's source location decides it.
                        dtl.AssignQty += onhandData.PickingQty;
                        dtl.PickingQty += onhandData.PickingQty;
                        dtl.SourceErpWarehouseId = sou?.ErpWarehouseId;

                        so.ShippingOrderAssignList.Add(assign);
                        newAssigns.Add(assign);

                        // Every unconfirmed assignment of this line is marked Deleted; the one just
                        // added is confirmed, so it stays. Only rows that stay New are turned into
                        // inventory transactions below.
                        so.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == dtl.Id && !a.IsConfirm)
                            .ForEach(a => a.PersistenceStatus = PersistenceStatus.Deleted);
                        // Re-checks the lot count for this line against the assignment list, which
                        // now holds the new assignment. A row that breaks the rule aborts the
                        // whole submit.
                        var poDtls = so.ShippingOrderDetailList.Where(q => q.Id == onhandData.SoDtlId).ToList();
                        soCtl.CheckPickingLotCount(poDtls, so.ShippingOrderAssignList.ToList());
                    }
                    dtl.UpdateDate = DateTime.Now;
                }

                //计算物料状态并更新物料行状态及发运单状态
                var picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                // Line states are updated before the order state, and only for the submitted
                // lines.
                var soForUpdate = new List<ShippingOrder> { so };
                AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderDetailState(soForUpdate, soDetailIdList);
                AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(soForUpdate);

                HandleManualPkgAssignData(so, newAssigns, soSns, onhands);

                // Collects the lines that are sent for outgoing quality inspection after the
                // inventory postings.
                List<double> oqcSoDtlIds = new List<double>();
                dtls.Where(d => soDetailIdList.Contains(d.Id)).ForEach(d =>
                {
                    // Only assignments still marked New become inventory transactions, and each
                    // one carries the picker code.
                    so.ShippingOrderAssignList.Where(q => q.ShippingOrderDetailId == d.Id && q.PersistenceStatus == CYVIVO.Domain.PersistenceStatus.New)
                        .ForEach(q =>
                        {
                            invCollectDataList.Add(soCtl.PickingInvTransaction(so, d, q, picker));
                        });

                    // A line qualifies only when it has reached Picking, has an inspection state,
                    // and ships from a self-built warehouse.
                    if (d.OrderState == ShippingOrderState.Picking && d.QuaInspectionState != null
                        && so.ShippingWareHouse.LibraryType == LibraryType.SelfBuilt)
                    {
                        oqcSoDtlIds.Add(d.Id);
                    }
                });

                // Serial numbers are saved before the order. The task, inventory and pile steps
                // that follow all run after both saves.
                RepositoryFactory.Save(soSns);
                RepositoryFactory.Save(so);

                var assignslIds = newAssigns.Select(p => p.Id).ToList();
                var finishInvUserIds = new List<double> { AppRuntime.IdentityId };
                // Tasks are built for the new assignments and finished automatically, with the
                // current user as the finisher.
                List<TaskCollectData> tskData = CreateTaskData(soForUpdate, soDetailIdList, assignslIds, picker, finishInvUserIds);
                AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>().CreateAutoFinishTask(tskData);

                transCtl.InvTransaction(invCollectDataList);
                soCtl.AutoSentSoDtlOqcData(oqcSoDtlIds);

                List<string> pkfCodes = new List<string>();
                // A picking LPN that differs from the assignment's own LPN is recorded alongside
                // every target LPN, so piles are updated for both codes.
                var oldAssignLpns = newAssigns.Where(p => p.PickingLpn.IsNotEmpty() && p.PickingLpn != p.Lpn).Select(p => p.PickingLpn).ToList();
                if (oldAssignLpns.Any())
                {
                    pkfCodes.AddRange(oldAssignLpns);
                }
                pkfCodes.AddRange(newAssigns.Select(p => p.TargetLpn).ToList());

                //保存拣货记录
                AppRuntime.Service.Resolve<PileController>().UpdatePiles(pkfCodes, so.No, BusinessType.ShippingOrderPick);
                // Commits every save and posting above. An exception anywhere earlier skips this
                // line.
                ts.Complete();
            }
        }
        #endregion
		
		
		/// <summary>
		/// Returns rows for New delivery plans in the warehouse whose number matches no. It throws
		/// when none match, so an empty list is never returned. Stock is limited to Available
		/// records with positive available quantity, grouped by item. Example: a plan whose item
		/// has three such records yields three rows, one per record, while a plan with no stock
		/// yields one row mapped from the plan alone. Plans that share an item each receive all of
		/// that item's records, and the quantity is not split between them.
		/// </summary>
		[ApiService("配件备货(新)：扫描单号")]
        [return: ApiReturn("发货计划明细")]
        public virtual List<DeliveryPlanDtlModel> GetDeliveryPlanDtls(double warehouseId, string no)
        {
            List<DeliveryPlanDtlModel> models = new List<DeliveryPlanDtlModel>();

            var deliveryPlans = this.Query<DeliveryPlan>()
                .Where(p => p.No.Contains('%' + no + '%') && p.WarehouseId == warehouseId
                            && p.State == DeliveryPlanState.New)
                .LoadWithViewProperty()
                .ToList();
            if (deliveryPlans.Count == 0) throw new ValidationException("销售订单不存在！".L10N());

            var itemIds = deliveryPlans.Select(p => p.ItemId).ToList();
            var onhandsDic = this.Query<LotLpnOnhand>()
                    .Where(p => itemIds.Contains(p.ItemId) && p.WarehouseId == warehouseId && p.AvailableQty > decimal.Zero
                        && p.State == LotLpnOnhandState.Available).LoadWithViewProperty().ToList()
                    .GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());
            deliveryPlans.ForEach(p => {
                if (!onhandsDic.ContainsKey(p.ItemId))
                {
                   models.Add(p.MapTo<DeliveryPlanDtlModel>());
                }
                else
                {
                    // Each row starts from the plan's mapping, and its location, LPN, lot and
                    // quantity fields are then taken from the stock record.
                    foreach(var onhand in onhandsDic[p.ItemId])
                    {
                        var model = this.MapTo<DeliveryPlanDtlModel>(p);
                        model.LPN = onhand.Lpn;
                        model.SourceLocCode = onhand.LocationCode;
                        model.LocationName = onhand.LocationName;
                        model.ItemCode = onhand.ItemCode;
                        model.ItemName = onhand.ItemName;
                        model.QtyState = onhand.QtyState;
                        model.AvailableQty = onhand.AvailableQty;
                        model.LotCode = onhand.LotCode;
                        models.Add(model);
                    }
                }
            });
            return models;
        }
    }
}
