/*
 * Reads, validates, closes and un-assigns virtual warehouse outbound orders and their shipping
 * order details, and decides whether a client should show a prompt before details are removed.
 * Each write method opens a "WMS" transaction scope, loads bills through ShippingOrderService,
 * checks their states, changes headers, details and assignment rows in memory, and saves the bill
 * list before completing the scope. Both un-assign entry points pass into one private method,
 * which gathers inventory collect data for a single AllotInvTransaction call. The two prompt
 * methods return an SoIsSowData whose flags are both false unless a state rule matches.
 */
using CYVIVO;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Services;
using CYVIVO.WMS.Shipment.Models;
using System;
using System.Collections.Generic;
using System.Linq;
namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 销售订单控制器
    /// </summary>
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 获得待补货的订单明细列表
        /// </summary>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailsForReplenish(double itemId, double wareHouseId,
            string itemExtProp)
        {
            // Both levels must pass: the header must be in the given warehouse, Audited and
            // released, and the detail must match the item, be Audited itself and have exactly the
            // same ItemExtProp.
            return Query<ShippingOrderDetail>().Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id &&
                                                                        y.ShippingWareHouseId == wareHouseId &&
                                                                        y.OrderState == ShippingOrderState.Audited &&
                                                                        y.IsRelease)
                                               .Where(p => p.ItemId == itemId && p.OrderState == ShippingOrderState.Audited &&
                                                           p.ItemExtProp == itemExtProp)
                                               .ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 批量获取虚拟出库单
        /// </summary>
        public virtual EntityList<VirtualWhOutSo> GetVirtualWhOutSos(List<double> billIds)
        {
            // The id list goes through SplitContains, and its lambda runs one Contains query for
            // each id set it is handed.
            return billIds.SplitContains(ids => Query<VirtualWhOutSo>().Where(p => ids.Contains(p.Id))
                                                               .ToList(eagerLoading: new EagerLoadOptions().LoadWithViewProperty()));
        }


        /// <summary>
        /// 获取出库单子表(非明细)
        /// </summary>
        public virtual EntityList<VirtualWhOutSoDetail> GetUnManualVirtualWhOutSoDetails(double shippingOrderId,
            PagingInfo pagingInfo, string keyword)
        {
            // Only details with quantity still to assign are listed. A line with ExpectQty 10 and
            // AssignQty 10 gives 0 and is left out, while AssignQty 7 leaves 3 and is kept.
            var query = Query<VirtualWhOutSoDetail>()
                        .Where(p => p.ShippingOrderId == shippingOrderId
                                && (p.OrderState == ShippingOrderState.Audited ||
                                    p.OrderState == ShippingOrderState.PartAssign ||
                                    p.OrderState == ShippingOrderState.Assign) && p.ExpectQty - p.AssignQty > 0);
            if (keyword.IsNotEmpty())
                query.Where(p => p.LineNo.Contains(keyword));
            return query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 虚拟出库单  有入库单明细 但是出库单没有数量的情况，删除入库单明细
        /// </summary>
        public virtual void ValidateSoVirtualWhPoQty(VirtualWhOutSo shippingOrder,
           VirtualWhOutSoDetail shippingOrderDetail)
        {

            // Only Return orders are checked against purchase order return quantities; other order
            // types pass with no check.
            if (shippingOrder.OrderType != OrderType.Return) return;
            // Non-cancelled details that point to a purchase order detail are grouped by it, and
            // their ExpectQty is summed. Two lines of 3 and 4 on the same purchase order detail
            // give one entry of 7.
            var purchaseOrderQty = shippingOrder.ShippingOrderDetailList
                                                .Where(p => p.PurchaseOrderDetailId.HasValue &&
                                                            p.OrderState != ShippingOrderState.Cancel)
                                                .GroupBy(p => p.PurchaseOrderDetailId)
                                                .Select(p => new { Id = p.Key, ExpectQty = p.Sum(a => a.ExpectQty) }).ToList();
            //只有1条明细编辑时触发验证
            if (purchaseOrderQty.Count == 0 && shippingOrderDetail != null && shippingOrderDetail.PurchaseOrderDetailId.HasValue)
            {
                // This branch runs only when no detail on the order links a purchase order detail
                // and a single edited detail was given. Its ExpectQty is checked against that
                // purchase order detail's UnCreateReturnQty.
                var poDtl = shippingOrderDetail.PurchaseOrderDetailId.Value.GetById<PurchaseOrderDetail>();
                if (poDtl != null && shippingOrderDetail.ExpectQty > poDtl.UnCreateReturnQty)
                    throw new ValidationException("订单数:[{0}]不能大于未建单可退货数:[{1}]".L10nFormat(shippingOrderDetail.ExpectQty, poDtl.UnCreateReturnQty));
            }

            var eagerLoading = new EagerLoadOptions();
            eagerLoading.LoadWith(PurchaseOrderDetail.PurchaseOrderProperty);

            var poDetailIds = purchaseOrderQty.Select(p => p.Id).ToList();
            // The purchase order details are loaded with their PurchaseOrder, and an empty id list
            // gives an empty list, so no check runs.
            var soDtlList = Query<PurchaseOrderDetail>().Where(p => poDetailIds.Contains(p.Id)).ToList(eagerLoading: eagerLoading);

            soDtlList.ForEach(p =>
            {
                // When a detail was passed, its own ExpectQty is compared with each purchase order
                // detail. Otherwise the grouped sum is used, so a sum of 7 against an
                // UnCreateReturnQty of 5 throws.
                var qty = 0M;
                if (shippingOrderDetail != null)
                {
                    qty = shippingOrderDetail.ExpectQty;
                }
                else if (purchaseOrderQty.FirstOrDefault(c => c.Id == p.Id) != null)
                    qty = purchaseOrderQty.FirstOrDefault(c => c.Id == p.Id).ExpectQty;
                if (qty > p.UnCreateReturnQty)
                    throw new ValidationException("汇总订单数:[{0}]不能大于未建单可退货数:[{1}]".L10nFormat(qty, p.UnCreateReturnQty));
            });


        }

        #region 订单删除
        /// <summary>
        /// 关闭销售出库单
        /// </summary>
        public virtual void CloseVirtualWhOutSos(List<double> billIds)
        {
            // Complete is reached only if the state check, the quantity update and the save all
            // succeed.
            using (var transScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<ShippingOrder>().Where(p => billIds.Contains(p.Id)).Execute();
                var billList = Resolve<ShippingOrderService>().GetShippingOrders(billIds);
                // Every bill must be Audited. The message lists the numbers of all bills that are
                // not, joined by commas.
                if (billList.Any(p => p.OrderState != ShippingOrderState.Audited))
                    throw new ValidationException("单据号:[{0}]状态不是审核状态,不能进行关闭".L10nFormat(string.Join(",", billList.Where(p => p.OrderState != ShippingOrderState.Audited).Select(p => p.No).ToList())));
                var soDetails = new EntityList<ShippingOrderDetail>();
                // Each header and every one of its details are set to Cancel, and all details are
                // gathered so that purchase order detail quantities are updated in one call.
                billList.ForEach(p =>
                {
                    p.OrderState = ShippingOrderState.Cancel;
                    p.ShippingOrderDetailList.ForEach(q =>
                    {
                        q.OrderState = ShippingOrderState.Cancel;
                    });
                    soDetails.AddRange(p.ShippingOrderDetailList);
                });
                Resolve<ShippingOrderService>().UpdatePurchaseOrderDetailQty(soDetails, false);
                RepositoryFactory.Save(billList);
                transScope.Complete();
            }
        }

        /// <summary>
        /// 根据出库单ID取消单据的分配[退货单特用]
        /// </summary>
        public virtual void UnConfirmAssignVirtualWhOutSos(List<double> billIds)
        {
            using (var transScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<ShippingOrder>().Where(p => billIds.Contains(p.Id)).Execute();
                var billList = Resolve<ShippingOrderService>().GetShippingOrders(billIds);
                // Every detail id of the loaded bills is collected, so all details of each bill
                // are un-assigned.
                var billDtlIds = billList.SelectMany(p => p.ShippingOrderDetailList.Select(q => q.Id)).ToList();
                UnConfirmAssignVirtualWhOutSoDatas(billList, billDtlIds);
                transScope.Complete();
            }
        }

        /// <summary>
        /// 根据出库单子表ID取消单据的分配[退货单特用]
        /// </summary>
        public virtual void UnConfirmAssignVirtualWhOutSoDetails(List<double> billDtlIds)
        {
            using (var transScope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<ShippingOrderDetail>().Where(p => billDtlIds.Contains(p.Id)).Execute();
                // Bills are found through the given detail ids, and only those details are
                // un-assigned in each bill.
                var billList = Resolve<ShippingOrderService>().GetShippingOrdersByDetail(billDtlIds);
                UnConfirmAssignVirtualWhOutSoDatas(billList, billDtlIds);
                transScope.Complete();
            }
        }


        /// <summary>
        /// 取消分配
        /// </summary>
        private void UnConfirmAssignVirtualWhOutSoDatas(EntityList<ShippingOrder> billList, List<double> billDtlIds)
        {
            // Any bill that is not PartAssign, Assign or PartDelivery stops the whole batch before
            // anything is changed.
            if (billList.Any(p => p.OrderState != ShippingOrderState.PartAssign && p.OrderState != ShippingOrderState.Assign &&
                p.OrderState != ShippingOrderState.PartDelivery))
                throw new ValidationException("单据状态不是部分分配、分配、部分发货状态之一,不能进行取消分配操作".L10N());
            var invtransactionController = Resolve<InvTransactionController>();
            var invCollectDataList = new List<InvCollectData>();
            var employeeCode = Resolve<CYVIVO.Resources.Employees.EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            //不存在确认分配并且发货数=0的分配明细时不允许取消分配
            billList.ForEach(bill =>
            {
                // A bill needs at least one confirmed assignment with no shipped quantity among
                // the given details, or the batch fails with that bill's number.
                if (!bill.ShippingOrderAssignList.Where(p => billDtlIds.Contains(p.ShippingOrderDetailId)).Any(p => p.IsConfirm && p.ShippingQty.GetValueOrDefault() == 0))
                    throw new ValidationException("单据:[{0}]不存在[是否确认分配=True，发货数=0]的订单分配明细".L10nFormat(bill.No));
                bill.ShippingOrderDetailList.Where(p => billDtlIds.Contains(p.Id)).ForEach(dtl =>
                {
                    // Only confirmed assignments with zero shipped quantity are reversed, and ones
                    // with any ShippingQty are kept. The collect data is built before the picking
                    // and confirm fields are cleared, while the row still holds its values.
                    bill.ShippingOrderAssignList.Where(p => p.ShippingOrderDetailId == dtl.Id && p.IsConfirm && p.ShippingQty.GetValueOrDefault() == 0).ForEach(a =>
                    {
                        invCollectDataList.Add(AddSoCollectData(bill, dtl, a, 1, employeeCode));
                        a.IsConfirm = false;
                        a.AssignerId = null;
                        a.AssignDate = null;
                        a.PickingQty = null;
                        a.PickingStorageLocationId = null;
                        a.PickingLpn = string.Empty;
                        a.PickingLotId = null;
                        a.PickingLotLpnOnhandId = null;
                    });
                    // AssignQty is summed again from the assignments that are still confirmed.
                    // With confirmed rows of 5 (shipped 0) and 3 (shipped 2), only the 3 stays, so
                    // AssignQty becomes 3.
                    dtl.AssignQty = bill.ShippingOrderAssignList.Where(p => p.ShippingOrderDetailId == dtl.Id && p.IsConfirm).Sum(t => t.AssignQty);
                    Resolve<ShippingOrderService>().UpdateSoDtlState(dtl);
                });
            });
            // All collected inventory data is sent in one call after every bill is handled. Bill
            // states are then recomputed and saved within the caller's transaction scope.
            invtransactionController.AllotInvTransaction(invCollectDataList);
            Resolve<ShippingOrderService>().UpdateShippingOrderState(billList.ToList());
            RepositoryFactory.Save(billList);
        }

        /// <summary>
        /// 批量获取销售单是否需要弹窗
        /// </summary>
        public virtual SoIsSowData BillIsShowWindow(List<double> billIds)
        {
            var result = new SoIsSowData();
            result.IsShow = false;
            result.IsOnlyShow = false;
            var billList = Resolve<ShippingOrderService>().GetShippingOrders(billIds);
            // Bills that are not partly shipped and not cancelled or delivered count as
            // whole-shipping bills. If any of them is not Assign, both flags are set and the
            // method returns at once.
            var wholeShippingList = billList.Where(p => p.IsPartShipping == false && p.OrderState != ShippingOrderState.Cancel && p.OrderState != ShippingOrderState.Delivery).ToList();
            //原单全发时不允许提示
            if (wholeShippingList.Any(p => p.OrderState != ShippingOrderState.Assign))
            {
                result.IsShow = true;
                result.IsOnlyShow = true;
                return result;
            }
            //部分发货时才可以提示
            var partShippingList = billList.Where(p => p.IsPartShipping && p.OrderState != ShippingOrderState.Cancel && p.OrderState != ShippingOrderState.Delivery).ToList();

            // Among partly shipped bills, a PartDelivery detail with AssignQty minus ExpectQty
            // plus CancelQty below zero shows the prompt. For example, ExpectQty 10, AssignQty 6
            // and CancelQty 2 give -2.
            if (partShippingList.Any(p => p.ShippingOrderDetailList.Any(q => q.OrderState == ShippingOrderState.PartDelivery)))
            {
                var partDeliveryList = partShippingList.SelectMany(p => p.ShippingOrderDetailList.Where(q => q.OrderState == ShippingOrderState.PartDelivery)).ToList();
                if (!partDeliveryList.All(q => (q.AssignQty - q.ExpectQty + q.CancelQty) >= 0))
                {
                    result.IsShow = true;
                    result.IsOnlyShow = false;
                    return result;
                }
            }

            // If any detail of a partly shipped bill is still Audited or PartAssign, the prompt is
            // shown without the only-show flag. Otherwise both flags stay false.
            if (partShippingList.Any(p => p.ShippingOrderDetailList.Any(q => q.OrderState == ShippingOrderState.Audited || q.OrderState == ShippingOrderState.PartAssign)))
            {
                result.IsShow = true;
                result.IsOnlyShow = false;
                return result;
            }
            return result;
        }

        /// <summary>
        /// 判断销售单SN追溯是否需要提示
        /// </summary>
        /// <param name="billId">单据id</param>
        /// <param name="billDtlIds">需要删除的子表id</param>
        /// <returns></returns>
        public virtual SoIsSowData BillDtlIsShowWindow(double billId, List<double> billDtlIds)
        {
            var result = new SoIsSowData();
            result.IsShow = false;
            result.IsOnlyShow = false;
            // This applies the same rules as BillIsShowWindow, but to one bill and only the
            // details whose ids are passed.
            var bill = billId.GetById<ShippingOrder>(new EagerLoadOptions().LoadWithViewProperty());
            var dtlList = Resolve<ShippingOrderService>().GetShippingOrderDetailList(billDtlIds);
            //原单全发时不允许提示
            if (!bill.IsPartShipping && dtlList.Any(p => p.OrderState != ShippingOrderState.Assign))
            {
                result.IsShow = true;
                result.IsOnlyShow = true;
                return result;
            }
            //部分发货时才可以提示
            if (bill.IsPartShipping && dtlList.Any(p => p.OrderState == ShippingOrderState.PartDelivery))
            {
                var partDeliveryList = dtlList.Where(q => q.OrderState == ShippingOrderState.PartDelivery).ToList();
                // Besides the quantity rule, a PartDelivery detail also shows the prompt when its
                // PickingQty differs from AssignQty.
                if (!partDeliveryList.All(q => ((q.AssignQty - q.ExpectQty + q.CancelQty) >= 0) && q.PickingQty == q.AssignQty))
                {
                    result.IsShow = true;
                    result.IsOnlyShow = false;
                    return result;
                }
            }

            // If none of the rules above returned, a selected detail that is Audited or PartAssign
            // still shows the prompt without the only-show flag.
            if (dtlList.Any(q => q.OrderState == ShippingOrderState.Audited || q.OrderState == ShippingOrderState.PartAssign))
            {
                result.IsShow = true;
                result.IsOnlyShow = false;
                return result;
            }
            return result;
        }

        #endregion
    }
}
