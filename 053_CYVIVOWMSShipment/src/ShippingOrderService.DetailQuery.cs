/*
 * Exposes shipping order detail queries and updates, mostly by passing arguments straight to
 * _soDtlDao, and adds three pieces of business logic. It derives a detail's state from its
 * quantities. It blocks new details on orders that are past New. It pushes shipping quantity
 * changes back onto purchase order details and headers inside a "WMS" transaction. The forward
 * sync keeps LastPoExpectQty and LastPoShippingQty on each shipping detail as a baseline, so
 * repeated calls apply only the change since the last call. Purchase order header states are
 * re-derived from their detail sums after the details are adjusted.
 */
using System;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Domain;
using CYVIVO.Resources;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderService : CYVIVO.Core.Common.Service.DomainService
    {
        public virtual bool CheckSoDetailInspection(List<double> dtlIds)
        {
            // The DAO decides what counts as inspected; the flag is returned unchanged.
            return _soDtlDao.CheckSoDetailInspection(dtlIds);
        }
        public virtual ShippingOrderDetail GetShippingOrderDetail(double shippingOrderId, string lineNo, EagerLoadOptions elo = null)
        {
            return _soDtlDao.GetShippingOrderDetail(shippingOrderId, lineNo, elo);
        }

        public virtual ShippingOrderDetail GetShippingOrderDetailByAssignId(double shippingOrderId, string assignId, EagerLoadOptions elo = null)
        {
            return _soDtlDao.GetShippingOrderDetailByAssignId(shippingOrderId, assignId, elo);
        }

        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailList(double shippingOrderId, EagerLoadOptions elo = null)
        {
            return _soDtlDao.GetShippingOrderDetailList(shippingOrderId, elo);
        }
        /// <summary>
        /// Unlike its neighbours, this overload returns SaleOutSODetail rows, paged by pagInfo and
        /// ordered by orderInfos. A null orderInfos is handed on as is.
        /// </summary>
        public virtual EntityList<SaleOutSODetail> GetShippingOrderDetailList(double shippingOrderId, PagingInfo pagInfo, IList<OrderInfo> orderInfos = null)
        {
            return _soDtlDao.GetShippingOrderDetailList(shippingOrderId,pagInfo,orderInfos);
        }

        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailList(string shippingOrderNo, EagerLoadOptions elo = null)
        {
            return _soDtlDao.GetShippingOrderDetailList(shippingOrderNo, elo);
        }
        /// <summary>
        /// Overload resolution picks this version for a list of detail ids and the one above for a
        /// shipping order number string.
        /// </summary>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailList(List<double> dtlIdList, EagerLoadOptions elo = null)
        {
            return _soDtlDao.GetShippingOrderDetailList(dtlIdList, elo);
        }

        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailListBySoIds(List<double> shippingOrderIdList, EagerLoadOptions elo = null)
        {
            return _soDtlDao.GetShippingOrderDetailListBySoIds(shippingOrderIdList, elo);
        }

        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailListBySourceKeys(List<string> sourceKeyList, List<string> sourceNos, EagerLoadOptions elo = null)
        {
            return _soDtlDao.GetShippingOrderDetailListBySourceKeys(sourceKeyList, sourceNos, elo);
        }

        /// <summary>
        /// Takes nullable ids because UpdatePoDetailReturnQty collects purchase order detail ids
        /// into a List&lt;double?&gt;.
        /// </summary>
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailsByPoDtlIds(List<double?> poDtlIds)
        {
            return _soDtlDao.GetShippingOrderDetailsByPoDtlIds(poDtlIds);
        }

        public virtual EntityList<ShippingOrderDetail> GetUnManualSODetail(double shippingOrderId, PagingInfo pagingInfo, string keyword)
        {
            return _soDtlDao.GetUnManualSODetail(shippingOrderId, pagingInfo, keyword);
        }
        public virtual EntityList<ShippingOrderDetail> GetUnDeliveryShippingOrderDetail(double shippingOrderId, PagingInfo pagingInfo, string keyword)
        {
            return _soDtlDao.GetUnDeliveryShippingOrderDetail(shippingOrderId, pagingInfo, keyword);
        }

        public virtual EntityList<ShippingOrderDetail> WaveGetShippingOrderDetails(List<double> parentIds)
        {
            return _soDtlDao.WaveGetShippingOrderDetails(parentIds);
        }
        /// <summary>
        /// 根据发货单号查找手工划分库存明细
        /// </summary>
        /// <param name="shippingOrderId"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderDetail> GetManualOrderDetail(double shippingOrderId)
        {
            return _soDtlDao.GetManualOrderDetail(shippingOrderId);
        }
        /// <summary>
        /// 根据发货单号查找手工划分库存明细
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="shippingOrderNo"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingOrderDetail> GetManualOrderDetail(double warehouseId, string shippingOrderNo)
        {
            return _soDtlDao.GetManualOrderDetail(warehouseId, shippingOrderNo);
        }

        public virtual EntityList<ShippingOrderDetail> GetSerialOrderDetail(string soNo, EagerLoadOptions elo = null)
        {
            return _soDtlDao.GetSerialOrderDetail(soNo, elo);
        }

        public virtual EntityList<ShippingOrderDetail> GetSoDetails(double soId, List<double> soDtlIds, string keyword, PagingInfo pagingInfo)
        {
            return _soDtlDao.GetSoDetails(soId, soDtlIds, keyword, pagingInfo);
        }

        public virtual EntityList<ShippingOrderDetail> GetSoDetailsByWoId(List<double> woIds, EagerLoadOptions elo = null)
        {
            return _soDtlDao.GetSoDetailsByWoId(woIds,elo);
        }

        public virtual EntityList<ShippingOrderDetail> GetSoDetailsByWoId(double woId, EagerLoadOptions elo = null)
        {
            // Wraps the single id in a one-element list, so both overloads run the same DAO query.
            return _soDtlDao.GetSoDetailsByWoId(new List<double>() { woId }, elo);
        }
        
        public virtual EntityList<ShippingOrderDetail> GetShippingOrderDetailByOqcDatas(double warehouseId, string keyword, string pickingDate,int pageNumber,int pageSize)
        {
            return _soDtlDao.GetShippingOrderDetailByOqcDatas(warehouseId,keyword,pickingDate,pageNumber,pageSize);
        }

        public virtual int UpdateDetailState(List<double> dtlIds, ShippingOrderState state)
        {
            // The DAO's integer result is passed through without checks.
            return _soDtlDao.UpdateDetailState(dtlIds, state);
        }
        /// <summary>
        /// 更新收货数量 
        /// </summary>
        /// <param name="soNo"></param>
        /// <param name="lineNo"></param>
        /// <param name="labelNo"></param>
        public virtual void UpdateSoDtlRecive(string soNo, string lineNo, string labelNo)
        {
            _soDtlDao.UpdateSoDtlRecive(soNo, lineNo, labelNo);
        }

        /// <summary>
        /// 更新发运单明细状态 
        /// </summary>
        /// <param name="shippingOrderlist"></param>
        /// <param name="shippingOrderDetailList"></param>
        public virtual void UpdateShippingOrderDetailState(List<ShippingOrder> shippingOrderlist, List<double> shippingOrderDetailList)
        {
            // Only details whose Id appears in shippingOrderDetailList and that are not already
            // Cancel are recalculated. States change in memory only; nothing is saved here. Both
            // Contains and the nested loop are linear, so cost grows with the product of the list
            // sizes.
            shippingOrderlist.ForEach(p =>
            {
                p.ShippingOrderDetailList.Where(q => shippingOrderDetailList.Contains(q.Id) && q.OrderState != ShippingOrderState.Cancel).ForEach(q =>
                {
                    UpdateSoDtlState(q);
                });
            });
        }
        /// <summary>
        /// 对出库分配单明细 明细状态 
        /// </summary>
        /// <param name="soDtl"></param>
        public virtual void UpdateSoDtlState(ShippingOrderDetail soDtl)
        {
            // States are tried in order and the first match wins. Open quantity is ExpectQty -
            // CancelQty. Example: Expect 10, Cancel 2, Assign 5, Picking 0 gives 5 < 8, so
            // PartAssign. If no branch matches, OrderState is left as it was. Examples are
            // AssignQty 0 with PickingQty > 0, or CancelQty greater than ExpectQty.
            if (soDtl.AssignQty == 0 && soDtl.PickingQty == 0 && soDtl.CancelQty == soDtl.ExpectQty)
            {
                soDtl.OrderState = ShippingOrderState.Cancel;
            }
            else if (soDtl.AssignQty == 0 && soDtl.PickingQty == 0 && soDtl.CancelQty < soDtl.ExpectQty)
            {
                soDtl.OrderState = ShippingOrderState.Audited;
            }
            else if (soDtl.AssignQty > 0 && soDtl.AssignQty < (soDtl.ExpectQty - soDtl.CancelQty) && soDtl.PickingQty == 0)
            {
                soDtl.OrderState = ShippingOrderState.PartAssign;
            }
            else if (soDtl.AssignQty > 0 && soDtl.AssignQty >= (soDtl.ExpectQty - soDtl.CancelQty) && soDtl.PickingQty == 0)
            {
                soDtl.OrderState = ShippingOrderState.Assign;
            }
            else if (soDtl.AssignQty > 0 && soDtl.AssignQty < (soDtl.ExpectQty - soDtl.CancelQty) && soDtl.PickingQty > 0 && soDtl.ShippingQty == 0)
            {
                soDtl.OrderState = ShippingOrderState.PartPicking;
            }
            else if (soDtl.AssignQty > 0 && soDtl.AssignQty >= (soDtl.ExpectQty - soDtl.CancelQty) && soDtl.PickingQty > 0 && soDtl.PickingQty < soDtl.AssignQty && soDtl.ShippingQty == 0)
            {
                soDtl.OrderState = ShippingOrderState.PartPicking;
            }
            else if (soDtl.AssignQty > 0 && soDtl.AssignQty >= (soDtl.ExpectQty - soDtl.CancelQty) && soDtl.PickingQty == soDtl.AssignQty && soDtl.ShippingQty == 0)
            {
                soDtl.OrderState = ShippingOrderState.Picking;
            }
            else if (soDtl.AssignQty > 0 && soDtl.AssignQty < (soDtl.ExpectQty - soDtl.CancelQty) && soDtl.PickingQty > 0 && soDtl.ShippingQty > 0)
            {
                soDtl.OrderState = ShippingOrderState.PartDelivery;
            }
            else if (soDtl.AssignQty > 0 && soDtl.AssignQty >= (soDtl.ExpectQty - soDtl.CancelQty) && soDtl.PickingQty > 0 && soDtl.PickingQty < soDtl.AssignQty && soDtl.ShippingQty > 0)
            {
                soDtl.OrderState = ShippingOrderState.PartDelivery;
            }
            else if (soDtl.AssignQty > 0 && soDtl.AssignQty >= (soDtl.ExpectQty - soDtl.CancelQty) && soDtl.PickingQty == soDtl.AssignQty && (soDtl.ShippingQty > 0 && soDtl.ShippingQty < soDtl.PickingQty))
            {
                soDtl.OrderState = ShippingOrderState.PartDelivery;
            }
            else if (soDtl.AssignQty > 0 && soDtl.AssignQty >= (soDtl.ExpectQty - soDtl.CancelQty) && soDtl.PickingQty == soDtl.AssignQty && soDtl.ShippingQty == soDtl.PickingQty)
            {
                soDtl.OrderState = ShippingOrderState.Delivery;
            }
        }

        public virtual void ValidateShippingOrderDtl(double shippingWareHouseId, ShippingOrderDetail shippingOrderDetail)
        {
            #region 新增验证

            // The check applies only to newly created details. Existing ones are never blocked
            // here.
            if (shippingOrderDetail.PersistenceStatus == PersistenceStatus.New)
            {
                var soTemplate = Domain.RF.GetById<ShippingOrder>(shippingOrderDetail.ShippingOrderId);
                // If the parent order cannot be loaded (null), the new detail is allowed. Any
                // state other than New throws, and the message includes the order No.
                if (soTemplate != null && soTemplate.OrderState != ShippingOrderState.New)
                {
                    throw new Domain.Validation.ValidationException("发运单【{0}】已经审核不能新增数据!".L10nFormat(soTemplate.No));
                }

            }
            #endregion

        }
        /// <summary>
        /// 根据送货单明细更新采购单送货数量
        /// </summary>
        /// <param name="shippingOrderDtlList"></param>
        public virtual void UpdatePurchaseOrderDetailQty(EntityList<ShippingOrderDetail> shippingOrderDtlList, bool isExcept = false)
        {
            // Details flagged DontUpdatePo are skipped for both the purchase order detail
            // adjustments and the header state pass below.
            var shippingOrderDtlListAsEntityList = shippingOrderDtlList.Where(p => !p.DontUpdatePo).AsEntityList();
            // Changes to purchase order details, shipping detail baselines and purchase order
            // headers are committed together only when tran.Complete is reached.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Only details with both PurchaseOrderId and PurchaseOrderDetailId are adjusted. A
                // PO detail that cannot be loaded is skipped, and its baselines stay as they were.
                shippingOrderDtlListAsEntityList.Where(w=>w.PurchaseOrderId.HasValue).ForEach(p =>
                {
                    if (p.PurchaseOrderDetailId.HasValue)
                    {
                        var poDetail = Domain.RF.GetById<CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail>(p.PurchaseOrderDetailId.Value);
                        if (poDetail != null)
                        {
                            // Return method "B" adjusts CreateReturnQty, RejectedQty and
                            // RefundDeductQty by the shipped delta. It does not recompute the
                            // derived open quantities or touch close statuses.
                            if (p.ShippingOrder?.ReturnMethod == "B")
                            {
                                //退货不修改采购数量，修正数量也不影响采购数量
                                poDetail.CreateReturnQty -= isExcept ? p.ExpectQty - p.LastPoExpectQty : p.ShippingQty - p.LastPoShippingQty;
                                poDetail.RejectedQty += p.ShippingQty - p.LastPoShippingQty;
                                poDetail.RefundDeductQty += (p.ShippingQty - p.LastPoShippingQty);
                            }
                            else
                            {
                                poDetail.CreateReturnQty -= isExcept ? p.ExpectQty - p.LastPoExpectQty : p.ShippingQty - p.LastPoShippingQty;
                                poDetail.RejectedQty += (p.ShippingQty - p.LastPoShippingQty);
                                // The open quantities are recomputed from the updated totals.
                                // Example: Quantity 100, ReceiveQty 80, RejectedQty 10,
                                // RefundDeductQty 0 gives NotReceiveQty 30. With DeliveredQty 5,
                                // UnDeliveredQty is 25.
                                poDetail.UnCreateReturnQty = poDetail.ReceiveQty - poDetail.RejectedQty - poDetail.CreateReturnQty;
                                poDetail.NotReceiveQty = poDetail.Quantity - poDetail.ReceiveQty + poDetail.RejectedQty - poDetail.RefundDeductQty;
                                poDetail.UnDeliveredQty = poDetail.NotReceiveQty - poDetail.DeliveredQty;
                                // Purchase-unit figures are only refreshed when ConvertFigre is
                                // positive, which avoids dividing by zero. They are rounded to 5
                                // decimals.
                                if (poDetail.ConvertFigre > 0)
                                {
                                    poDetail.PurchaseRejectedQty = Math.Round(poDetail.RejectedQty / poDetail.ConvertFigre, 5);
                                    poDetail.PurchaseNotReceiveQty = Math.Round(poDetail.NotReceiveQty / poDetail.ConvertFigre, 5);
                                }
                                // Return method "A" reopens both close statuses on the PO detail.
                                // The header pass below then reopens the order's FMRP status as
                                // well.
                                if (p.ShippingOrder?.ReturnMethod == "A")
                                {
                                    poDetail.FMRPCloseStatus = CYVIVO.PO.PurchaseOrders.FMRPCloseStatus.OPEN;
                                    poDetail.FMrpTerminateStatus = CYVIVO.PO.PurchaseOrders.FMRPTERMINATESTATUS.OPEN;
                                }
                            }
                           
                            //不同步修改出货单金额，目前出货单基本都是手工生成，和采购单没有关系
                            DB.Update<ShippingOrderDetail>()
                                .Set(j => j.LastPoExpectQty, p.ExpectQty)
                                .Set(j => j.LastPoShippingQty, p.ShippingQty)
                                .Where(j => j.Id == p.Id)
                                .Execute();
                            RepositoryFactory.Save(poDetail);
                        }
                    }
                });

                // A null PurchaseOrderId compares false with > 0, so such rows drop out. Orders
                // whose detail could not be loaded are still re-evaluated.
                var poIds = shippingOrderDtlListAsEntityList.Where(p => p.PurchaseOrderId > 0).Select(p => p.PurchaseOrderId.Value).Distinct().ToList();
                // The purchase order controller is resolved from the application's service
                // resolver, so its lookup runs inside the same transaction scope.
                var poList = ((Services.IServiceResolver)AppRuntime.Service).Resolve<CYVIVO.PO.PurchaseOrders.PurchaseOrderController>().GetPurchaseOrders(poIds);
                poList.ForEach(po =>
                 {

                     var productNotReceiveQty = po.PurchaseOrderDetailList.Sum(s => s.NotReceiveQty);
                     var productReceiveQty = po.PurchaseOrderDetailList.Sum(s => s.ReceiveQty);
                     var poRejectedQty = po.PurchaseOrderDetailList.Sum(s => s.RejectedQty);

                     // The three conditions do not overlap. Example: NotReceive 30, Receive 80,
                     // Rejected 10 gives 70 > 0, so PARTIALRECEIVED. A negative NotReceive sum, or
                     // Receive below Rejected, leaves State unchanged.
                     if (productNotReceiveQty == 0)
                         po.State = CYVIVO.PO.PurchaseOrders.State.CLOSED;

                     if (productNotReceiveQty > 0 && productReceiveQty - poRejectedQty > 0)
                         po.State = CYVIVO.PO.PurchaseOrders.State.PARTIALRECEIVED;
                     if (productNotReceiveQty > 0 && productReceiveQty - poRejectedQty == 0)
                         po.State = CYVIVO.PO.PurchaseOrders.State.COMPLETED;
                     // The header FMRP status is only ever reopened here, when any detail is OPEN.
                     // It is never closed.
                     if (po.PurchaseOrderDetailList.Any(p => p.FMRPCloseStatus == CYVIVO.PO.PurchaseOrders.FMRPCloseStatus.OPEN))
                         po.FMRPCloseStatus = CYVIVO.PO.PurchaseOrders.FMRPCloseStatus.OPEN;

                 });
                RepositoryFactory.Save(poList);

                tran.Complete();
            }
        }
        /// <summary>
        /// 根据送货单明细更新采购单送货数量
        /// </summary>
        /// <param name="shippingOrderDtlList"></param>
        public virtual void UnDeliverUpdatePurchaseOrderDetailQty(EntityList<ShippingOrderDetail> shippingOrderDtlList)
        {
            // The reverse of the delivery sync. The full ShippingQty goes back into
            // CreateReturnQty and comes off RejectedQty. Both baselines are reset to 0, so a later
            // forward sync counts the whole quantity again. Example: ShippingQty 4 gives
            // CreateReturnQty +4 and RejectedQty -4.
            var shippingOrderDtlListAsEntityList = shippingOrderDtlList.Where(p => !p.DontUpdatePo).AsEntityList();
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // There is no PurchaseOrderId filter, no ReturnMethod branch and no close-status
                // change here. Only PurchaseOrderDetailId decides whether a row is processed.
                shippingOrderDtlListAsEntityList.ForEach(p =>
                {
                    if (p.PurchaseOrderDetailId.HasValue)
                    {
                        var poDetail = Domain.RF.GetById<CYVIVO.PO.PurchaseOrders.PurchaseOrderDetail>(p.PurchaseOrderDetailId.Value);
                        if (poDetail != null)
                        {
                            poDetail.CreateReturnQty += p.ShippingQty;
                            poDetail.RejectedQty -= p.ShippingQty;
                            poDetail.UnCreateReturnQty = poDetail.ReceiveQty - poDetail.RejectedQty - poDetail.CreateReturnQty;
                            poDetail.NotReceiveQty = poDetail.Quantity - poDetail.ReceiveQty + poDetail.RejectedQty - poDetail.RefundDeductQty;
                            poDetail.UnDeliveredQty = poDetail.NotReceiveQty - poDetail.DeliveredQty;
                            if (poDetail.ConvertFigre > 0)
                            {
                                poDetail.PurchaseRejectedQty = Math.Round(poDetail.RejectedQty / poDetail.ConvertFigre, 5);
                                poDetail.PurchaseNotReceiveQty = Math.Round(poDetail.NotReceiveQty / poDetail.ConvertFigre, 5);
                            }
                            DB.Update<ShippingOrderDetail>()
                                .Set(j => j.LastPoExpectQty, 0)
                                .Set(j => j.LastPoShippingQty, 0)
                                .Where(j=>j.Id==p.Id)
                                .Execute();
                            RepositoryFactory.Save(poDetail);
                        }
                    }
                });
                // Header states are re-derived with the same three rules as the forward sync,
                // minus the FMRP reopen step.
                var poIds = shippingOrderDtlListAsEntityList.Where(p => p.PurchaseOrderId > 0).Select(p => p.PurchaseOrderId.Value).Distinct().ToList();
                var poList = ((Services.IServiceResolver)AppRuntime.Service).Resolve<CYVIVO.PO.PurchaseOrders.PurchaseOrderController>().GetPurchaseOrders(poIds);
                poList.ForEach(po =>
                {

                    var productNotReceiveQty = po.PurchaseOrderDetailList.Sum(s => s.NotReceiveQty);
                    var productReceiveQty = po.PurchaseOrderDetailList.Sum(s => s.ReceiveQty);
                    var poRejectedQty = po.PurchaseOrderDetailList.Sum(s => s.RejectedQty);

                    if (productNotReceiveQty == 0)
                        po.State = CYVIVO.PO.PurchaseOrders.State.CLOSED;

                    if (productNotReceiveQty > 0 && productReceiveQty - poRejectedQty > 0)
                        po.State = CYVIVO.PO.PurchaseOrders.State.PARTIALRECEIVED;
                    if (productNotReceiveQty > 0 && productReceiveQty - poRejectedQty == 0)
                        po.State = CYVIVO.PO.PurchaseOrders.State.COMPLETED;

                });
                RepositoryFactory.Save(poList);

                tran.Complete();
            }
        }

        public virtual void UpdatePoDetailReturnQty(ShippingOrderDetailBase shippingOrderDetail)
        {
            // If the guard below fails, the scope still completes and nothing is changed.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // 草稿状态的发货单明细需要重新计算
                if (shippingOrderDetail.OrderState == ShippingOrderState.New && shippingOrderDetail.PurchaseOrderDetailId.HasValue && !shippingOrderDetail.DontUpdatePo)
                {
                    var purchaseOrderDetailIds = new List<double>();
                    purchaseOrderDetailIds.Add(shippingOrderDetail.PurchaseOrderDetailId.Value);
                    var eloPo = new EagerLoadOptions();
                    eloPo.LoadWith(PO.PurchaseOrders.PurchaseOrder.PurchaseOrderDetailListProperty);
                    // Loads every purchase order containing that detail, with all its details
                    // eager-loaded. CreateReturnQty is then rebuilt from scratch for sibling
                    // details as well, not just the one passed in.
                    var pos = ((Services.IServiceResolver)AppRuntime.Service).Resolve<CYVIVO.PO.PurchaseOrders.PurchaseOrderController>().GetPurchaseOrderByDetailId(purchaseOrderDetailIds, eloPo);

                    var detailIdList = new List<double?>();
                    // Ids of all details on the loaded orders are collected, so both lookups below
                    // return demand for every sibling in one query each.
                    pos.ForEach(p => p.PurchaseOrderDetailList.ForEach(q => detailIdList.Add(q.Id)));

                    var shippingOrderRequireDetailList = GetShippingOrderDetailsByPoDtlIds(detailIdList);
                    var soRequireDetailList = GetSoRequireDetailsByPoDtlIds(detailIdList);
                    foreach(var po in pos)
                    {
                        foreach(var poDetail in po.PurchaseOrderDetailList)
                        {
                            var sods = shippingOrderRequireDetailList.Where(p => p.PurchaseOrderDetailId == poDetail.Id).ToList();
                            var soRequires = soRequireDetailList.Where(p => p.PurchaseOrderDetailId == poDetail.Id).ToList();
                            if (sods.Count > 0)
                            {
                                // Open demand is requirement rows' RequireQty - ShippingQty -
                                // CancelQty plus shipping details' ExpectQty - ShippingQty.
                                // Example: one requirement (10-3-1)=6 and one shipping detail
                                // (5-2)=3 give CreateReturnQty 9. With ReceiveQty 50 and
                                // RejectedQty 5, UnCreateReturnQty is 36.
                                poDetail.CreateReturnQty = soRequires.Sum(t => t.RequireQty - t.ShippingQty - t.CancelQty) + sods.Sum(p => p.ExpectQty -p.ShippingQty);
                                poDetail.UnCreateReturnQty = poDetail.ReceiveQty - poDetail.RejectedQty - poDetail.CreateReturnQty;
                            }else if (soRequires.Any())
                            {
                                // With no linked shipping detail, only requirement rows count
                                // toward CreateReturnQty.
                                poDetail.CreateReturnQty = soRequires.Sum(t => t.RequireQty - t.ShippingQty - t.CancelQty);
                                poDetail.UnCreateReturnQty = poDetail.ReceiveQty - poDetail.RejectedQty - poDetail.CreateReturnQty;
                            }
                            else
                            {
                                // With no linked demand at all, CreateReturnQty resets to 0 and
                                // UnCreateReturnQty becomes ReceiveQty - RejectedQty.
                                poDetail.CreateReturnQty = 0;
                                poDetail.UnCreateReturnQty = poDetail.ReceiveQty - poDetail.RejectedQty - poDetail.CreateReturnQty;
                            }
                        }
                    }

                    // The recalculated quantities are saved through the purchase orders inside the
                    // same transaction. Header states are not re-derived here.
                    RepositoryFactory.Save(pos);
                }

                tran.Complete();
            }
        }
    }
}
