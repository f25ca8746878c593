/*
 * Ships virtual-warehouse outbound orders, either by whole order or by chosen detail lines, and
 * updates an order's repacking state from its serial rows. Both public ship entry points lock
 * their rows, load the orders and hand them to one shared routine inside a "WMS" transaction
 * scope, then call CreateOtherAsnBySo after the scope. The routine builds one stock movement per
 * confirmed, not yet shipped assignment, stamps it as shipped and recomputes each detail's
 * quantities and state. It then posts all movements in one batch, updates header states and saves
 * the orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Services;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Onhands;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.Inventory.Piles;
using CYVIVO.Resources.Employees;
using CYVIVO.Data;
using System.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain.Validation;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 发货ById 虚拟仓出库
        /// </summary>
        /// <param name="billIds">单据Id</param>
        /// <param name="type">为1时删除未确认的分配并取消未分配数量</param>
        public virtual void DeliverVirtualWhOutSos(List<double> billIds,int? type=null)
        {
            // billList and billDtlIds are declared outside the scope because CreateOtherAsnBySo
            // needs them after the transaction has been completed and disposed, so that call is
            // not part of the same transaction.
            EntityList<ShippingOrder> billList;
            List<double> billDtlIds;
            using (var sp = DbAccesserFactory.TransactionScope("WMS")) 
            {
                //锁上单据头
                DB.Update<ShippingOrder>().Where(p => billIds.Contains(p.Id)).Execute();
                //取单据
                billList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(billIds);
                // Every detail of every loaded bill is taken, so the shared routine's detail
                // filter lets all lines of these orders through.
                billDtlIds = billList.SelectMany(p => p.ShippingOrderDetailList.Select(q => q.Id).ToList()).ToList();
                DeliverVirtualWhOutSoDatas(billList, billDtlIds, type);
                sp.Complete();
            }
            CreateOtherAsnBySo(billList, billDtlIds);
        }
        /// <summary>
        /// Detail-level variant: it locks only the listed detail rows and loads the orders that own
        /// them. The state check in DeliverVirtualWhOutSoDatas still applies to each whole order,
        /// while only the listed details are shipped.
        /// </summary>
        public virtual void DeliverVirtualWhOutSoDetails(List<double> billDtlIds, int? type = null)
        {
            EntityList<ShippingOrder> billList;
            using (var sp = DbAccesserFactory.TransactionScope("WMS")) 
            {
                // Updates the detail rows without setting any column, matching the header lock in
                // DeliverVirtualWhOutSos, so concurrent deliveries of the same lines wait on this
                // transaction.
                DB.Update<ShippingOrderDetail>().Where(p => billDtlIds.Contains(p.Id)).Execute();
                billList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByDetail(billDtlIds);
                DeliverVirtualWhOutSoDatas(billList, billDtlIds, type);

                sp.Complete();
            }
            CreateOtherAsnBySo(billList, billDtlIds);
        }

        //发货虚拟仓出库单
        private void DeliverVirtualWhOutSoDatas(EntityList<ShippingOrder> billList, List<double> billDtlIds,int? type=null)
        {
            // One bill outside PartAssign, Assign or PartDelivery rejects the whole batch before
            // anything is changed.
            if (billList.Any(p => p.OrderState != ShippingOrderState.PartAssign && p.OrderState != ShippingOrderState.Assign && p.OrderState != ShippingOrderState.PartDelivery))
                throw new ValidationException("单据状态不是部分分配、分配、部分发货状态之一,不能进行发货操作".L10N());

            // The picker recorded on every transaction is the employee code of the current
            // identity, resolved once for the batch.
            string picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            bool isUpdateFlag = false;
            var invCollectDatas = new List<InvCollectData>();
            List<double> shippingSoDtlIds = new List<double>();
            // Only AutoShift orders with a receiving warehouse need a target stage location; the
            // distinct warehouse ids are looked up in one call.
            var allotStageIds = billList.Where(p => p.AllotModel==AllotModel.AutoShift && p.RecWarehouseId != null).Select(p => p.RecWarehouseId.Value).Distinct().ToList();
            var toStageLocDic = new Dictionary<double, double>();
            if (allotStageIds.Any())
            {
                 // Maps warehouse id to stage location id; if the lookup returned two locations
                 // for one warehouse, ToDictionary would throw.
                 toStageLocDic = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocations(allotStageIds).ToDictionary(p => p.WarehouseId, p => p.Id);
            }
            billList.ForEach(bill =>
            {
                double? toStageLocId = null;
                if (bill.AllotModel == AllotModel.AutoShift && bill.RecWarehouseId != null)
                {
                     // If a receiving warehouse has no stage location, toStageLocId stays null and
                     // the movement has no target location.
                     if (toStageLocDic.TryGetValue(bill.RecWarehouseId.Value, out var locId))
                    toStageLocId = locId;
                }
                // Details outside the requested ids or already Cancel or Delivery are skipped, so
                // repeating a delivery does not ship a line twice.
                bill.ShippingOrderDetailList.Where(p => billDtlIds.Contains(p.Id) && p.OrderState != ShippingOrderState.Cancel && p.OrderState != ShippingOrderState.Delivery)
                    .ForEach(
                     d =>
                     {
                         // type 1 closes the shortfall: unconfirmed assignments are marked for
                         // deletion, untouched Audited lines become Cancel, and the unassigned
                         // rest becomes CancelQty, e.g. ExpectQty 10, AssignQty 8 gives CancelQty
                         // 2.
                         if (type != null && type == 1)
                         {
                             bill.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == d.Id && !a.IsConfirm)
                                 .ForEach(a => a.PersistenceStatus = PersistenceStatus.Deleted);
                             if (d.OrderState == ShippingOrderState.Audited)
                             {
                                 d.OrderState = ShippingOrderState.Cancel;
                             }
                             if (d.ExpectQty > d.AssignQty)
                             {
                                 d.CancelQty = d.ExpectQty - d.AssignQty;
                             }

                         }
                         // isUpdateFlag can only be true for DONationSo orders, where
                         // DeliverOverOnhandData decides it; it is passed to each movement to
                         // choose the over-assign transaction mark.
                         isUpdateFlag = bill.OrderType == OrderType.DONationSo
                             ? DeliverOverOnhandData(bill, d, false) : false; //影响事务数据，无条件根据分配数进行重新计算出库数
                         // Only confirmed assignments with no shipped quantity yet (null or 0)
                         // produce a movement.
                         bill.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == d.Id && a.IsConfirm && (a.ShippingQty ?? 0) == 0).ForEach(
                            a => //将面单下的分配记录挨个进行认刊 A->D
                            {
                                invCollectDatas.Add(DeliverVirtualWhOutSoInvTransaction(bill, d, a
                            , picker //滞后至发货时认为拣料人是身份对应帐号
                            , isUpdateFlag //重新计算 
                            , toStageLocId));
                                // Setting ShippingQty to AssignQty marks the assignment as
                                // shipped, so the filter above skips it on a later run.
                                a.ShippingQty = a.AssignQty;
                                a.ShipperId = AppRuntime.IdentityId;
                                a.ShippingDate = DateTime.Now;
                            }

                        );
                        // AssignQty and ShippingQty are rebuilt from confirmed, non-deleted
                        // assignments, so assignments deleted under type 1 no longer count.
                        d.AssignQty = bill.ShippingOrderAssignList.Where(t => t.ShippingOrderDetailId == d.Id && t.IsConfirm && t.PersistenceStatus != PersistenceStatus.Deleted).Sum(t => t.AssignQty);
                        var assignedQty = bill.ShippingOrderAssignList.Where(t => t.ShippingOrderDetailId == d.Id && t.IsConfirm && t.PersistenceStatus != PersistenceStatus.Deleted).Sum(t => t.ShippingQty ?? 0);
                        d.ShippingQty = assignedQty;
                        if (d.ShippingQty > 0)
                        {
                            d.ShipperId = AppRuntime.IdentityId;
                            d.ShippingDate = DateTime.Now;
                        }
                        if (d.PurchaseOrderDetailId != null && d.PurchaseOrderDetail.ConvertFigre > 0) {
                            // Converts to purchase units when a positive factor exists, e.g.
                            // ShippingQty 12 with ConvertFigre 5 gives 2.4; the check also avoids
                            // dividing by zero.
                            d.PurchaseShippingQty = Math.Round(d.ShippingQty / d.PurchaseOrderDetail.ConvertFigre, 5);
                        }
                        // A line cancelled with nothing assigned keeps Cancel; otherwise
                        // UpdateVirtualWhOutSoDtlState would reset it to Audited because AssignQty
                        // is 0.
                        if (d.OrderState != ShippingOrderState.Cancel || d.AssignQty > 0)
                            UpdateVirtualWhOutSoDtlState(d); //更新明细行的状态

                        // Example with type 1: ExpectQty 10, AssignQty 8, CancelQty 2 and 8
                        // shipped gives Delivery, so the line is collected here.
                        if (d.OrderState == ShippingOrderState.Delivery || d.OrderState == ShippingOrderState.Cancel) shippingSoDtlIds.Add(d.Id);
                     }); // end for each bill's detail 
            }
            );
            // All movements of the batch are posted together, and only when at least one was
            // built.
            if (invCollectDatas.Any())
            {
                AppRuntime.Service.Resolve<ShippmentTransactionController>().InvTransaction(invCollectDatas);
                // 从拣区重新下架时，保存下架记录
                AppRuntime.Service.Resolve<PileController>().InsertPileDtlFromOutStorage(invCollectDatas);
            }
            // Header states are derived from the detail states set above, before anything is
            // saved.
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(billList.ToList());//更新订单头状态
            if (shippingSoDtlIds.Any())//如果下架的时候有订单关闭（数量减少）
            {
                billList.ForEach(p => p.ShippingOrderDetailList.Where(q => shippingSoDtlIds.Contains(q.Id)).ForEach(
                    q =>
                    {
                        // For finished or cancelled lines the unassigned remainder is written as
                        // CancelQty, e.g. ExpectQty 10 and AssignQty 8 give 2.
                        q.CancelQty = q.ExpectQty - q.AssignQty;
                    }
                ));
            }
            // This save also persists the assignments marked Deleted under type 1 and the shipped
            // stamps on the others.
            RepositoryFactory.Save(billList);//此save为以前的库存数据保存，此服务为单据保存服务
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdatePurchaseOrderQty(billList, billDtlIds, 1, false);
        }

        //根据数量更新虚拟仓发货明细状态
        private void UpdateVirtualWhOutSoDtlState(ShippingOrderDetail soDetail)
        {
            // The target is ExpectQty minus CancelQty. Example: ExpectQty 10, CancelQty 0,
            // AssignQty 6, ShippingQty 6 gives PartDelivery. When no branch matches, such as
            // ShippingQty above AssignQty, the state is left as it was.
            if (soDetail.AssignQty == 0)
            {
                soDetail.OrderState = ShippingOrderState.Audited; //关联状态 已审核
            }
            else if (soDetail.AssignQty > 0 && soDetail.AssignQty < soDetail.ExpectQty - soDetail.CancelQty && soDetail.ShippingQty == 0)//需发货量 >已分配量
            {
                soDetail.OrderState = ShippingOrderState.PartAssign;// "记录状态"为部分分配
            }
            else if (soDetail.AssignQty > 0 && soDetail.AssignQty >= soDetail.ExpectQty - soDetail.CancelQty && soDetail.ShippingQty == 0)//已分配量=>需发货量
            {
                soDetail.OrderState = ShippingOrderState.Assign; //记录状态 "记录状态"为分配
            }
            else if (soDetail.AssignQty > 0 && soDetail.AssignQty < soDetail.ExpectQty - soDetail.CancelQty && soDetail.ShippingQty > 0)////需发货量 >已分配量
            {
                soDetail.OrderState = ShippingOrderState.PartDelivery; //部分发货
            }
            else if (soDetail.AssignQty > 0 && soDetail.AssignQty >= soDetail.ExpectQty - soDetail.CancelQty && soDetail.ShippingQty > 0 && soDetail.ShippingQty < soDetail.AssignQty)//已分配量 => 需发货量
            {
                soDetail.OrderState = ShippingOrderState.PartDelivery; //部分发货
            }
            else if (soDetail.AssignQty > 0 && soDetail.AssignQty >= soDetail.ExpectQty - soDetail.CancelQty && soDetail.ShippingQty == soDetail.AssignQty)//已分配量 => 需发货量
            {
                soDetail.OrderState = ShippingOrderState.Delivery; //已发货
            }
        }

        //发货出库
        private InvCollectData DeliverVirtualWhOutSoInvTransaction(ShippingOrder shippingOrder, ShippingOrderDetail shippingOrderDetail,
            ShippingOrderAssign shippingOrderAssign, string employeeNo, bool isUpdateFlag,double? toStage = null)
        {
            // Each movement takes the assignment's whole AssignQty from its source location, LPN
            // and onhand state.
            var stockTrans = new StockTrans();
            stockTrans.FromLocationId = shippingOrderAssign.SourceStorageLocationId;
            stockTrans.FromLpn = shippingOrderAssign.Lpn;
            stockTrans.FromOnhandState = shippingOrderAssign.LotLpnOnhand.State; //新增
            stockTrans.Qty = shippingOrderAssign.AssignQty;
            // A target is set only for AutoShift orders with a known stage location; otherwise the
            // movement has no target location.
            if (shippingOrder.AllotModel == AllotModel.AutoShift && toStage != null)
            {
                stockTrans.ToLocationId = toStage.Value;
                stockTrans.ToLpn = "*";
                // Picking assignments take the target onhand state from their picking onhand
                // record, others from the source record.
                stockTrans.ToOnhandState = shippingOrderAssign.IsPicking? shippingOrderAssign.PickingLotLpnOnhand.State : shippingOrderAssign.LotLpnOnhand.State;
            }
            //  库存事务数据
            var data = new InvTransactionData();
            data.BillNo = shippingOrder.No;
            data.BillId = shippingOrder.Id;
            data.BillDetailNo = shippingOrderDetail.LineNo;
            data.BillDetailId = shippingOrderDetail.Id;
            data.EmployeeNo = employeeNo;
            data.Remark = shippingOrderAssign.Remark;
            data.SourceBillId = shippingOrder.SourceKey;
            data.SourceBillDtlId = shippingOrderDetail.SourceKey;
            data.OrderType = shippingOrder.OrderType;
            // AutoShift orders post a subinventory move, all other orders post an inventory issue.
            if (shippingOrder.AllotModel == AllotModel.AutoShift)
                data.TransactionType = TransactionType.VmiSubinventoryMove;
            else
                data.TransactionType = TransactionType.VmiInventoryIssue;
            data.TransactionId = shippingOrder.TransactionId;
            data.SupplierId = shippingOrder.SupplierId;
            data.CustomerId = shippingOrder.CustomerId;
            data.EnterpriseId = shippingOrder.EnterpriseId;
            data.StorerCode = shippingOrderAssign.LotLpnOnhand.StorerCode;
            data.ProjectNo = shippingOrderAssign.LotLpnOnhand.ProjectNo;
            data.TaskNo = shippingOrderAssign.LotLpnOnhand.TaskNo;
            data.OrderNo = shippingOrderDetail.OrderNo;
            data.SpecialTransMark = SpecialTransMark.Normal;//正常出库
            // Purchase-unit quantity, unit and factor are filled only for Purchase orders; the
            // factor is 0 when the detail has no purchase line.
            if (shippingOrder.OrderType == OrderType.Purchase)
            {
                data.PurchaseQty = shippingOrderDetail.PurchaseShippingQty;
                data.PurchaseUnit = shippingOrderDetail.PurchaseUnit;
                data.ConvertFigre = shippingOrderDetail.PurchaseOrderDetailId != null ? shippingOrderDetail.PurchaseOrderDetail.ConvertFigre :0;
            }
            // Mark selection: over-assign with a merged order gives MergeWoOverAssign, over-assign
            // alone gives OverAssign, a merged order alone gives MergeWo, and neither keeps the
            // Normal mark set earlier.
            if (isUpdateFlag)
            {
                if (shippingOrder.IsMergeWo)
                {
                     //当拼箱产品数据为残次品时，需要修改指定虚拟仓的拼箱标记
                    data.SpecialTransMark = SpecialTransMark.MergeWoOverAssign;
                }
                else
                {
                    //超配情况下修改超配指定虚拟仓标记
                    data.SpecialTransMark = SpecialTransMark.OverAssign;
                }
                
            }
            else
            {
                if (shippingOrder.IsMergeWo)
                data.SpecialTransMark = SpecialTransMark.MergeWo;
            }
            //创建库存事务
            var invCollectData = new InvCollectData();
            invCollectData.item = shippingOrderAssign.Item;
            invCollectData.lot = shippingOrderAssign.Lot;
            invCollectData.stockTrans = stockTrans;
            invCollectData.baseTransactionData = data;
            invCollectData.isFromAllottedQty = true;
            // Whether onhand state is validated is decided per order by ShippingOrderService.
            invCollectData.isValidateState = AppRuntime.Service.Resolve<ShippingOrderService>().IsValidateState(shippingOrder);
            invCollectData.ItemExtProp = shippingOrderDetail.ItemExtProp;
            invCollectData.ItemExtPropName = shippingOrderDetail.ItemExtPropName;
            invCollectData.IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp;
            return invCollectData;
        }

        /// <summary>
        /// 出库上架托后，更新销售单发单状态-(以后REPACKING都是发货工具产生的)
        /// </summary>
        /// <param name="shippingOrderId"></param>
        public virtual void SetShippingOrderRepackingStateByChildSn(double shippingOrderId)
        {
            var sn = DB.Query<ShippingOrderSn>().Where(t => t.ShippingOrderId == shippingOrderId).Select(t => new
            {
                Id = t.Id,
                Is_Delivery_Packing = t.IsDeliveryPacking
            }).ToList();
            // All serial rows packed gives RePacked, some gives RePacking, none gives NoPacking;
            // an order with no serial rows also ends as RePacked, because All is true on an empty
            // list.
            RePackingState repackingState = RePackingState.NoPacking;
            if (sn.All(t => t.IsDeliveryPacking))
            {
                repackingState = RePackingState.RePacked;
            }
            else if (sn.Any(t => t.IsDeliveryPacking))
            {
                repackingState = RePackingState.RePacking;
            }
            // The state is written straight to the SaleOutSO row with the same id, without loading
            // the entity.
            DB.Update<SaleOutSO>().Where(t => t.Id == shippingOrderId).Set(t => t.RePackingState, repackingState).Execute();
        }

    }
}
