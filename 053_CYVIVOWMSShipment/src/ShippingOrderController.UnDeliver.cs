/*
 * Part of the shipping order controller that runs whole deliveries and undoes a delivery. Undoing
 * a delivery hands the shipped and cancelled quantities of a detail back to the outsourced stock
 * plans behind its requirement lines. It also builds the inventory record that moves the assigned
 * stock back as allotted stock. A whole delivery validates the orders, ships them, updates
 * purchase order and ASN return quantities, and then calls HandleInterface. HandleInterface
 * consumes the shipment serials and close-stock detail ids that the shipping step has filled in.
 */
using CYVIVO.WMS.Common;
using CYVIVO.Services;
using System.Linq;
using CYVIVO.Domain;
using System.Data;
using System.Linq.Expressions;
using CYVIVO.Core;
using System.Threading.Tasks;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Tar;
using CYVIVO.Rbac;
using CYVIVO.Reflection;
using CYVIVO.Oauth2Request;
using CYVIVO.Common;
using Newtonsoft.Json.Linq;
using System.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using Newtonsoft.Json;
using Op = CYVIVO.Inventory.Transactions.TransactionType;



namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController
    {
        /// <summary>
        /// Spreads the detail's ShippingQty and CancelQty back over the requirement lines that have
        /// a ship plan, visiting the smallest ShippingQty first. It lowers each line and the
        /// matching plan's ShippedQty or ChipBackQty by the same amount. Lines without a ship plan
        /// are left untouched.
        /// </summary>
        void UnDeliverUpdateOutSourceStock(EntityList<ShippingOrderRequireDetail> soReqDtlList, ShippingOrderDetail soDetail)
        {
            // Distinct ids, so each plan is loaded once even when several lines share it.
            var planIds = soReqDtlList.Where(p => p.ShipPlanId != null).Select(p => p.ShipPlanId.Value).Distinct().ToList();
            var planList = Resolve<CYVIVO.MES.OutSourceStockPlans.OutSourceStockPlanController>().GetOutSourceStockPlans(planIds);

            var qty = soDetail.ShippingQty;
            var cancelQty = soDetail.CancelQty;
            foreach (var item in soReqDtlList.Where(p => p.ShipPlanId != null).OrderBy(p => p.ShippingQty))
            {
                // Once the whole shipped quantity has been given back, no further lines are
                // changed.
                if (qty <= 0) continue;

                // When this line covers what is left, it gives back the rest and nothing carries
                // to later lines.
                if (item.ShippingQty >= qty)
                {
                    item.ShippingQty -= qty;
                    if (item.ShipPlanId != null)
                    {
                        planList.Where(p => p.Id == item.ShipPlanId).ForEach(p => p.ShippedQty -= qty);
                    }
                    qty = 0;
                }
                else
                {
                    // The line cannot cover what is left, so it is emptied and the remainder moves
                    // on. For example, with ShippingQty 5 over lines of 2 and 4: the first line
                    // drops to 0 and qty becomes 3, then the second line drops to 1 and qty
                    // becomes 0.
                    if (item.ShipPlanId != null)
                    {
                        planList.Where(p => p.Id == item.ShipPlanId).ForEach(p => p.ShippedQty -= item.ShippingQty);
                    }
                    qty = qty - item.ShippingQty;
                    item.ShippingQty = 0;
                }

                if (cancelQty <= 0) continue;

                // The cancelled quantity is handed back in the same way, but against CancelQty and
                // the plan's ChipBackQty.
                if (item.CancelQty >= cancelQty)
                {
                    item.CancelQty -= cancelQty;
                    if (item.ShipPlanId != null)
                    {
                        planList.Where(p => p.Id == item.ShipPlanId).ForEach(p => p.ChipBackQty -= cancelQty);
                    }
                    cancelQty = 0;
                }
                else
                {
                    if (item.ShipPlanId != null)
                    {
                        planList.Where(p => p.Id == item.ShipPlanId).ForEach(p => p.ChipBackQty -= item.CancelQty);
                    }
                    cancelQty = cancelQty - item.CancelQty;
                    item.CancelQty = 0;
                }

            }

            // Plans are re-evaluated and saved only if some line referenced one.
            if (planIds.Any())
            {
                Resolve<CYVIVO.MES.OutSourceStockPlans.OutSourceStockPlanController>().UpdateOutSourceStockPlanState(planList);
                RepositoryFactory.Save(planList);
            }

        }


        /// <summary>
        /// Does nothing here. It is virtual, so a derived controller can take part in undoing a
        /// delivery.
        /// </summary>
        public virtual void UnDeliverOverOnhandData(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail) { }

        /// <summary>
        /// Builds the inventory record for undoing this assignment as an Tran_UnShippingOrder
        /// transaction, taking bill, party and source keys from the order, the detail and the
        /// assignment.
        /// </summary>
        InvCollectData UnDeliverInvTransaction(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail, ShippingOrderAssign shippingOrderAssign, string employeeNo)
        {
            var invTransactionData = new InvTransactionData();
            invTransactionData.StorerCode = shippingOrder.ShipperCode;
            invTransactionData.BillNo = shippingOrder.No;
            invTransactionData.BillId = shippingOrder.Id;
            invTransactionData.BillDetailNo = shippingOrderDetail.LineNo;
            invTransactionData.BillDetailId = shippingOrderDetail.Id;
            invTransactionData.EmployeeNo = employeeNo;
            invTransactionData.Remark = shippingOrderAssign.Remark;
            invTransactionData.SourceBillId = shippingOrder.SourceKey;
            invTransactionData.SourceBillDtlId = shippingOrderDetail.SourceKey;
            invTransactionData.OrderType = shippingOrder.OrderType;
            invTransactionData.TransactionType = Op.Tran_UnShippingOrder;
            invTransactionData.TransactionId = shippingOrder.TransactionId;
            invTransactionData.SupplierId = shippingOrder.SupplierId;
            invTransactionData.CustomerId = shippingOrder.CustomerId;
            invTransactionData.EnterpriseId = shippingOrder.EnterpriseId;
            invTransactionData.ProjectNo = shippingOrderAssign.PickingLotLpnOnhand?.ProjectNo;
            invTransactionData.TaskNo = shippingOrderAssign.PickingLotLpnOnhand?.TaskNo;
            var stockTrans = new StockTrans();
            // Needs TargetStorageLocationId and PickingLotLpnOnhand to be set, because both are
            // read without a null check.
            stockTrans.ToLocationId = shippingOrderAssign.TargetStorageLocationId.Value;
            stockTrans.ToLpn = shippingOrderAssign.TargetLpn;
            stockTrans.ToOnhandState = shippingOrderAssign.PickingLotLpnOnhand.State;
            // A missing ShippingQty becomes 0.
            stockTrans.Qty = shippingOrderAssign.ShippingQty.GetValueOrDefault();
            // The stock is booked into allotted quantity (isToAllottedQty true) and not taken out
            // of it (isFromAllottedQty false).
            var invCollectData = new InvCollectData
            {
                item = shippingOrderAssign.Item,
                lot = shippingOrderAssign.PickingLot,
                stockTrans = stockTrans,
                baseTransactionData = invTransactionData,
                isFromAllottedQty = false,
                isToAllottedQty = true,
                ItemExtProp = shippingOrderDetail.ItemExtProp,
                ItemExtPropName = shippingOrderDetail.ItemExtPropName,
                IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp,
            };
            return invCollectData;
        }

        #region 发货执行

        /// <summary>
        /// Order matters here. Cancel requests and red-card checks run first. CheckDeliverSoData
        /// then produces the serial data that HandleWholeDeliverySoData ships.
        /// HandleWholeDeliverySoData also fills shipmentSns and closeStockSoDtlIds, which
        /// HandleInterface needs afterwards.
        /// </summary>
        public virtual void WholeDeliverySoDatas(EntityList<ShippingOrder> soList, List<double> soDtlIds, List<double> noSoDtlIds, List<double> hasWaySoDtlIds, Dictionary<double, HandlingWay?> handlingDicts)
        {
            CheckSoIsReqCancel(soList, "发货".L10N());

            DeliverValidationRedCard(soList, soDtlIds);

            var isForceHandling = false;
            var forceHandlingSoDtlIds = new List<double>();
            // Details marked HandlingWay.Force are collected so the delivery check can treat them
            // as forced. If there are none, isForceHandling stays false.
            if (handlingDicts != null)
            {
                forceHandlingSoDtlIds = handlingDicts.Where(p => p.Value.GetValueOrDefault() == HandlingWay.Force).Select(p => p.Key).Distinct().ToList();
                if (forceHandlingSoDtlIds.Any()) isForceHandling = true;
            }

            var deliverSnDatas = CheckDeliverSoData(soList, soDtlIds, isForceHandling, forceHandlingSoDtlIds);

            var shipmentSns = new List<string>();
            var closeStockSoDtlIds = new List<double>();
            HandleWholeDeliverySoData(soList, deliverSnDatas, noSoDtlIds, hasWaySoDtlIds, soDtlIds, handlingDicts, shipmentSns, closeStockSoDtlIds);
            Resolve<ShippingOrderService>().UpdatePurchaseOrderQty(soList, soDtlIds, 1, false);//新增的发货量大于0（入）
            Resolve<ShippingOrderService>().HandleAsnReturnQty(soList, soDtlIds, 0);
            HandleInterface(soList, soDtlIds, shipmentSns, closeStockSoDtlIds);
        }

        #endregion

        /// <summary>
        /// Follow-up updates after a delivery. Schedule, stock list and feed information are
        /// refreshed for the given detail ids. Stock lists are closed only for the ids collected
        /// during shipping.
        /// </summary>
        public virtual void HandleInterface(EntityList<ShippingOrder> soList, List<double> soDtlIds, List<string> shipmentSns, List<double> closeStockSoDtlIds)
        {
            ProcessShippingOrderSchedule(soList.ToList(), 10, string.Empty, soDtlIds, shipmentSns);
            UpdateStockList(soDtlIds);
            UpdateSoFeedInfo(soList.ToList(), soDtlIds);
            if (closeStockSoDtlIds.Any())
            {
                CloseStockList(soList, closeStockSoDtlIds);
            }
            // Finished-goods issues that come from an outsourced stock plan write back to the plan
            // and the outsourced order. Every other order updates the dock instead. The
            // return-bill write-back runs for all orders.
            var outSourceStockIds = soList.Where(p => p.OrderType == CYVIVO.Core.Enums.OrderType.SOInvFinishedGoodsIssue && p.SourceType == CYVIVO.Inventory.Task.SourceType.OutSourceStockPlan).Select(f => f.Id).ToList();
            var outSideIds = soList.Where(p => !(p.OrderType == CYVIVO.Core.Enums.OrderType.SOInvFinishedGoodsIssue && p.SourceType == CYVIVO.Inventory.Task.SourceType.OutSourceStockPlan)).Select(f => f.Id).ToList();
            UpdateLesDockByShipment(outSideIds);//自动接口任务 更新月台信息
            UpdateOutSourceStockByShipment(outSourceStockIds);//回写外协备料计划付货数量
            UpdateOutSourceItemBillByShipment(outSourceStockIds);  //回写外协订单状态
            UpdateOutSourceReturnBillByShipment(soList.ToList(), soDtlIds,shipmentSns);//回写外协退料单出库量
        }

    }
}
