/*
 * Reverses the shipment of selected shipping order details and clears their serial-number check
 * flag. UnDeliverShippingOrderDetail first validates the orders and writes back return and
 * purchase quantities. Then, for each selected detail, it walks the shipped assignments: it queues
 * an inventory transaction, resets the assignment and its serial records, recreates package
 * assignments for PH items, and gives quantities back to require details and delivery plans. The
 * queued transactions are posted in one call, after which orders, serial records and require
 * details are saved and label states updated. UpdateLabelWoInfo finds a factory for the order's
 * enterprise once per order and writes it, with the work order, onto the returned labels.
 */
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Inventory.Piles;
using CYVIVO.Items;
using CYVIVO.MES;
using CYVIVO.PO;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Trans;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Data;
using CYVIVO.Rbac.Users;
using CYVIVO.Oauth2Request;
using CYVIVO.Resources.Employees;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.CSM;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Commom;
using CYVIVO.EventMessages;
using CYVIVO.Services;
using CYVIVO.WMS;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发货单表[WMS_SHIPPING_ORDER] 主键[ID] 服务接口
    /// </summary>
    public partial class ShippingOrderController : DomainController
    {
		/// <summary>
        /// 取消发货单明细勾选
        /// </summary>
        /// <param name="shippingOrderDetailIdList"></param>
        public virtual void UnCheckSNShippingOrderDetail(List<double> shippingOrderDetailIdList)
        {
            // A single bulk update inside the WMS transaction scope; no entities are loaded, so
            // ids not in the table are simply not matched.
            using (var bus = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                DB.Update<ShippingOrderDetail>()
                    .Set<bool?>(p => p.IsCheckSn,false)
                    .Set<string>(p => p.LotAtt09, "")
                    .Where(p => shippingOrderDetailIdList.Contains(p.Id))
                    .Execute();

                // The update is marked complete only when this line is reached inside the using
                // block.
                bus.Complete();
            }
        }

        /// <summary>
        /// factoryId is passed by ref so that the factory found for the first detail of an order is
        /// reused for its other details; the caller resets it to null for each order.
        /// </summary>
        private void UpdateLabelWoInfo(List<string> nos, ShippingOrder so, double? woId, ref double? factoryId)
        {
            // With no label numbers nothing is looked up or updated.
            if (nos.Any())
            {
                //需求创建委外时回写工单工厂信息
                if (!factoryId.HasValue && so.EnterpriseId > 0)
                {
                    // For an enterprise that is not itself a factory, the factory is taken from
                    // its ancestors: the first parent whose level type is Factory.
                    if (so.Enterprise.Level.Type != EnterpriseType.Factory)
                    {
                        List<double> ids = new List<double>();
                        Service.Resolve<EnterpriseController>().GetAllParentEnerprise(ids, new List<double>() { so.EnterpriseId.Value });

                        EntityList<Enterprise> list = Service.Resolve<EnterpriseController>().GetEnterprises(ids, new EagerLoadOptions().LoadWithViewProperty());
                        //父节点
                        factoryId = list.FirstOrDefault(f => f.LevelType == EnterpriseType.Factory)?.Id;
                        // If no ancestor is a factory, the order's enterprise is cleared, so
                        // EnterpriseId > 0 is false on later calls and the lookup is not repeated.
                        if (!factoryId.HasValue)
                        {
                            so.EnterpriseId = null;
                        }
                    }
                    else {
                        factoryId = so.EnterpriseId;
                    }
                }
                // factoryId may still be null here, and the labels are then updated without a
                // factory.
                Service.Resolve<PackingLabelController>().UpdatePackLabelInfos(nos, LabelStatus.SignDeliver, woId, factoryId);
            }
        }

        /// <summary>
        /// Undoes shipment for the given detail ids across the given orders; details of these
        /// orders whose ids are not in the list are left untouched.
        /// </summary>
        private void UnDeliverShippingOrderDetail(EntityList<ShippingOrder> shippingOrderList,
                                                  List<double> shippingOrderDetailIdList)
        {
            //是否有数据已关闭
            CheckSoIsReqCancel(shippingOrderList, "取消发货".L10N());
            // Both checks run before any data is changed.
            CheckIsCanCancel(shippingOrderDetailIdList);

            //2、取消后更新发货通知单数据
            var itemIds = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList.Where(q=>shippingOrderDetailIdList.Contains(q.Id)).Select(t => t.ItemId).Distinct().ToList()).Distinct().ToList();
            // Stock data is keyed by item id and used later to pick out items with the PH serial
            // model.
            var itemStocDataDic = Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(t => t.ItemId);
            //2.1、分配数据
            var shippingOrderSnList = Service.Resolve<ShippingOrderService>().GetShippingOrderSnByDetail(shippingOrderDetailIdList);
            // Validates the detail ids against the orders, their serial records and the item stock
            // data before anything is changed.
            CheckUnDeliverSoData(shippingOrderList, shippingOrderDetailIdList, shippingOrderSnList, itemStocDataDic);
            var soTran = Service.Resolve<ShippmentTransactionController>();
            var invCollectDataList = new List<InvCollectData>();
            var snList = new List<string>();
            //取消委外退货数据
            var workFeedIdList = shippingOrderList.Where(p => p.OrderType == OrderType.SendBack).Select(f => f.Id).ToList();
            // Serial numbers from send-back orders are checked against their MES require state
            // before the cancel goes ahead.
            var outAssignSn= shippingOrderSnList.Where(p => workFeedIdList.Contains(p.ShippingOrderId)).Select(p => p.SN).ToList();
            CheckMesRequireState(outAssignSn);
            //取消采购退料回写应退数量、采购单剩余可退数量
            var detailIds = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList.Where(q=> shippingOrderDetailIdList.Contains(q.Id) && (q.OrderState==ShippingOrderState.Delivery || q.OrderState==ShippingOrderState.PartDelivery)).Select(t => t.Id).Distinct()).Distinct().ToList();
            //回写Asn退料单应退数量
            Service.Resolve<ShippingOrderService>().HandleAsnReturnQty(shippingOrderList, detailIds, 1);
            //回写PO单剩余可退数量
            Service.Resolve<ShippingOrderService>().UpdatePurchaseOrderQty(shippingOrderList, detailIds, 2, false);
            // Require details for all orders are loaded once here, adjusted in place in the loop,
            // and saved in one call at the end.
            var soReqDtlList = Service.Resolve<ShippingOrderService>().GetShippingOrderRequireDetails(shippingOrderList.Select(p => p.Id).ToList());
            var picker = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            //根据单据获取任务进行库存补回
            shippingOrderList.ForEach(p => {
                // Reset per order so that UpdateLabelWoInfo looks up a factory afresh for each
                // order.
                double? factoryId = null;
                p.ShippingOrderDetailList.Where(q=>shippingOrderDetailIdList.Contains(q.Id)).ForEach(q => {
                    if (p.OrderType == OrderType.SendBack)
                        UnDeliverOverOnhandData(p, q);

                    var updateWoLabelNos = new List<string>();
                    
                    //发货撤销时根据条码明细回写条码分配信息
                    p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id && a.ShippingQty > 0).ForEach(a => {
                        // The inventory transaction is built while the assignment still holds its
                        // shipped quantity, shipper and dates; those fields are cleared only
                        // afterwards.
                        invCollectDataList.Add(UnDeliverInvTransaction(p, q, a, picker));
                        a.ShippingQty = 0;
                        a.ShipperId = null;
                        a.ShippingDate = null;
                        a.ShippingTimes = null;
                        itemStocDataDic.TryGetValue(a.ItemId, out var itemData);
                        // Only serial records still flagged IsShipment are taken, so this select
                        // must run before the reset further down.
                        var sns = shippingOrderSnList.Where(t => t.ShippingOrderDetailId == q.Id && t.AssignId == a.AssignId && t.IsShipment).Select(t => t.SN).Distinct().ToList();
                        snList.AddRange(sns);
                        updateWoLabelNos.AddRange(sns);
                        // For PH items the same serial records, further filtered by item, are
                        // treated as package numbers, and idle package assignments are recreated
                        // for them.
                        if (itemData.SerialModel == SerialModel.PH)
                        {
                            var pkgNos = shippingOrderSnList.Where(t => t.ItemId == a.ItemId && t.ShippingOrderDetailId == q.Id && t.AssignId == a.AssignId && t.IsShipment).Select(t => t.SN).Distinct().ToList();
                            UnDeliverCreatePkgAssgins(pkgNos, p.No, TransType.UndoShippingOrderAssPack);
                        }
                        // Clears the shipped flag, shipper and date on the matching serial
                        // records; they are saved after the loop.
                        shippingOrderSnList.Where(t => t.ShippingOrderDetailId == q.Id && t.AssignId == a.AssignId && t.IsShipment).ForEach(t => {
                            t.IsShipment = false;
                            t.ShipperId = null;
                            t.ShippingDate = null;
                        });
                    });
                    //取消发货单删除的委外需求库存
                    if (q.OrderState == ShippingOrderState.Delivery)
                    {
                        // This runs before ShippingQty is recalculated, so
                        // UnDeliverUpdateSoRequireData still reads the detail's old shipped
                        // quantity as the amount to give back.
                        if (p.OrderType == OrderType.Outsourcing && p.SourceType == SourceType.Outsourcing)
                            UnDeliverUpdateOutSourceStock(soReqDtlList, q);
                        else
                            UnDeliverUpdateSoRequireData(soReqDtlList, q);
                    }
                    //发货单明细取消后重新计算发货数量
                    var qty = p.ShippingOrderAssignList.Where(t => t.ShippingOrderDetailId == q.Id).Sum(t => t.ShippingQty ?? 0);
                    // Assignments that had a positive quantity are now 0, so this sum covers only
                    // the assignments that were not reset.
                    q.ShippingQty = qty;
                    //更新采购单剩余可退数量
                    q.LastPoShippingQty = 0;
                    q.LastPoExpectQty = 0;
                    //更新发货单明细状态
                    Service.Resolve<ShippingOrderService>().UpdateSoDtlState(q);
                    //回填条码箱规工单、工单工厂信息
                    UpdateLabelWoInfo(updateWoLabelNos,p,q.WoId,ref factoryId);
                });
            });
            // All queued transactions are posted together; the target LPN of each one is then
            // passed on so its pile details can be updated.
            if (invCollectDataList.Any())
            {
                soTran.InvTransaction(invCollectDataList);
                var lpns = new List<string>();
                invCollectDataList.ForEach(f => { lpns.Add(f.stockTrans.ToLpn); });

                Service.Resolve<PileController>().UpdatePileDtlFromCancelOut(lpns);
            }
            // Order states are recalculated from the detail states set in the loop before the
            // orders are saved.
            Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(shippingOrderList.ToList());
            RepositoryFactory.Save(shippingOrderList);

            // Serial records changed in the loop are saved together, only when at least one was
            // loaded.
            if (shippingOrderSnList.Any())
            {
                RepositoryFactory.Save(shippingOrderSnList);
            }


            //修改条码数据状态为已发货
            if (snList.Any())
            {
                // Duplicates are removed, since the same serial number can come from several
                // assignments.
                Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snList.Distinct().ToList(), SNState.Shipped);
            }
            if (soReqDtlList.Any())
            {
                // Saves the require details that UnDeliverUpdateSoRequireData or
                // UnDeliverUpdateOutSourceStock changed.
                RepositoryFactory.Save(soReqDtlList);
            }
            //检查是否是库存指定类型单据 是则关闭ponu的发料单
            var closeAsnList = shippingOrderList.Where(p => p.OrderState == ShippingOrderState.Delivery && p.AllotModel == AllotModel.TargetAssign).Select(p => p.No).Distinct().ToList();
            // Reads the order states set above, so only orders in Delivery state after the
            // recalculation with a TargetAssign allot model are closed.
            if (closeAsnList.Any())
            {
                Service.Resolve<IReceipt>().CloseAsnData(closeAsnList);
            }
        }

        /// <summary>
        /// Creates idle package assignments for the highest-level labels of the given serial
        /// numbers, skipping any package that already has an assignment for the shipping order
        /// type.
        /// </summary>
        private void UnDeliverCreatePkgAssgins(List<string> assignSnNos, string soNo, TransType transType)
        {
            if (assignSnNos.Any())
            {
                var packAssignDatas = new List<PackAssignData>();
                var labelBaseDatas = Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(assignSnNos);
                var pkgNos = labelBaseDatas.Select(t => t.No).Distinct().ToList();
                // Existing assignments are looked up by package number for the ShippingOrder
                // entity type, so packages that already have one are not duplicated.
                var packAssigns = Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssignByBillNo(pkgNos, typeof(ShippingOrder).FullName);
                pkgNos.ForEach(t => {
                    if (!packAssigns.Any(a => a.PackageNo == t))
                    {
                        packAssignDatas.Add(new PackAssignData
                        {
                            PackageNo = t,
                            EntityType = typeof(ShippingOrder).FullName,
                            OrderNo = soNo,
                            State = PackageState.AssignIdle,
                            LastState = PackageState.AssignIdle,
                        });
                    }
                });
                // Nothing is created when every package already has an assignment.
                if (packAssignDatas.Count > 0) Service.Resolve<PackingLabelAssignController>().CreatePackingAssign(packAssignDatas, transType);
            }
        }


        /// <summary>
        /// Gives the detail's shipped and cancel quantities back to its require details, earliest
        /// RequirePlanDate first, and to their delivery plans; the require details themselves are
        /// saved by the caller.
        /// </summary>
        private void UnDeliverUpdateSoRequireData(EntityList<ShippingOrderRequireDetail> soReqDtlList, ShippingOrderDetail soDetail)
        {
            var dplIds = soReqDtlList.Where(p => p.ShipmentDetailId == soDetail.Id).Select(p => p.DeliveryPlanId).Distinct().ToList();
            var dpls = Service.Resolve<DeliveryPlanController>().GetDeliveryPlans(dplIds);
            // Example: a detail with ShippingQty 10 and two require details holding 4 and then 8.
            // The first drops to 0 with qty left at 6, the second drops to 2 with qty at 0, and
            // the plans lose 4 and 6.
            var qty = soDetail.ShippingQty;
            var cancelQty = soDetail.CancelQty;
            soReqDtlList.Where(p => p.ShipmentDetailId == soDetail.Id).OrderBy(p => p.RequirePlanDate).ToList().ForEach(item =>
            {
                // Once both the shipped and the cancel quantity are used up, the remaining
                // details are skipped.
                if (qty <= 0 && cancelQty <= 0)
                    return;
                // If this require detail holds at least the remaining quantity, it absorbs all of
                // it; otherwise it is emptied and the rest carries on to the next one.
                if (item.ShippingQty >= qty)
                {
                    item.ShippingQty -= qty;
                    if (item.ShipPlanId.HasValue)
                        dpls.Where(p => p.Id == item.ShipPlanId).ForEach(p => p.ActualQty -= qty);
                    qty = 0;
                }

                else
                {
                    if (item.ShipPlanId.HasValue) dpls.Where(p => p.Id == item.ShipPlanId).ForEach(p => p.ActualQty -= item.ShippingQty);
                    qty = qty - item.ShippingQty;
                    item.ShippingQty = 0;
                }
                // The cancel quantity is spread the same way, until it is used up.
                if (cancelQty <= 0)
                    return;
                // The cancel quantity follows the same rule against each require detail's
                // CancelQty and the plan's ActualCancelQty.
                if (item.CancelQty >= cancelQty)
                {
                    item.CancelQty -= cancelQty;
                    if (item.ShipPlanId.HasValue)
                        dpls.Where(p => p.Id == item.ShipPlanId).ForEach(p => p.ActualCancelQty -= cancelQty);
                    cancelQty = 0;
                }

                else
                {
                    if (item.ShipPlanId.HasValue) dpls.Where(p => p.Id == item.ShipPlanId).ForEach(p => p.ActualCancelQty -= item.CancelQty);
                    cancelQty = cancelQty - item.CancelQty;
                    item.CancelQty = 0;
                }
            });
            // Plan states are recalculated from the adjusted quantities, then saved only when
            // there were plan ids to load.
            if (dplIds.Any())
            {
                Service.Resolve<DeliveryPlanController>().UpdateDeliveryPlanState(dpls);
                RepositoryFactory.Save(dpls);
            }
        }

    }
}
