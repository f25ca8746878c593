/*
 * Validates and performs picking of shipping orders against their confirmed allocations.
 * PickingShippingOrder loads the requested orders and opens a WMS transaction. It then checks that
 * the orders exist, are released and are in a pickable state, collects the qualifying allocation
 * and detail ids, and hands them to the three-argument PickingShippingOrder overload.
 * ValidatePicking enforces the allocation fields, the warehouse policies, the LPN and
 * stock-quantity rules, the lot counts and the serial numbers. SetShippingDetailPackQty and
 * PartPickingSoAssign update detail lines and split partly picked allocations. GetMixLabelType
 * grades a set of top-level labels by mixed packing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Labels;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Data;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        #region 拣货 + virtual void PickingShippingOrder(List<double> shippingOrderIdList, bool fromUI = false)

        private void ValidatePicking(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList, List<double> shippingOrderAssignIdList)
        {
            #region 校验分配
            // Only allocations whose ids were passed in are checked; a null or zero location id
            // both count as missing, and the error lists every offending order number joined by
            // commas.
            var soNos = shippingOrderList.Where(p => p.ShippingOrderAssignList.Any(q => shippingOrderAssignIdList.Contains(q.Id) && q.PickingStorageLocationId.GetValueOrDefault() == 0)).Select(p => p.No).ToList();//拣货库位为空
            if (soNos.Count > 0)
                throw new ValidationException("发运单为：{0}的分配信息请输入拣货库位！".L10nFormat(string.Join(",", soNos)));

            soNos = shippingOrderList.Where(p => p.ShippingOrderAssignList.Any(q => shippingOrderAssignIdList.Contains(q.Id) && q.PickingLotId.GetValueOrDefault() == 0)).Select(p => p.No).ToList();//拣货批次为空
            if (soNos.Count > 0)
                throw new ValidationException("发运单为：{0}的分配信息请输入拣货批次！".L10nFormat(string.Join(",", soNos)));

            soNos = shippingOrderList.Where(p => p.ShippingOrderAssignList.Any(q => shippingOrderAssignIdList.Contains(q.Id) && q.TargetStorageLocationId.GetValueOrDefault() == 0)).Select(p => p.No).ToList();//目标库位为空
            if (soNos.Count > 0)
                throw new ValidationException("发运单为：{0}的分配信息请输入目标库位！".L10nFormat(string.Join(",", soNos)));

            // Warehouse extension flags are compared with == true, so a null flag means the policy
            // is off for that warehouse.
            var shipWareHouseIdList = shippingOrderList.Select(p => p.ShippingWareHouseId).ToList();
            EntityList<WareHouseExt> wareHouseExtList = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(shipWareHouseIdList);
            var sameSLWareHouseIdList = wareHouseExtList.Where(p => p.IsSameSl == true).Select(p => p.WarehouseId).ToList();
            // In warehouses with the same-location policy, the picking location must equal the
            // allocated source location.
            soNos = shippingOrderList.Where(p => sameSLWareHouseIdList.Contains(p.ShippingWareHouseId)
                                            && p.ShippingOrderAssignList.Any(q => shippingOrderAssignIdList.Contains(q.Id) && q.SourceStorageLocationId != q.PickingStorageLocationId)
                                            ).Select(p => p.No).ToList();//根据策略检查：拣货库位必须=分配库位
            if (soNos.Count > 0)
                throw new ValidationException("发运单为：{0}的拣货库位与分配库位必须一致".L10nFormat(string.Join(",", soNos)));


            var sameLpnWareHouseIdList = wareHouseExtList.Where(p => p.IsSameLpn == true).Select(p => p.WarehouseId).ToList();
            // In warehouses with the same-LPN policy, the picking LPN must equal the allocated
            // LPN.
            soNos = shippingOrderList.Where(p => sameLpnWareHouseIdList.Contains(p.ShippingWareHouseId)
                                             && p.ShippingOrderAssignList.Any(q => shippingOrderAssignIdList.Contains(q.Id) && q.Lpn != q.PickingLpn)
                                             ).Select(p => p.No).ToList();//根据策略检查：拣货LPN必须=分配LPN
            if (soNos.Count > 0)
                throw new ValidationException("发运单为：{0}的拣货Lpn与分配Lpn必须一致".L10nFormat(string.Join(",", soNos)));
            #endregion

            #region 验证分配单
            List<ShippingOrderAssign> soAssignList = shippingOrderList.SelectMany(p => p.ShippingOrderAssignList).Where(q => shippingOrderAssignIdList.Contains(q.Id)).ToList();
            var invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            // The expired-stock check applies only to orders of type RP, RS or RT, and only to the
            // on-hand records of their selected allocations.
            var soIds = shippingOrderList.Where(p => p.OrderType == OrderType.RP || p.OrderType == OrderType.RS || p.OrderType == OrderType.RT).Select(p => p.Id).ToList();
            if (soIds.Any())
            {
                var onhandIds = soAssignList.Where(p => soIds.Contains(p.ShippingOrderId)).Select(p => p.LotLpnOnhandId).Distinct().ToList();
                if (invOnhandController.GetExpireOnhandCount(onhandIds) > 0)
                {
                    throw new ValidationException("存在已失效库存，无法拣货".L10N());
                }
            }

            foreach (ShippingOrderAssign soAssign in soAssignList)
            {
                // A target LPN of "*" or an empty one skips the LPN rules below.
                if (soAssign.TargetLpn.IsNotEmpty() && soAssign.TargetLpn != "*")
                {
                    // Loads on-hand records for every target LPN in the selected list except "*",
                    // then picks the one matching this allocation.
                    List<string> lpns = soAssignList.Where(p => p.TargetLpn != "*").Select(p => p.TargetLpn).ToList();
                    EntityList<LotLpnOnhand> onhands = invOnhandController.GetLotLpnOnHands(lpns);

                    var onhand = onhands.FirstOrDefault(p => p.Lpn == soAssign.TargetLpn);
                    // Picking LPN equal to target LPN means the pallet moves as a whole: it must
                    // have stock, and its full quantity must equal the picking quantity.
                    if (soAssign.PickingLpn == soAssign.TargetLpn && onhand == null)
                    {
                        throw new ValidationException("LPN【{0}】在库位【{1}】没有库存！".L10nFormat(soAssign.PickingLpn, soAssign.PickingStorageLocation.Code));
                    }
                    if (soAssign.PickingLpn == soAssign.TargetLpn && onhand != null && onhand.Qty != soAssign.PickingQty)
                    {
                        throw new ValidationException("LPN【{0}】只能整托移动！".L10nFormat(soAssign.PickingLpn));
                    }
                    // When moving into a different target LPN, that LPN may already exist only at
                    // the target location.
                    if (soAssign.PickingLpn != soAssign.TargetLpn && onhand != null && onhand.StorageLocationId != soAssign.TargetStorageLocationId)
                    {
                        throw new ValidationException("LPN【{0}】已经存在于库位【{1}】".L10nFormat(soAssign.TargetLpn, onhand.StorageLocation.Code));
                    }
                }

                // Picking from a different on-hand record than the allocated one needs the full
                // picking quantity available there; for example, picking 10 against 8 available
                // fails.
                if (soAssign.LotLpnOnhandId != soAssign.PickingLotLpnOnhandId && soAssign.PickingQty > soAssign.PickingLotLpnOnhand.AvailableQty)
                {
                    throw new ValidationException("拣货数量:{0}不能大于拣货库存的可用数{1}".L10nFormat(soAssign.PickingQty, soAssign.PickingLotLpnOnhand.AvailableQty));
                }
                // On the allocated record itself only the excess over the allocation is compared:
                // pick 12, allocated 10, available 1 gives 2 > 1 and fails.
                if (soAssign.LotLpnOnhandId == soAssign.PickingLotLpnOnhandId && soAssign.PickingQty - soAssign.AssignQty > soAssign.PickingLotLpnOnhand.AvailableQty)
                {
                    throw new ValidationException("“拣货数量-分配数”:{0}不能大于拣货库存的可用数{1}".L10nFormat(soAssign.PickingQty - soAssign.AssignQty, soAssign.PickingLotLpnOnhand.AvailableQty));
                }
            }
            #endregion

            #region 验证拣货单

            // Detail lines are limited to the selected ids, but the allocation list passed
            // alongside holds every allocation of the loaded orders.
            List<ShippingOrderDetail> soDetailList = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList).Where(q => shippingOrderDetailIdList.Contains(q.Id)).ToList();
            List<ShippingOrderAssign> soAssignList2 = new List<ShippingOrderAssign>();

            shippingOrderList.ForEach(p => soAssignList2.AddRange(p.ShippingOrderAssignList));

            CheckPickingLotCount(soDetailList, soAssignList2);
            #endregion

            #region SN检查
            // The serial number check receives only the selected allocations.
            PickingCheckSn(shippingOrderList, soAssignList);
            #endregion

        }
        private void SetShippingDetailPackQty(ShippingOrderDetail d, decimal dPickingQty, bool isAllowOut)
        {
            // The summed allocation may not exceed the ordered quantity minus the quantity already
            // picked, plus the allowed over-ship quantity when over-shipping is allowed. Example:
            // ordered 100, picked 70, so at most 30 more.
            if (dPickingQty > d.ExpectQty - d.PickingQty + (isAllowOut ? AppRuntime.Service.Resolve<ShippingOrderService>().GetAllowOutQty(d.OrderType, d.ShippingWarehouseId, d.ItemId, d.ExpectQty) : decimal.Zero))
            {
                throw new ValidationException("明细行[{0}]分配数汇总值需要小于等于明细的“订货数-拣货数+允许超发数".L10nFormat(d.LineNo));
            }
            // When over-shipping is not allowed, the running total is capped at the ordered
            // quantity.
            d.PickingQty += dPickingQty;
            if (!isAllowOut && d.PickingQty > d.ExpectQty)
            {
                d.PickingQty = d.ExpectQty;
            }
            // The purchase-unit quantity is derived only when a positive conversion figure exists,
            // which avoids dividing by zero; for example, picking 30 with a figure of 12 gives
            // 2.5, rounded to five decimals.
            if (d.PurchaseOrderDetailId.HasValue && d.PurchaseOrderDetail.ConvertFigre > decimal.Zero)
            {
                d.PurchasePickingQty = Math.Round(d.PickingQty / d.PurchaseOrderDetail.ConvertFigre, 5);
            }
        }
        /// <summary>
        /// Splits an allocation that was picked only in part: allocated 10 and picked 6 creates a
        /// new allocation and task for 4 and shrinks this one to 6. A null or zero picking
        /// quantity, or a full pick, leaves it untouched.
        /// </summary>
        private void PartPickingSoAssign(ShippingOrderAssign soAssign, int? maxAssignId, TaskManagement task)
        {
            if (soAssign.PickingQty > 0 && soAssign.PickingQty < soAssign.AssignQty)
            {
                var newSoAssign = this.SaveNewAssign(soAssign, maxAssignId, soAssign.AssignQty - soAssign.PickingQty.Value);

                this.SaveNewTask(task, soAssign.AssignQty - soAssign.PickingQty.Value, newSoAssign);

                soAssign.AssignQty = soAssign.PickingQty.Value;
            }
        }
        /// <summary>
        /// Returns 0 when no label is mixed-packed, 1 when some are, and 2 when child labels are
        /// found under the mixed ones.
        /// </summary>
        public virtual int GetMixLabelType(List<LabelBaseData> highestLabels)
        {
            var packHighestlabels = AppRuntime.Service.Resolve<PackingLabelExService>();
            int mixLabelType = 0;
            var mixNo = highestLabels.Where(p => p.IsMixPacking).Select(p => p.No).ToList();

            if (mixNo.Any())
            {
                //1：要rebuild 2要校验物料和数量
                mixLabelType = 1;
                   // Child labels are looked up by the mixed labels' numbers used as parent
                   // numbers.
                   var mixLabels = packHighestlabels.GetLabelBaseDatasByParentNos(mixNo);
                if (mixLabels.Any())
                {
                    var loadData = mixLabels.Select(p => new { p.No, p.ItemId });
                    var mixRelation = loadData.GroupBy(p => p.No).Select(p => new { PackageNo = p.Key, Count = p.Count() }).ToDictionary(p => p.PackageNo);
                    // Each GroupBy group holds at least one label, so any returned child label
                    // yields 2.
                    if (mixRelation.Any(p => p.Value.Count > 0)) mixLabelType = 2;
                }
            }

            return mixLabelType;
        }
        /// <summary>
        /// 发运单拣货，拣货的发运单信息不允许多次操作
        /// </summary>
        public virtual void PickingShippingOrder(List<double> shippingOrderIdList, bool fromUI = false)
        {
            var shippingOrderService = AppRuntime.Service.Resolve<ShippingOrderService>();
            // The orders are loaded before the transaction opens, with view properties eagerly
            // loaded for the checks below.
            EntityList<ShippingOrder> shippingOrderList = shippingOrderService.GetShippingOrders(shippingOrderIdList, new EagerLoadOptions().LoadWithViewProperty());
            List<double> shippingOrderDetailIdList = new List<double>();

            // Every check and the picking itself run in one WMS transaction; if anything throws,
            // Complete is never reached.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                (DB.Update<ShippingOrder>().Where(p => shippingOrderIdList.Contains(p.Id))).Execute();
                // Fewer loaded orders than requested ids means at least one id was not found.
                if (shippingOrderList.Count < shippingOrderIdList.Count)
                {
                    throw new ValidationException("您想拣货的发运单不存在于系统！".L10N());
                }

                // Orders allocated by package are rejected when the call comes from the UI, so
                // they can only be picked through the mobile path.
                if (fromUI && shippingOrderList.Any(p => p.IsPickByPackage))
                {
                    throw new ValidationException("按包装分配单据，只能在移动端拣货".L10N());
                }


                var notReleaseShippingOrderNos = shippingOrderList.Where(p => !p.IsRelease).Select(p => p.No).ToList();
                if (notReleaseShippingOrderNos.Count > 0)
                {
                    throw new ValidationException("发运单[{0}]还没释放，不能拣货！".L10nFormat(string.Join(",", notReleaseShippingOrderNos)));
                }
                // Pickable states are Assign, PartAssign, PartPicking and PartDelivery; any other
                // state rejects the whole batch.
                notReleaseShippingOrderNos = shippingOrderList.Where(q => q.OrderState != ShippingOrderState.Assign && q.OrderState != ShippingOrderState.PartAssign && q.OrderState != ShippingOrderState.PartPicking && q.OrderState != ShippingOrderState.PartDelivery).Select(p => p.No).ToList();
                if (notReleaseShippingOrderNos.Count > 0)
                {
                    throw new ValidationException("发运单[{0}]状态必须为“部分分配、分配、部分拣货、部分发货”之一！".L10nFormat(string.Join(",", notReleaseShippingOrderNos)));
                }
                var shippingOrderAssignIdList = new List<double>();
                // An allocation qualifies when it is not yet picked, is confirmed (IsConfirm is
                // true, not null) and is not being unconfirmed; its detail id is recorded once.
                shippingOrderList.ForEach(p => p.ShippingOrderAssignList.Where(q => !q.IsPicking && q.IsConfirm == true && !q.IsUnconfirmAssigning).ForEach(q =>
                {
                    shippingOrderAssignIdList.Add(q.Id);
                    if (!shippingOrderDetailIdList.Contains(q.ShippingOrderDetailId))
                    {
                        shippingOrderDetailIdList.Add(q.ShippingOrderDetailId);
                    }
                }));
                // A batch whose allocations are all picked or unconfirmed has nothing to do and is
                // rejected.
                if (shippingOrderAssignIdList.Count == 0)
                {
                    throw new ValidationException("当前没有数据需要拣货！".L10N());
                }
                // The in-memory order list and both id lists go to the overload that performs the
                // actual picking.
                PickingShippingOrder(shippingOrderList, shippingOrderDetailIdList, shippingOrderAssignIdList);

                // Commits only after the overload returns without an exception.
                ts.Complete();
            }
        }
        #endregion
    }
}
