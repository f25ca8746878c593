/*
 * Reverses picking for the selected details and assignments of shipping orders and returns their
 * stock to unallocated inventory. UnPickingShippingOrder validates the input and then runs every
 * write inside one transaction scope. HandleUnPickingSoData changes the orders in memory: it
 * builds one inventory transaction per removed assignment, lowers the detail quantities, clears
 * inspection fields and releases serial-number records. It also fills the caller's label and
 * rewritten-assignment lists. The caller then updates order state and reopens tasks, posts the
 * inventory, saves, deletes packing-label assignments and updates picking piles. The
 * UnPickSetShippingInCn methods separately subtract serial-number quantities from the picked
 * quantities of shipping-in CN details.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.Log;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Labels;
using CYVIVO.Core.Enums;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.Task;
using CYVIVO.Items.Items;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.Services;
using CYVIVO.Core;
using CYVIVO.Resources;
using System;
using System.Collections.Concurrent;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.WMS.Shipment.Shipment;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 出货指令单
    /// </summary>
    public partial class ShippingOrderController : DomainController
    {

        /// <summary>
        /// Callers pass the orders with their detail and assignment lists loaded. Only details and
        /// assignments whose ids are in the two id lists are unpicked.
        /// </summary>
        private void UnPickingShippingOrder(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList, List<double> shippingOrderAssignIdList)
        {
            // Validation runs before any read or write, so rejected input never opens the
            // transaction.
            ValidUnPickingData(shippingOrderList, shippingOrderDetailIdList, shippingOrderAssignIdList);
            var transactionController = R<ShippmentTransactionController>();
            var soAssignLocalList = new List<ShippingOrderAssign>();
            var newAssignList = new List<ShippingOrderAssign>();
            var invCollectDataList = new List<InvCollectData>();
            // HandleUnPickingSoData fills this list with serial numbers of location-controlled
            // items. A non-empty list later triggers the packing-label assignment cleanup.
            var labelNos = new List<string>();
            var invOnhandController = R<InvOnhandController>();
            var lotLpnLPns = soAssignLocalList.Where(p => p.PickingLpn != "*").Select(p => p.PickingLpn).ToList();
            // These lot/LPN onhand rows are passed to GetNotEqualSource, which checks whether a
            // picking LPN is still at the picking location.
            var lotLpnOnhandList = invOnhandController.GetLotLpnOnHands(lotLpnLPns);
            // The scope is completed only on the last step, so an exception in any step before it
            // skips Complete.
            using (var ts = DbAccesserFactory.TransactionScope())
            {
                // Besides returning the inventory transactions, this call mutates the orders in
                // memory. It also appends to labelNos and newAssignList, so it must run before the
                // steps that read them.
                invCollectDataList.AddRange(HandleUnPickingSoData(shippingOrderList, shippingOrderDetailIdList, shippingOrderAssignIdList, lotLpnOnhandList, labelNos, newAssignList));
                var soList = shippingOrderList.ToList();
                // Order state is recalculated after the detail quantities were lowered, so it
                // reflects the unpicked quantities.
                R<ShippingOrderService>().UpdateShippingOrderState(soList);
                UnFinishPickingTask(shippingOrderList, shippingOrderAssignIdList);
                // Inventory is posted only once every assignment has been processed, as a single
                // batch.
                transactionController.InvTransaction(invCollectDataList);
                // Only assignments whose source location, LPN or lot were rewritten to the picking
                // values are passed here.
                SetAssignLotLpnOnhand(newAssignList);
                // Saving the orders persists the lowered detail quantities and the assignments
                // marked Remove.
                RepositoryFactory.Save(shippingOrderList);
                if (labelNos.Count > 0)
                {
                    // Serial numbers are resolved to their highest-level label data. Assignments
                    // matching those labels and these order numbers are then deleted with the
                    // UnPickingSo transaction type.
                    var labelBaseDatas = this.R<PackingLabelExService>().GetHighestLabelBaseDatas(labelNos);
                    var labelNos1 = labelBaseDatas.Select(t => t.No).Distinct().ToList();
                    var deliverys = shippingOrderList.Select(p => p.No).Distinct().ToList();
                    var labelAssigns = this.R<PackingLabelAssignController>().GetPackingLabelAssignList(labelNos1, deliverys);
                    this.R<PackingLabelAssignController>().DeletePackingAssign(labelAssigns.ToList(), TransType.UnPickingSo);
                }
                // Picking pile data is updated last, after the orders were saved.
                UpdatePickingPileData(shippingOrderList, shippingOrderAssignIdList);
                ts.Complete();
            }
        }
        /// <summary>
        /// 取消拣货出指标数
        /// </summary>
        public virtual void UnPickSetShippingInCnByShippingOrderIds(List<double> shippingOrderIds)
        {
            // Serial-number rows of the given orders are projected to their packing flag, order id
            // and quantity, then passed to the overload below.
            var sns = DB.Query<ShippingOrderSn>()
                   .Where(p => shippingOrderIds.Contains(p.ShippingOrderId))
                   .Select(t => new
                   {
                       Is_Delivery_Packing = t.IsDeliveryPacking,
                       Shipping_Order_Id = t.ShippingOrderId,
                       Qty = t.Qty,
                   })
                   .ToList();

            UnPickSetShippingInCnByShippingOrderSns(sns);
        }

        /// <summary>
        /// 取消拣货出指标数
        /// </summary>
        public virtual void UnPickSetShippingInCnByShippingOrderSns(EntityList<ShippingOrderSn> shippingOrderSns)
        {
            // An empty list returns at once, with no query or save.
            if(!shippingOrderSns.Any()) return;
            var shippingOrderIds = shippingOrderSns.Select(t => t.ShippingOrderId).Distinct();
            // Every CN detail of the affected orders is loaded, but only those whose detail id
            // matches a serial-number row are changed.
            var shippingInCnDetails = DB.Query<ShippingInCnDetail>().Where(t => shippingOrderIds.Contains(t.ShippingOrderId)).ToList();
            foreach (var item in shippingInCnDetails)
            {
                if (shippingOrderSns.Any(t => t.ShippingOrderDetailId == item.ShippingOrderDetailId))
                {
                    // Quantities of all serial-number rows for the same detail are summed. For
                    // example, rows of 1, 1 and 3 lower a PickQty of 10 to 5; the result is not
                    // floored at zero.
                    var sum = shippingOrderSns.Where(t => t.ShippingOrderDetailId == item.ShippingOrderDetailId).Sum(t => t.Qty);
                    item.PickQty -= sum;
                }
            }
            RepositoryFactory.Save(shippingInCnDetails);
        }
        /// <summary>
        /// The last two lists are output parameters filled for the caller. Serial-number deletions
        /// and label-state resets are applied here, after the loop over all orders.
        /// </summary>
        private List<InvCollectData> HandleUnPickingSoData(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList,
            List<double> shippingOrderAssignIdList, EntityList<LotLpnOnhand> lotLpnOnhandList, List<string> pkgAssignSnList, List<ShippingOrderAssign> newAssignList)
        {
            var labelSnService = R<PackingLabelSnService>();
            var itemExtCtl = R<ItemExtController>();
            var invCollectDataList = new List<InvCollectData>();
            // The current user's employee code is stamped on each inventory transaction as the
            // operator.
            var picker = this.R<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            var soids = shippingOrderList.Select(p => p.Id).ToList();
            // Serial numbers are read once for all selected details and filtered per detail in
            // memory.
            var allSns = this.R<ShippingOrderService>().GetShippingOrderSnByDetail(shippingOrderDetailIdList);
            var updateLabelNos = new List<string>();
            var delIds = new List<double>();
            var updateLabelAssigns = new List<ShippingOrderAssign>();
            shippingOrderList.ForEach(p =>
            {
                var itemIds = p.ShippingOrderDetailList.Select(t => t.ItemId).Distinct().ToList();
                // A missing item leaves itemStockData null, and that value is still passed to the
                // Check methods.
                var itemStocDataDic = itemExtCtl.GetItemStockData(itemIds).ToDictionary(t => t.ItemId);
                p.ShippingOrderDetailList.Where(d => shippingOrderDetailIdList.Contains(d.Id)).ForEach(d =>
                {
                    itemStocDataDic.TryGetValue(d.ItemId, out var itemStockData);
                    if (itemExtCtl.CheckIsSerialNumber(itemStockData))
                    {
                        var shippingOrderSnList = allSns.Where(f => f.ShippingOrderDetailId == d.Id).AsEntityList();
                        if (shippingOrderSnList.Count > 0)
                        {
                            var labelNosoList = shippingOrderSnList.Select(c => c.SN).ToList();
                            // Every serial number of the detail is queued for reset to Wait, even
                            // those belonging to assignments that were not selected.
                            updateLabelNos.AddRange(labelNosoList);
                            if (p.ShippingOrderAssignList.Count > 0)
                            {
                                p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == d.Id && shippingOrderAssignIdList.Contains(a.Id)).ForEach(a =>
                                {
                                    // For location-controlled items, the labels get the
                                    // assignment's source location and LPN. They are also handed
                                    // back to the caller for packing-label cleanup.
                                    if (itemExtCtl.CheckIsLocation(itemStockData))
                                    {
                                        var labelNos = shippingOrderSnList.Where(s => s.ShippingOrderId == p.Id && s.AssignId == a.AssignId).ToList().Select(s => s.SN).ToList();
                                        labelSnService.UpdatePackingLabelSns(labelNos, null, a.SourceStorageLocationId, a.Lpn, true);
                                        pkgAssignSnList.AddRange(labelNos);
                                    }
                                    // Serial numbers of this assignment are marked Remove, and
                                    // their ids are queued for the DeleteShippingOrderSns call
                                    // after the loop.
                                    shippingOrderSnList.Where(s => s.ShippingOrderId == p.Id && s.AssignId == a.AssignId).ForEach(s => { s.PersistenceStatus = PersistenceStatus.Remove; });
                                    delIds.AddRange(shippingOrderSnList.Where(s => s.ShippingOrderId == p.Id && s.AssignId == a.AssignId).Select(b => b.Id).ToList());
                                });
                            }
                        }
                    }

                    // Running totals start from the detail's current quantities, and each removed
                    // assignment subtracts from them.
                    decimal pickingQty = d.PickingQty;
                    decimal assignQty = d.AssignQty;
                    p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == d.Id && shippingOrderAssignIdList.Contains(a.Id)).ForEach(a =>
                    {
                        var isAllowManualGrounding = GetIsAllowManualGrounding(a.PickingStorageLocationId.Value);
                        // GetNotEqualSource may rewrite this assignment's source fields and its
                        // picking LPN in place. The inventory transaction built below therefore
                        // sees those rewritten values.
                        var newAssign = GetNotEqualSource(a, lotLpnOnhandList, isAllowManualGrounding); //记录不一致的
                        if (newAssign != null)
                        {
                            newAssignList.Add(newAssign);
                            updateLabelAssigns.Add(newAssign);
                        }
                        else
                        {
                            updateLabelAssigns.Add(a);
                        }
                        invCollectDataList.Add(UnPickingInvTransaction(p, d, a, picker, isAllowManualGrounding));
                        // PickingQty and PickingStorageLocationId must have values, because .Value
                        // is read without a check.
                        pickingQty -= a.PickingQty.Value;
                        a.IsPicking = false;
                        a.PickingDate = null;
                        a.PickerId = null;
                        assignQty -= a.AssignQty;
                        a.IsConfirm = false;
                        a.AssignerId = null;
                        a.AssignDate = null;
                        // Removal takes effect when the caller saves the order list.
                        a.PersistenceStatus = PersistenceStatus.Remove;
                    });
                    // Only the picking quantity is floored at zero. For example, 5 minus
                    // assignments of 3 and 4 gives -2, which is stored as 0. The assign quantity
                    // is stored as computed.
                    d.PickingQty = pickingQty < decimal.Zero ? decimal.Zero : pickingQty;
                    d.AssignQty = assignQty;
                    d.CancelQty = decimal.Zero;
                    if (d.PurchaseOrderDetailId != null && d.ConvertFigre > decimal.Zero)
                    {
                        // Purchase-unit quantities are the base quantities divided by
                        // ConvertFigre, rounded to 5 decimals. For example, 12 / 4 gives 3. They
                        // are recomputed only for details linked to a purchase detail with a
                        // positive factor, which also keeps the divisor from being zero.
                        d.PurchasePickingQty = Math.Round(d.PickingQty / d.ConvertFigre,5);
                        d.PurchaseAssignQty = Math.Round(d.AssignQty / d.ConvertFigre,5);
                    }
                    // Detail state is recalculated only after its quantities have been updated.
                    this.R<ShippingOrderService>().UpdateSoDtlState(d);

                    d.QuaInspectionerId = null;
                    // Only a Wait quality-inspection state goes back to None; any other state is
                    // kept.
                    if (d.QuaInspectionState == QuaInspectionState.Wait)
                        d.QuaInspectionState = QuaInspectionState.None;
                    d.QuaInspectDateTime = null;
                    d.InspecterId = null;
                    d.InspectionResult = null;
                    d.InspectDateTime = null;
                });
                if (p.MarkVal == MarkVal.Suite && p.OrderType == OrderType.ImpDeliverReturn)
                {
                    // For suite-marked delivery-return orders, the first Suite detail has its
                    // quantities zeroed regardless of selection.
                    var donedtl = p.ShippingOrderDetailList.Where(q => q.ProductType == ProductType.Suite).FirstOrDefault();
                    donedtl.PickingQty = decimal.Zero;
                    donedtl.AssignQty = decimal.Zero;
                    this.R<ShippingOrderService>().UpdateSoDtlState(donedtl);
                }
            });

            if (updateLabelAssigns.Count > 0)
            {
                var sourceKeyAndIds = this.R<ShippingOrderService>().GetShippingOrderSns(soids);
                // Both the rewritten and the unchanged assignments are passed, with mode 1.
                UpdateSoPackingLabelSns(sourceKeyAndIds, updateLabelAssigns, 1);
            }
            if (delIds.Count > 0)
                this.R<ShippingOrderService>().DeleteShippingOrderSns(delIds);
            if (updateLabelNos.Count > 0)
                this.R<PackingLabelSnService>().UpdatePackingLabelSnState(updateLabelNos, SNState.Wait);
            return invCollectDataList;
        }

        /// <summary>
        /// Tasks are reopened per order, only for the selected assignments that belong to that
        /// order.
        /// </summary>
        private void UnFinishPickingTask(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderAssignIdList)
        {
            var taskController = this.R<TaskController>();
            foreach (var so in shippingOrderList)
            {
                List<double> soAssignIdList = so.ShippingOrderAssignList.Where(p => shippingOrderAssignIdList.Contains(p.Id)).Select(p => p.Id).ToList();
                if (soAssignIdList != null && soAssignIdList.Count > 0)
                {
                    // Ids are sent in batches of at most 999. For example, 2500 ids gives count 2
                    // plus 1 for the remainder 502, so the batches are 999, 999 and 502.
                    var count = soAssignIdList.Count / 999;
                    if (soAssignIdList.Count % 999 != 0)
                        count = count + 1;
                    for (int i = 0; i < count; i++)
                    {
                        var soAssignIds = soAssignIdList.Skip(i * 999).Take(999).ToList();
                        taskController.UnFinishTask(so.OrderType, soAssignIds);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same assignment instance when its source differed from the picking values
        /// and was overwritten; otherwise it returns null.
        /// </summary>
        private ShippingOrderAssign GetNotEqualSource(ShippingOrderAssign soAssign, EntityList<LotLpnOnhand> lotLpnOnhandList, bool isAllowManualGrounding)
        {
            ShippingOrderAssign soAssignLocal = null;
            //拣货lpn不为空，且lpn和 可用库存的的锁定Lpn不一样，且lpn的库存在库位上被占用，库位id要为拣货库位id-soAssign
            if (soAssign.PickingLpn != "*" && soAssign.PickingLpn != soAssign.TargetLpn && isAllowManualGrounding)
            {
                var localLpnOnhand = lotLpnOnhandList.FirstOrDefault(p => p.Lpn == soAssign.PickingLpn);
                // An onhand row showing the picking LPN at a different location drops the LPN to
                // "*". This happens only when manual grounding is allowed and the picking LPN
                // differs from the target LPN.
                if (localLpnOnhand != null && localLpnOnhand.StorageLocationId != soAssign.PickingStorageLocationId)
                {
                    soAssign.PickingLpn = "*";
                }
            }
            //拣货库位、lot、lpn与来源不一致时，以拣货的为准
            if (soAssign.SourceStorageLocationId != soAssign.PickingStorageLocationId || soAssign.Lpn != soAssign.PickingLpn ||
                soAssign.LotId != soAssign.PickingLotId)
            {
                // For example, source location 10 with picking location 12 becomes 12.
                // PickingStorageLocationId and PickingLotId must have values here.
                soAssign.SourceStorageLocationId = soAssign.PickingStorageLocationId.Value;
                soAssign.SourceStorageLocation = soAssign.PickingStorageLocation;
                soAssign.Lpn = soAssign.PickingLpn;
                soAssign.LotId = soAssign.PickingLotId.Value;
                soAssign.Lot = soAssign.PickingLot;
                soAssignLocal = soAssign;
            }
            return soAssignLocal;
        }

        /// <summary>
        /// Builds a move from the target location and LPN, where picked stock sits, to the picking
        /// location and LPN when manual grounding is allowed. Otherwise it builds a move from the
        /// target back to the target, so only the allotment changes.
        /// </summary>
        private InvCollectData UnPickingInvTransaction(ShippingOrder shippingOrder, ShippingOrderDetail soDetail, ShippingOrderAssign soAssign, string employeeNo, bool isAllowManualGrounding)
        {
            StockTrans stockTrans = new StockTrans();
            stockTrans.FromLocationId = soAssign.TargetStorageLocationId.Value;
            stockTrans.FromLpn = soAssign.TargetLpn;
            // Both ends use the picking onhand's state when a picking onhand id is set, and the
            // lot onhand's state otherwise.
            stockTrans.FromOnhandState = (soAssign.PickingLotLpnOnhandId != null) ? soAssign.PickingLotLpnOnhand.State : soAssign.LotLpnOnhand.State;
            if(isAllowManualGrounding)
            {
                stockTrans.ToLocationId = soAssign.PickingStorageLocationId.Value;
                stockTrans.ToLpn = soAssign.PickingLpn;
            } else {
                stockTrans.ToLocationId = soAssign.TargetStorageLocationId.Value;
                stockTrans.ToLpn = soAssign.TargetLpn;
            }
            stockTrans.ToOnhandState = (soAssign.PickingLotLpnOnhandId != null) ? soAssign.PickingLotLpnOnhand.State : soAssign.LotLpnOnhand.State;
            // The moved quantity is the picked quantity, so PickingQty must have a value.
            stockTrans.Qty = soAssign.PickingQty.Value;

            var baseTransData = new InvTransactionData();
            baseTransData.StorerCode = shippingOrder.ShipperCode;
            baseTransData.BillNo = shippingOrder.No;
            baseTransData.BillId = shippingOrder.Id;
            baseTransData.BillDetailNo = soDetail.LineNo;
            baseTransData.BillDetailId = soDetail.Id;
            baseTransData.EmployeeNo = employeeNo;
            baseTransData.Remark = soAssign.Remark;
            baseTransData.SourceBillId = shippingOrder.SourceKey;
            baseTransData.SourceBillDtlId = soDetail.SourceKey;
            baseTransData.OrderType = shippingOrder.OrderType;
            baseTransData.TransactionType = TransactionType.UnPicking;
            baseTransData.TransactionId = shippingOrder.TransactionId;
            baseTransData.SupplierId = shippingOrder.SupplierId;
            baseTransData.CustomerId = shippingOrder.CustomerId;
            baseTransData.EnterpriseId = shippingOrder.EnterpriseId;
            // Project and task numbers come only from the picking onhand and are null when it is
            // absent.
            baseTransData.ProjectNo = soAssign.PickingLotLpnOnhand?.ProjectNo;
            baseTransData.TaskNo = soAssign.PickingLotLpnOnhand?.TaskNo;
            var collectData = new InvCollectData();
            collectData.item = soAssign.Item;
            collectData.lot = soAssign.Lot;
            collectData.stockTrans = stockTrans;
            collectData.baseTransactionData = baseTransData;
            collectData.isFromAllottedQty = true;
            collectData.isToAllottedQty = false; // 来源有已分配占用，目的是未分配无需占用
            // Whether states are validated during posting is decided per order by the service.
            collectData.isValidateState = this.R<ShippingOrderService>().IsValidateState(shippingOrder);

            collectData.ItemExtProp = soDetail.ItemExtProp;
            collectData.ItemExtPropName = soDetail.ItemExtPropName;
            collectData.IsIgnoreItemExtProp = soDetail.IsIgnoreItemExtProp;
            
            return collectData;
        }
    }
}
