/*
 * Handles the delivery and undo-delivery side of shipping orders. HandleDeliverSoDtl processes one
 * order detail: it can first cancel the detail's unshipped part, then run the over-delivery hook,
 * then build one inventory transaction per picked assignment through DeliverInvTransaction and
 * stamp the shipping fields. It also adds the detail's serial numbers to the shared lists in
 * SoDeliveryParam, which the caller fills across many details. HandleSoPkgAssignData deletes
 * packing-label assignments when none of the orders' confirmed but unpicked assignments point at
 * the labels' on-hand records. The undo methods load the orders, check their counts and details,
 * and run inside a "WMS" transaction scope; UnDeliverUpdateNotice resets the source shipping
 * notices.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Core.Labels;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单控制器
    /// </summary>
    public partial class ShippingOrderController : DomainController
    {

        /// <summary>
        /// 发货处理发运单明细
        /// </summary>
        /// <param name="soDeliveryParam"></param>
        /// <returns></returns>
        private List<string> HandleDeliverSoDtl(Models.SoDeliveryParam soDeliveryParam)
        {
            // Stays false unless the over-delivery hook returns true; the same value goes into
            // every transaction built for this detail and decides its special transaction mark.
            bool isUpdateFlag = false;
            ShippingOrderDetail soDetail = soDeliveryParam.SoDetail;
            var so = soDeliveryParam.So;
            double? toStageLocId = soDeliveryParam.ToStageLocId;

            //让缺货处理
            if (soDeliveryParam.type!=null && soDeliveryParam.type==1)
            {
                //处理发运单明细
                if (soDetail.OrderState == ShippingOrderState.Audited)
                {
                    //未发货
                    //清除没有发货的配货分配
                    so.ShippingOrderAssignList.Where(t => t.ShippingOrderDetailId == soDetail.Id && !t.IsConfirm)
                        .ForEach(t => t.PersistenceStatus = PersistenceStatus.Deleted);
                    // Only a detail still in Audited state is cancelled outright; in other states
                    // it keeps its state, but the steps below still remove its unpicked
                    // assignments.
                    soDetail.OrderState = ShippingOrderState.Cancel;
                }
                // Confirmed but unpicked assignments are first recorded as cancel data (mode 1)
                // and then marked deleted, so the release of their allocation is collected;
                // unconfirmed ones are simply dropped below.
                so.ShippingOrderAssignList.Where(t => t.PersistenceStatus != PersistenceStatus.Deleted
                                                      && t.ShippingOrderDetailId == soDetail.Id && t.IsConfirm && !t.IsPicking)
                    .ForEach(t =>
                    {
                        soDeliveryParam.cancelAssignDataList.Add(this.AddSoCollectData(so, soDetail, t, 1, soDeliveryParam.employeeCode));
                        t.PersistenceStatus = PersistenceStatus.Deleted;
                    });

                //把非确认配货的或未发货的记录删除
                so.ShippingOrderAssignList.Where(t => t.ShippingOrderDetailId == soDetail.Id && !t.IsConfirm)
                    .ForEach(t => { t.PersistenceStatus = PersistenceStatus.Deleted; });
                // Cancel quantity is whatever was expected but never picked, e.g. expect 10 and
                // picked 7 gives 3.
                soDetail.CancelQty = soDetail.ExpectQty - soDetail.PickingQty;
            }
            // The over-delivery hook runs only for normal orders, and the base version returns
            // false.
            if (so.OrderType == OrderType.SONormalOrder)
            {
                isUpdateFlag = this.DeliverOverOnhandData(so, soDetail);
            }
            //获取最大的发货次数
            var maxTimes = so.ShippingOrderAssignList.Max(s => s.ShippingTimes);
            //处理发运单配货分配
            List<string> elecSnList = new List<string>();
            // Only picked assignments with an unshipped remainder qualify, e.g. picked 5 and
            // shipped 2 leaves 3.
            so.ShippingOrderAssignList.Where(t => t.PersistenceStatus != PersistenceStatus.Deleted
                && t.ShippingOrderDetailId == soDetail.Id
                && t.PickingQty - (t.ShippingQty ?? 0) > 0
                && t.IsPicking).ForEach(t =>
                {
                    // The transaction must be built before ShippingQty is set, because its
                    // quantity is taken from PickingQty minus the current ShippingQty.
                    soDeliveryParam.invCollectDataList.Add(this.DeliverInvTransaction(so, soDetail, t, soDeliveryParam.employeeCode, isUpdateFlag, toStageLocId));
                    t.ShippingQty = t.PickingQty;
                    t.ShipperId = AppRuntime.IdentityId;
                    t.ShippingDate = DateTime.Now;
                    // maxTimes is taken once, before the loop, over all of the order's
                    // assignments, so every assignment shipped in this call gets the same number:
                    // no earlier value gives 1, a maximum of 2 gives 3.
                    if (maxTimes == null)
                        t.ShippingTimes = 1;
                    else
                        t.ShippingTimes = maxTimes + 1;
                });
            // Only serials of this detail that are not yet marked as shipped.
            var shippingOrderSnList = soDeliveryParam.shippingOrderSnList.Where(s => s.ShippingOrderDetailId == soDetail.Id && !s.IsShipment).ToList();
            if (shippingOrderSnList.Any())
            {
                //发运单序列号列表
                List<string> soSnList = shippingOrderSnList.Where(s => s.ShippingOrderDetailId == soDetail.Id && !s.IsShipment).Select(a => a.SN).ToList();
                // The same serials feed the shipped-serial, state-update and return lists.
                soDeliveryParam.shipmentSns.AddRange(soSnList);
                //获取出货了的序列号
                var shipSnList = shippingOrderSnList.Select(s => s.SN).ToList();
                //更新序列号状态
                soDeliveryParam.updateSnState.AddRange(shipSnList);
                //更新在库序列号
                ItemStockData itemStock = soDeliveryParam.itemStockDataList.GetValue(soDetail.ItemId);
                // Serials are queued for the on-hand serial update only when the item is
                // serial-tracked with the Onhand serial model; a missing stock entry skips this
                // step.
                if (itemStock?.IsSerialNumber != null && itemStock.IsSerialNumber.Value && itemStock.SerialModel == SerialModel.Onhand)
                {
                    soDeliveryParam.itemStockSnList.AddRange(shipSnList);
                }
                elecSnList.AddRange(shipSnList);
            }
            // Empty when the detail has no unshipped serials.
            return elecSnList;
        }

        /// <summary>
        /// 处理发货的配货标签数据
        /// </summary>
        /// <param name="shippingOrderList"></param>
        /// <param name="pkgAssingSoNos"></param>
        private void HandleSoPkgAssignData(EntityList<ShippingOrder> shippingOrderList, List<string> pkgAssingSoNos)
        {
            // Does nothing when no order numbers are given.
            if (pkgAssingSoNos.Any())
            {
                //待发货的配货分配的标签
                var allLabelAssignList = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssignByBillNo(pkgAssingSoNos.ToList(),
                      typeof(ShippingOrder).FullName, PackageState.Confirmed);
                if (allLabelAssignList.Any())
                {
                    // Several assignments can share a package number, so duplicates are removed
                    // before the root lookup.
                    var allLabels = allLabelAssignList.Select(t => t.PackageNo).Distinct().ToList();
                    //allLabels可能会是拆分出来的子标签号，因此需要获取获取根标签
                    var labelRootIds = AppRuntime.Service.Resolve<Labels.PackingLabelExService>().GetLabelRootIds(allLabels);
                    var allSncList = AppRuntime.Service.Resolve<Labels.PackingLabelSnService>().GetLabelSnLocationDatasByRootIds(labelRootIds);
                    List<OnhandData> onhandParamDataList = new List<OnhandData>();
                    // Builds one on-hand key (item, location, lot and optional
                    // LPN/storer/project/task/state/extension) per label serial row; a row without
                    // a storage location throws here.
                    allSncList.ForEach(labelSn => onhandParamDataList.Add(new OnhandData()
                    {
                        ItemId = labelSn.ItemId,
                        LocationId = labelSn.StorageLocationId.Value,
                        LotCode = labelSn.Lot,
                        Param = new InvOptionalParam()
                        {
                            Lpn = labelSn.Lpn,
                            StorerCode = labelSn.StorerCode,
                            ProjectNo = labelSn.ProjectNo,
                            TaskNo = labelSn.TaskNo,
                            State = labelSn.OnhandState,
                            ItemExtProp = labelSn.ItemExtProp,
                        }
                    }));
                    //获取onhand
                    var warehouseIds = shippingOrderList.Where(p => pkgAssingSoNos.Contains(p.No)).Select(p => p.ShippingWareHouseId).Distinct().ToList();
                    // Finds the lot/LPN on-hand records matching those keys, limited to the
                    // warehouses of the involved orders.
                    var pkgOnhandList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandByOnhandDatas(warehouseIds, onhandParamDataList);
                    var pkgOnhandIds = pkgOnhandList.Select(t => t.Id).ToList();
                    List<ShippingOrderAssign> noPickingAssigns = new List<ShippingOrderAssign>();
                    shippingOrderList.Where(p => pkgAssingSoNos.Contains(p.No)).ForEach(p =>
                    {
                        // Gathers confirmed but unpicked assignments across all the given orders.
                        noPickingAssigns.AddRange(p.ShippingOrderAssignList.Where(s => s.IsConfirm && !s.IsPicking).ToList());
                    });
                    //如果发运单没有子标签没有配货，那么删掉配货分配
                    if (!noPickingAssigns.Any(s => pkgOnhandIds.Contains(s.LotLpnOnhandId)))
                    {
                        // The check covers all given orders together: if any one of their unpicked
                        // assignments points at a label on-hand record, no order's label
                        // assignments are deleted.
                        AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(pkgAssingSoNos, typeof(ShippingOrder).FullName, TransType.SubmitAllot);
                    }
                }
            }
        }

        #region 组装数据
        /// <summary>
        /// 获取发货事务 
        /// </summary>
        /// <param name="shippingOrder"></param>
        /// <param name="shippingOrderDetail"></param>
        /// <param name="shippingOrderAssign"></param>
        /// <param name="toStageLocId"></param>
        /// <returns></returns>
        private InvCollectData DeliverInvTransaction(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail, ShippingOrderAssign shippingOrderAssign, string employeeNo, bool isUpdateFlag, double? toStageLocId = null)
        {
            //把stockTrans的from 和 to都赋值
            StockTrans trans = new StockTrans();
            // A picked assignment ships from its picking target location and LPN, only the
            // unshipped remainder (picked 5, shipped 2 gives 3); an unpicked one ships its whole
            // assigned quantity from the source location.
            if (shippingOrderAssign.IsPicking)
            {
                trans.FromLocationId = shippingOrderAssign.TargetStorageLocationId.Value;
                trans.FromLpn = shippingOrderAssign.TargetLpn;
                trans.FromOnhandState = shippingOrderAssign.PickingLotLpnOnhand.State;
                trans.Qty = shippingOrderAssign.PickingQty.Value - (shippingOrderAssign.ShippingQty ?? 0);
            }
            else
            {
                trans.FromLocationId = shippingOrderAssign.SourceStorageLocationId;
                trans.FromLpn = shippingOrderAssign.Lpn;
                trans.FromOnhandState = shippingOrderAssign.LotLpnOnhand.State;
                trans.Qty = shippingOrderAssign.AssignQty;
            }
            //如果明细没有配货，订单是缺料生产，则直接移仓到对应来源的工位。
            if (shippingOrder.AllotModel == AllotModel.NoAllot && toStageLocId != null)
            {
                // Only for NoAllot orders that have a staging location does the transaction get a
                // destination; otherwise the to-side stays unset.
                trans.ToLocationId = toStageLocId.Value;
                //这里to都写入库存。备料和发货都通过from扣除做。因为没有发货平台那边的移仓很慢。搬了2S。这里会明显加快一些体验。
                trans.ToLpn = "*";
                // The destination keeps the same on-hand state as the source side chosen above.
                trans.ToOnhandState = shippingOrderAssign.IsPicking ? shippingOrderAssign.PickingLotLpnOnhand.State : shippingOrderAssign.LotLpnOnhand.State;
            }
            InvTransactionData baseTransactionData = new InvTransactionData()
            {
                BillNo = shippingOrder.No,
                BillId = shippingOrder.Id,
                BillDetailNo = shippingOrderDetail.LineNo,
                BillDetailId = shippingOrderDetail.Id,
                EmployeeNo = employeeNo,
                Remark = shippingOrderAssign.Remark,
                SourceBillId = shippingOrder.SourceKey,
                SourceBillDtlId = shippingOrderDetail.SourceKey,
                OrderType = shippingOrder.OrderType
            };
            //如果明细没有配货，订单是缺料生产，则直接移仓到对应来源的工位。
            if (shippingOrder.AllotModel == AllotModel.NoAllot)
            {
                // NoAllot orders post as a move to the staging location rather than as a shipment.
                baseTransactionData.TransactionType = TransactionType.ShipGoMove;//重写事务类型。到来源工位
            }
            else
            {
                baseTransactionData.TransactionType = TransactionType.Shipment;//重写事务类型。
            }

            baseTransactionData.TransactionId = shippingOrder.TransactionId;
            baseTransactionData.SupplierId = shippingOrder.SupplierId;
            baseTransactionData.CustomerId = shippingOrder.CustomerId;
            baseTransactionData.EnterpriseId = shippingOrder.EnterpriseId;
            //增加货主和项目，任务号
            baseTransactionData.StorerCode = shippingOrderAssign.PickingLotLpnOnhand.StorerCode;
            // Storer, project and task come from the picking on-hand record in both branches,
            // unlike the from-side fields above.
            baseTransactionData.ProjectNo = shippingOrderAssign.PickingLotLpnOnhand.ProjectNo;
            baseTransactionData.TaskNo = shippingOrderAssign.PickingLotLpnOnhand.TaskNo;
            //关联来源订单号
            baseTransactionData.OrderNo = shippingOrderDetail.OrderNo;
            // Default mark, replaced below for over-delivery or merged work orders.
            baseTransactionData.SpecialTransMark = SpecialTransMark.NoSpecialBusiness;
            if (shippingOrder.OrderType == OrderType.BuyReturnNew)
            {
                baseTransactionData.PurchaseQty = shippingOrderDetail.PurchaseShippingQty;
                baseTransactionData.PurchaseUnit = shippingOrderDetail.PurchaseUnit;
                // ConvertFigre is 0 when the detail has no purchase order line.
                baseTransactionData.ConvertFigre = shippingOrderDetail.PurchaseOrderDetailId.HasValue
                    ? shippingOrderDetail.PurchaseOrderDetail.ConvertFigre : 0;
            }

            // Marks: over-delivery on a merged work order gives FRMakeUp, other over-delivery
            // gives OverShipment, a normal merged one gives FRNormal, and a normal unmerged one
            // keeps NoSpecialBusiness.
            if (isUpdateFlag)
            {
                if (shippingOrder.IsMergeWo)
                {
                    baseTransactionData.SpecialTransMark = SpecialTransMark.FRMakeUp;
                }
                else
                {
                    baseTransactionData.SpecialTransMark = SpecialTransMark.OverShipment;
                }
            }
            else
            {
                //正常发货，也要写入发货特殊标记
                if (shippingOrder.IsMergeWo)
                    baseTransactionData.SpecialTransMark = SpecialTransMark.FRNormal;
            }
            // The lot follows the same picked/unpicked choice as the from-side fields; whether
            // states are checked is asked of the service for each transaction.
            InvCollectData invData = new InvCollectData
            {
                item = shippingOrderAssign.Item,
                lot = shippingOrderAssign.IsPicking ? shippingOrderAssign.PickingLot : shippingOrderAssign.Lot,
                stockTrans = trans,
                baseTransactionData = baseTransactionData,
                isFromAllottedQty = true,
                isValidateState = AppRuntime.Service.Resolve<ShippingOrderService>().IsValidateState(shippingOrder),
                //扩展属性名称和描述
                ItemExtProp = shippingOrderDetail.ItemExtProp,
                ItemExtPropName = shippingOrderDetail.ItemExtPropName,
                IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp
            };
            return invData;
        }
        #endregion

        /// <summary>
        /// 设置发运单明细的扩展数据
        /// </summary>
        /// <param name="soDetail">发运单明细</param>
        /// <param name="sourceDtl">来源明细</param>
        public virtual void SetElecSoDetailData(ShippingOrderDetail soDetail, ShippingOrderDetail sourceDtl)
        {
        }

        /// <summary>
        /// 过发方法
        /// </summary>
        /// <param name="shippingOrder">发运单</param>
        /// <param name="shippingOrderDetail">明细</param>
        /// <param name="isAuto">是否自动处理</param>
        public virtual bool DeliverOverOnhandData(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail, bool isAuto = false)
        {
            // The base version does no over-delivery handling, so callers get false and post
            // normal shipments.
            return false;
        }


        /// <summary>
        /// 取消发货指定的发运单
        /// </summary>
        /// <param name="shippingOrderIdList"></param>
        public virtual void UnDeliverShippingOrder(List<double> shippingOrderIdList)
        {
            // All steps share one "WMS" scope; an exception before Complete leaves it uncompleted.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                ShippingOrderService selfService = AppRuntime.Service.Resolve<ShippingOrderService>();
                // Runs against the requested order rows inside the scope, before they are loaded.
                DB.Update<ShippingOrder>()
                        .Where(p => shippingOrderIdList.Contains(p.Id))
                        .Execute();

                EntityList<ShippingOrder> shippingOrderList = selfService.GetShippingOrders(shippingOrderIdList);

                // Throws when fewer orders load than ids were given; a repeated id also makes the
                // counts differ.
                if (shippingOrderList.Count < shippingOrderIdList.Count)
                {
                    throw new ValidationException("您想取消发货的发运单不存在于系统！".L10N());
                }
                List<ShippingOrderDetail> shippingOrderDetailIdList = new List<ShippingOrderDetail>();
                // Only details in PartDelivery or Delivery state are handed on; details in other
                // states are left alone.
                shippingOrderList.ForEach(p =>
                {
                    //发货之后的
                    p.ShippingOrderDetailList.Where(q => q.OrderState == ShippingOrderState.PartDelivery || q.OrderState == ShippingOrderState.Delivery).ForEach(q => shippingOrderDetailIdList.Add(q));
                });
                // The loaded orders and the delivered detail ids go to the overload that does the
                // undo.
                UnDeliverShippingOrderDetail(shippingOrderList, shippingOrderDetailIdList.Select(t => t.Id).ToList());

                // Commits only after the overload returns without throwing.
                tran.Complete();
            }
        }
        /// <summary>
        /// 取消发货时的处理发货处理来源通知单数据
        /// </summary>
        /// <param name="shippingOrderDetails"></param>
        public virtual void UnDeliverUpdateNotice(List<ShippingOrderDetail> shippingOrderDetails)
        {
            // Returns at once when there are no details, so nothing is queried or saved.
            if (!shippingOrderDetails.Any()) return;
            //使用最新取数据的方式，避免发运单来自于通知单（而不是发运计划）计划单没有重置时传来的刷新异常问题

            var planIds = shippingOrderDetails.Select(t => t.ShippingNoticePlanId).Distinct().ToList();
            // Reloads every notice detail under the referenced plans, not just lines matching the
            // given order details, and resets them all.
            var shippingNoticeDetails = Query<ShippingNoticeDetail>()
                                          .Where(t => planIds.Contains(t.NoticePlanId))
                                          .ToList();
            foreach (var detail in shippingNoticeDetails)
            {
                // Quantities go back to zero and the line back to not delivered.
                detail.CancelQty = 0;
                detail.OutVmQty = 0;
                detail.ShippingQty = 0;
                detail.LineState = LineState.NotDelivery;
            }
            // Details are saved before the notice state is computed, so the reload below sees the
            // reset lines.
            RepositoryFactory.Save(shippingNoticeDetails);
            //删除发货记录
            var dtlIds = shippingNoticeDetails.Select(t => t.Id);
            // Removes the per-detail delivery history of the reset lines.
            DB.Delete<ShippingNoticeDtlRecord>().Where(t => dtlIds.Contains(t.ShippingNoticeDetailId)).Execute();
            //更新通知单状态：完成状态、发货状态
            var noticeIds = shippingNoticeDetails.Select(t => t.ShippingNoticeId);
            // Details are eager-loaded because the closed-line check reads them for each notice.
            var noticeList = Query<ShippingNotice>()
                                .Where(t => noticeIds.Contains(t.Id))
                                .ToList(new EagerLoadOptions().LoadWith(ShippingNotice.ShippingNoticeDetailListProperty));
            foreach (ShippingNotice shippingNotice in noticeList)
            {
                shippingNotice.CompleteState = CompleteState.NoComplete;
                // A notice with any closed line, possibly from another plan that was not reset,
                // becomes delivery-closed; otherwise not delivered.
                if (shippingNotice.ShippingNoticeDetailList.Any(t => t.LineState == LineState.ClosingCase))
                {
                    shippingNotice.ShippingState = ShippingState.DeliveryClose;
                }
                else
                {
                    shippingNotice.ShippingState = ShippingState.NotDelivery;
                }
            }
            // Every affected notice is also marked not complete.
            RepositoryFactory.Save(noticeList);
        }

        /// <summary>
        /// 取消发货
        /// </summary>
        /// <param name="shippingOrderDetailIdList">发运单明细ID列表</param>
        public virtual void UnDeliverShippingOrderDetail(List<double> shippingOrderDetailIdList)
        {
            // Same "WMS" scope pattern as the order-level undo.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {

                // Runs against the requested detail rows inside the scope, before the orders are
                // loaded.
                DB.Update<ShippingOrderDetail>()
                        .Where(p => shippingOrderDetailIdList.Contains(p.Id))
                        .Execute();
                EntityList<ShippingOrderDetail> shippingOrderDetailList = new EntityList<ShippingOrderDetail>();
                EntityList<ShippingOrder> shippingOrderList =
                    AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByDetail(shippingOrderDetailIdList);
                // Collects requested details that are in a delivered state; requested ids in other
                // states are not collected.
                shippingOrderList.ForEach(p =>
                {
                    //发货之后的
                    p.ShippingOrderDetailList.Where(Q =>
                            (Q.OrderState == ShippingOrderState.PartDelivery || Q.OrderState == ShippingOrderState.Delivery)
                            && shippingOrderDetailIdList.Contains(Q.Id))
                        .ForEach(Q => shippingOrderDetailList.Add(Q));
                });
                //取消发运单明细
                if (shippingOrderDetailList.Count < shippingOrderDetailIdList.Count)
                {
                    // Thrown when any requested id is missing or not in a delivered state, or is
                    // repeated, since the counts then differ.
                    throw new ValidationException("您想发货的发运单明细不存在于系统！".L10N());
                }
                // Receives the full requested id list, which the check above has matched against
                // delivered details.
                UnDeliverShippingOrderDetail(shippingOrderList, shippingOrderDetailIdList);
                tran.Complete();
            }
        }
    }
}
