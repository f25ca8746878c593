/*
 * Validates shipping orders before outbound work: cancelling a delivery, shipping out, and
 * deciding whether a prompt window should appear before shipping. Each method loads orders,
 * details, assignments or serial numbers through resolved services and checks them against order
 * state, warehouse picking settings, OQC results and quantities. The cancel and ship checks throw
 * ValidationException with a localized message at the first broken rule. The two window checks
 * return SoIsSowData flags instead. The methods share no state and can be called in any order.
 */
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.CSM;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items.Items;
using CYVIVO.PO;
using CYVIVO.Services;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.WMS.Shipment.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Query = CYVIVO.Domain.Query;
using Queryable = System.Linq.Queryable;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    ///发运单控制器
    ///</summary>
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 检查取消发货的发运单数据
        /// </summary>
        /// <param name="soList"></param>
        /// <param name="soDtlIds"></param>
        /// <param name="soSns"></param>
        /// <param name="itemStocDataDic"></param>
        public virtual void CheckUnDeliverSoData(EntityList<ShippingOrder> soList, List<double> soDtlIds, EntityList<ShippingOrderSn> soSns, Dictionary<double, ItemStockData> itemStocDataDic)
        {
           
            // One order in a state other than PartDelivery or Delivery rejects the whole batch
            // before any data is loaded.
            if (soList.Any(q => q.OrderState != ShippingOrderState.PartDelivery && q.OrderState != ShippingOrderState.Delivery)) throw new ValidationException("单据状态不是部分发货或已完成状态".L10N());
            // Label locations are fetched once for the distinct serials of all orders, then
            // filtered per assignment inside the loop.
            var labelSns = Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(soSns.Select(p => p.SN).Distinct().ToList(), null);
            var shippingOrderAssigns = Service.Resolve<ShippingOrderService>().GetShippingOrderAssignList(soList.Select(p => p.Id).ToList(),
                new EagerLoadOptions().LoadWithViewProperty());
            // The cancel time limit applies only when a CancelShippingConfig exists.
            var configValue = ConfigService.GetConfig(new CancelShippingConfig(), typeof(ShippingOrder));

            if (configValue != null)
            {
                // The limit is measured from the earliest shipping date across all assignments in
                // the batch. For example, with a limit of 24 and a first shipment 30 hours ago, 30
                // >= 24 throws.
                DateTime? minShippingDate = shippingOrderAssigns.Where(p => p.ShippingDate != null).Min(p => p.ShippingDate);
                if ((System.DateTime.Now - minShippingDate.Value).TotalHours >= (double)configValue.CancelTimeLimit)
                    throw new ValidationException("超过取消发货时间限制".L10N());
            }
            soList.ForEach(so =>
            {
                // Only this order's assignments for the requested detail ids count, and only with
                // a shipped quantity above zero (null counts as 0). An order with none fails.
                List<ShippingOrderAssign> soAssigns = shippingOrderAssigns.Where(p => p.ShippingOrderId == so.Id && soDtlIds.Contains(p.ShippingOrderDetailId) && p.ShippingQty.GetValueOrDefault() > 0).ToList();
                if (!soAssigns.Any()) throw new ValidationException("发运单:[{0}]不存在发货数＞0的订单分配明细".L10nFormat(so.No));
                soAssigns.ForEach(a =>
                {
                    // An item missing from the dictionary leaves stockData null, so its serial
                    // checks are skipped.
                    itemStocDataDic.TryGetValue(a.ItemId, out var stockData);
                    // These are the distinct serials shipped under this assignment for this order.
                    var soSnNos = soSns.Where(p => p.ShippingOrderId == so.Id && p.AssignId == a.AssignId && p.IsShipment).Select(p => p.SN).Distinct().ToList();
                    if (stockData != null && stockData.IsSerialNumber.HasValue && stockData.IsSerialNumber.Value)
                    {
                        if (!soSnNos.Any()) throw new ValidationException("发运单:[{0}]不存在是否发货=True的序列号".L10nFormat(so.No));
                        var sns = labelSns.Where(s => soSnNos.Contains(s.Sn)).ToList();
                        // Every label found for those serials must be in FinishedGoodsStock. The
                        // message lists each offending serial once.
                        if (sns.Any(s => s.SNState != SNState.FinishedGoodsStock)) throw new ValidationException("序列号:[{0}]不是出库状态".L10nFormat(string.Join(",", sns.Where(s => s.SNState != SNState.FinishedGoodsStock).Select(s => s.Sn).Distinct().ToList())));

                        // The conditions are joined with &&, so this throws only when a serial
                        // differs from the assignment's picked stock in every listed field at
                        // once.
                        if (sns.Any(s => s.ItemId != a.ItemId && s.ItemExtPropName != a.ItemExtPropName &&
                        s.Lot != a.PickingLotCode && s.OnhandState != a.PickingLotLpnOnhandState && s.StorerCode != a.PickingLotLpnOnhandStorerCode
                        && s.ProjectNo != a.PickingLotLpnOnhandProjectNo && s.TaskNo != a.PickingLotLpnOnhandTaskNo))
                            throw new ValidationException("发运单:[{0}]序列号与订单分配明细目标库存不一致".L10nFormat(so.No));

                        // For items tracked per serial, this throws when a serial differs from
                        // both the target location and the target LPN.
                        if (stockData.SerialModel == SerialModel.SerialNumberBySn && sns.Any(s=>s.StorageLocationId!= a.TargetStorageLocationId&&s.Lpn!=a.TargetLpn))
                        {
                            throw new ValidationException("发运单:[{0}]序列号与订单分配明细的目标库位或目标LPN不一致".L10nFormat(so.No));
                        }
                    }
                });
                // The package quantity check runs only when at least one label was found for the
                // batch.
                if (labelSns.Count > 0)
                {
                    var orderSns = soSns.Where(p => p.ShippingOrderId == so.Id && p.IsShipment);
                    var highestLabelBaseDatas = Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(orderSns.Select(f => f.SN).ToList());
                    // The top-level package quantities are summed and compared with the shipped
                    // serial quantities. For example, serials totalling 10 against packages
                    // totalling 12 throw.
                    decimal highestQty = highestLabelBaseDatas.Distinct().Sum(t => t.Qty);
                    decimal orderSnQty = orderSns.Sum(t => t.Qty);
                    if (highestQty != orderSnQty) throw new ValidationException("发运单:[{0}]序列号汇总数量:[{1}]不等于最上级包装汇总数量:[{2}]".L10nFormat(so.No, orderSnQty, highestQty));
                }

            });


            // Fully delivered orders using the PreShip allot model, where a null model counts as
            // its default, have their numbers passed on for a receipt ASN state check.
            var shippingOrderNo = soList.Where(p => p.OrderState == ShippingOrderState.Delivery &&
              p.AllotModel.GetValueOrDefault() == AllotModel.PreShip).Select(p => p.No).Distinct().ToList();
            if (shippingOrderNo.Any())
            {
                Service.Resolve<CYVIVO.EventMessages.IReceipt>().CheckAsnState(shippingOrderNo);
            }
            return;
        }

        /// <summary>
        /// 校验是否可以出库作业
        /// </summary>
        /// <param name="billIds"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual bool ValidatSoData(List<double> billIds)
        {
          

            // Set to true when a part-shipping order has PartPicking details whose confirmed
            // assignments are all picked. It is returned so the caller knows this case occurred.
            bool isShow = false;
              TransactionController controller = Service.Resolve<CYVIVO.Inventory.Transactions.TransactionController>();

            EntityList<ShippingOrder> shippingOrderList = Service.Resolve<ShippingOrderService>().GetShippingOrders(billIds);

            //发运单对应仓库扩展信息
            List<double> warehouseIds = shippingOrderList.Select(p => p.ShippingWareHouseId).Distinct().ToList();
            // Warehouse extensions are loaded before the existence check below. A warehouse
            // without an extension is treated as not requiring picking.
            EntityList<WareHouseExt> wareHouseExtList = Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseIds);

            // Fewer orders than requested ids means some id was not found.
            if (shippingOrderList.Count < billIds.Count)
            {
                throw new ValidationException("您想拣货的发运单不存在于系统！".L10N());
            }
            // These flags are reassigned for each order inside the loop, not accumulated across
            // orders.
            bool isPicking = false;
            bool isPartShipping = false;
            bool isOqc = false;

            var funTypes = shippingOrderList.Select(p => p.OrderType.ToString()).Distinct().ToList();

            // Functions are keyed by the order type text, so each order can look up whether its
            // type needs OQC.
            var funDict = controller.GetFunctions(funTypes).ToDictionary(p => p.Code, p => p);

            shippingOrderList.ForEach(p =>
            {
                var wareHouseExt = wareHouseExtList.FirstOrDefault(w => w.WarehouseId == p.ShippingWareHouseId);
                if (wareHouseExt != null)
                    isPicking = wareHouseExt.IsPicking;
                else
                    isPicking = false;

                // Only details that are neither cancelled nor delivered are subject to the picking
                // rules below.
                var shippingOrderDetail = p.ShippingOrderDetailList.Where(q => q.OrderState != ShippingOrderState.Cancel && q.OrderState != ShippingOrderState.Delivery).ToList();

                isPartShipping = p.IsPartShipping;

                Function fun = null;
                funDict.TryGetValue(p.OrderType.ToString(), out fun);
                isOqc = fun != null && fun.IsOqc;

                // For OQC order types, each detail in Assign, PartPicking or Picking must have
                // both its inspection state and its result set to Qualified.
                if (isOqc && p.ShippingOrderDetailList.Where(q => q.OrderState == ShippingOrderState.Assign || q.OrderState == ShippingOrderState.PartPicking || q.OrderState == ShippingOrderState.Picking).Any(q => q.QuaInspectionState.GetValueOrDefault() != QuaInspectionState.Qualified || q.InspectionResult.GetValueOrDefault() != InspectionResult.Qualified))
                {
                    throw new ValidationException("发运单:[{0}]明细的OQC状态不是已质检状态或检验结果不合格,不能进行发货操作!".L10nFormat(p.No));
                }

                //当不是部分发货,并且勾选了需要拣货
                if ((isPartShipping == false) && (isPicking == true) && (shippingOrderDetail.Any(q => q.OrderState != ShippingOrderState.Picking)))
                {
                    throw new ValidationException("当仓库勾选了需要拣货,单据不勾选是否部分发货,所选的明细[{0}]的状态必须是拣货才能发货!".L10nFormat(p.No));
                }

                // Without required picking or partial shipping, each open detail must be in Assign
                // or Picking.
                if ((isPartShipping == false) && (isPicking == false) && (shippingOrderDetail.Any(q => !(q.OrderState == ShippingOrderState.Assign || q.OrderState == ShippingOrderState.Picking))))
                {
                    throw new ValidationException("当仓库不勾选需要拣货,单据不勾选是否部分发货,所选的明细[{0}]的状态必须为分配、拣货状态才能发货!".L10nFormat(p.No));
                }

                // This is true when any open detail is still in PartPicking.
                var isReject = shippingOrderDetail.Any(q => q.OrderState == ShippingOrderState.PartPicking);

                if ((isPartShipping == true) && (isReject == true))
                {
                    var partSoDtlIds = shippingOrderDetail.Where(q => q.OrderState == ShippingOrderState.PartPicking).Select(q => q.Id).Distinct().ToList();
                    // Only confirmed assignments of the PartPicking details are checked. An empty
                    // list passes All, so isShow is still set.
                    var shippingOrderAssign = p.ShippingOrderAssignList.Where(q => partSoDtlIds.Contains((double)q.ShippingOrderDetailId) && q.IsConfirm).ToList();
                    if (!shippingOrderAssign.All(q => q.IsPicking)) throw new ValidationException("拣货未完成，不能发货!".L10N());
                    isShow = true;
                }
                // With picking required and no PartPicking detail, this throws when an open detail
                // is neither PartPicking by OrderState nor Picking by ShippingOrderState.
                if ((isPartShipping == true) && (isReject == false) && isPicking && (shippingOrderDetail.Any(q => q.OrderState != ShippingOrderState.PartPicking && q.ShippingOrderState != ShippingOrderState.Picking)))
                {
                    {
                        throw new ValidationException("没有拣货完成，不能发货!");
                    }
                }
                else if ((p.IsPartShipping == true) && (isReject == false) && (isPicking == false) && (shippingOrderDetail.Any(q => !(q.OrderState == ShippingOrderState.Assign || q.OrderState == ShippingOrderState.PartPicking || q.ShippingOrderState == ShippingOrderState.Picking))))
                {
                    {
                        throw new ValidationException("没有拣货完成，不能发货!");
                    }
                }
            });
            return isShow;
        }


        /// <summary>
        /// 校验是否显示提示框
        /// </summary>
        /// <param name="billIds"></param>
        /// <returns></returns>
        public virtual SoIsSowData IsCanShowWindow(List<double> billIds)
        {
            // Both flags start false and are returned unchanged when no rule fires. IsOnlyShow is
            // set true only for the non-partial case.
            SoIsSowData soIsSowData = new SoIsSowData();
            soIsSowData.IsShow = false;
            soIsSowData.IsOnlyShow = false;

            EntityList<ShippingOrder> shippingOrderList = Service.Resolve<ShippingOrderService>().GetShippingOrders(billIds);
            // These are open orders that do not allow partial shipping.
            List<ShippingOrder> no_partShippinglist = shippingOrderList.Where(p => p.IsPartShipping == false && p.OrderState != ShippingOrderState.Cancel && p.OrderState != ShippingOrderState.Delivery).ToList();

            // If any such order is not fully Picking, the method shows the window only and returns
            // before partial orders are examined.
            if (no_partShippinglist.Any(p => p.OrderState != ShippingOrderState.Picking))
            {
                soIsSowData.IsShow = true;
                soIsSowData.IsOnlyShow = true;

                return soIsSowData;
            }
            else
            {
                // Partial orders are reached only when every open non-partial order is already
                // Picking.
                List<ShippingOrder> partShippinglist = shippingOrderList.Where(p => p.IsPartShipping == true && p.OrderState != ShippingOrderState.Cancel && p.OrderState != ShippingOrderState.Delivery).ToList();


                //部分发货单是部分完成状态
                if (partShippinglist.Any(p => p.ShippingOrderDetailList.Any(q => q.OrderState == ShippingOrderState.PartDelivery)))
                {
                    List<ShippingOrderDetail> detailList = partShippinglist.SelectMany(p => p.ShippingOrderDetailList.Where(q => q.OrderState == ShippingOrderState.PartDelivery)).ToList();

                    // A PartDelivery detail passes when its assigned quantity covers expected
                    // minus cancelled and everything assigned is picked. For example, expect 10,
                    // cancel 2 and assign 8 give 8-10+2=0, which passes if 8 are picked and
                    // prompts if only 6 are.
                    if (!detailList.All(q => q.AssignQty - q.ExpectQty + q.CancelQty >= 0 && q.PickingQty == q.AssignQty))
                    {
                        soIsSowData.IsShow = true;
                        soIsSowData.IsOnlyShow = false;

                        return soIsSowData;
                    }
                }

                // Any partial-order detail still Audited, PartAssign, Assign or PartPicking also
                // prompts, with IsOnlyShow false.
                if (partShippinglist.Any(p => p.ShippingOrderDetailList.Any(q => q.OrderState == ShippingOrderState.Audited ||
                q.OrderState == ShippingOrderState.PartAssign || q.OrderState == ShippingOrderState.Assign || q.OrderState == ShippingOrderState.PartPicking)))
                {
                    soIsSowData.IsShow = true;
                    soIsSowData.IsOnlyShow = false;

                    return soIsSowData;
                }
                return soIsSowData;
            }
        }

        /// <summary>
        /// 校验是否显示提示框（通过发运单明细）
        /// </summary>
        /// <param name="billId"></param>
        /// <param name="billDtlIds"></param>
        /// <returns></returns>
        public virtual SoIsSowData IsCanShowWindowBySoDetail(double billId, List<double> billDtlIds)
        {
            SoIsSowData soIsSowData = new SoIsSowData();
            soIsSowData.IsShow = false;
            soIsSowData.IsOnlyShow = false;

            // The order is read only for IsPartShipping. The details are loaded separately by
            // their own ids.
            ShippingOrder so = RF.GetById<ShippingOrder>(billId, new EagerLoadOptions().LoadWithViewProperty());
            EntityList<ShippingOrderDetail> shippingOrderDetailList = Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(billDtlIds);
            

            // Same rule as in IsCanShowWindow, but applied only to the given details.
            if (so.IsPartShipping == false)
            {
                if (shippingOrderDetailList.Any(p => p.OrderState != ShippingOrderState.Picking))
                {
                    soIsSowData.IsShow = true;
                    soIsSowData.IsOnlyShow = true;

                    return soIsSowData;
                }
            }
            else
            {
                //部分发货单是部分完成状态
                if (shippingOrderDetailList.Any(p => p.OrderState == ShippingOrderState.PartDelivery))
                {
                    var detailList = shippingOrderDetailList.Where(q => q.OrderState == ShippingOrderState.PartDelivery).ToList();

                    // This uses the same quantity rule as IsCanShowWindow. For example, assign 8,
                    // expect 10, cancel 2 and pick 8 pass.
                    if (!detailList.All(q => q.AssignQty - q.ExpectQty + q.CancelQty >= 0 && q.PickingQty == q.AssignQty))
                    {
                        soIsSowData.IsShow = true;
                        soIsSowData.IsOnlyShow = false;

                        return soIsSowData;
                    }
                }
            }
           
            // This state check runs for both kinds of order. A non-partial order reaches it only
            // when every detail is Picking, so in effect it catches partial orders still before
            // picking completes.
            if (shippingOrderDetailList.Any(q => q.OrderState == ShippingOrderState.Audited ||q.OrderState == ShippingOrderState.PartAssign ||
                        q.OrderState == ShippingOrderState.Assign || q.OrderState == ShippingOrderState.PartPicking))
            {
                soIsSowData.IsShow = true;
                soIsSowData.IsOnlyShow = false;

                return soIsSowData;
            }
            return soIsSowData;
        }
    }
}
