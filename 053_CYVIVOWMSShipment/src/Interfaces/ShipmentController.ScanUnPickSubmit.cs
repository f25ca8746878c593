/*
 * Reverses picking for scanned serial numbers on one shipping order. Validation runs first, then a
 * single "WMS" transaction scope does all the writes. In that scope it unbinds the submitted
 * packing labels, builds one stock move per assignment from its target location back to an un-pick
 * location, and posts those moves in one batch. It also deletes the matched serial rows, lowers
 * assignment and detail quantities, cancels tasks for fully emptied assignments, and saves the
 * order. ScanUnPickingInvTransaction builds each stock move, UpdateUnPickSoDetails rolls the
 * per-assignment quantities into detail lines, and ValidateSoAssignData checks the submission
 * before anything is written.
 */
using CYVIVO.Common;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Log;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.PO;
using CYVIVO.Web;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Interfaces;
using CYVIVO.Logging;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController
    {
        #region 扫描反拣货
        /// <summary>
        /// 反拣提交按钮
        /// </summary>
        private void SubmitScanUnPickingData(SubmitScanUnPickData submitData)
        {
            ShippingOrderService shipmentService = ServiceResolver.Resolve<ShippingOrderService>();
            PackingLabelSnService labelSnService = ServiceResolver.Resolve<PackingLabelSnService>();
            PackingLabelExService labelService = ServiceResolver.Resolve<PackingLabelExService>();
            // The distinct assignment ids are reused after the writes to limit
            // UpdatePickingPileData to the assignments touched here.
            List<double> limitShippingOrderIds = submitData.SubmitUnPickAssignDatas.Select(p => p.SoAssignId).Distinct().ToList();
            EntityList<ShippingOrderAssign> soAssignList = shipmentService.GetShippingOrderAssignByIds(limitShippingOrderIds, new EagerLoadOptions().LoadWithViewProperty());
            ShippingOrder so = shipmentService.GetShippingOrder(submitData.ShippingOrderNo, new EagerLoadOptions().LoadWithViewProperty());
            ValidateShippingOrder(so, submitData.ShippingOrderNo);

            // All serial rows of the order are loaded, not only the scanned ones; later steps
            // filter them by AssignId and by the scanned serials.
            EntityList<ShippingOrderSn> soSnList = shipmentService.GetShippingOrderSns(so.Id, null);
            List<LabelSnData> labelSnDatas = submitData.SubmitUnPickAssignDatas.SelectMany(p => p.LabelSnDatas).ToList();

            // Validation runs outside the transaction scope, so a ValidationException stops the
            // submission before any label, stock or quantity is changed.
            ValidateSoAssignData(so, soAssignList, soSnList, labelSnDatas, submitData.SubmitUnPickAssignDatas);
            //更新装在单序列号页签及库存
            StorageLocation unPickLoc = null;
            bool noUnPickLoc = false;
            // An empty code or "*" means no location was chosen, and the location is then picked
            // separately for each assignment inside the loop.
            if (submitData.UnPickLocCode.IsNotEmpty() && submitData.UnPickLocCode != "*")
            {
                unPickLoc = ServiceResolver.Resolve<WarehouseController>().CheckLoctaion(submitData.WarehouseId, submitData.UnPickLocCode, true);
            }
            else
            {
                noUnPickLoc = true;
            }
            var labelSnNos = labelSnDatas.Select(p => p.Sn).Distinct().ToList();
            // taskIdlist collects ids of assignments whose PickingQty reaches zero; assignSnList
            // collects serials of serial-managed Model1 items for the packing-assign and
            // item-label steps.
            List<double> taskIdlist = new List<double>();
            List<string> assignSnList = new List<string>();
            //清库存
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope("WMS"))
            {
                //解绑单据对应的箱号
                if (submitData.LabelNoList != null && submitData.LabelNoList.Any())
                {
                    var labelCollectDatas = labelService.GetLabelCollectDatas(submitData.LabelNoList);
                    // Only labels that carry a PackageNo are unbound, and their label numbers
                    // (No), not the package numbers, are passed on.
                    var packageNos = labelCollectDatas.Where(p => p.PackageNo.IsNotEmpty()).Select(c => c.No).Distinct().ToList();
                    if (packageNos.Count > 0)
                    {
                        labelService.UnBindingPackingLabels(packageNos, null, true, true);
                    }
                }
                List<InvCollectData> invCollectDataList = new List<InvCollectData>();
                //人员
                string picker = ServiceResolver.Resolve<EmployeeController>().GetEmployeeCodeById(CYVIVO.AppRuntime.IdentityId);
                var itemIds = soAssignList.Select(p => p.ItemId).Distinct().ToList();
                // The stock data is keyed by ItemId, so each item may appear only once in the
                // returned data, or ToDictionary throws.
                var itemStocDataDic = ServiceResolver.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(t => t.ItemId);//批量当前库存
                soAssignList.ForEach(p =>
                {
                    // The submitted row is matched on SoAssignId alone here, while validation
                    // matched both SoAssignId and AssignId.
                    var unPick = submitData.SubmitUnPickAssignDatas.FirstOrDefault(q => q.SoAssignId == p.Id);
                    // Without a chosen location, unPickLoc is overwritten for every assignment.
                    // After the loop it holds the last assignment's choice, and that value is
                    // later written to item labels.
                    if (noUnPickLoc)
                    {
                        if (ServiceResolver.Resolve<ShippingOrderController>().GetIsAllowManualGrounding(p.PickingStorageLocationId.Value))
                        {
                            unPickLoc = p.PickingStorageLocation;
                        }
                        else
                        {
                            unPickLoc = p.TargetStorageLocation;
                        }
                    }
                    // Each assignment yields exactly one stock move for its own UnPickQty; all
                    // moves are posted together after the loop.
                    invCollectDataList.Add(ScanUnPickingInvTransaction(so, p.ShippingOrderDetail, p, picker, unPickLoc, unPick.UnPickQty));
                    // Only serials that belong to this assignment and were scanned in this
                    // submission are affected.
                    var result = soSnList.Where(q => q.AssignId == p.AssignId && labelSnNos.Contains(q.SN)).Select(c => c.SN).ToList();
                    labelSnService.UpdatePackingLabelSnState(result, SNState.Shipped);
                    itemStocDataDic.TryGetValue(p.ItemId, out ItemStockData itemStockData);
                    // The target location on the packing-label serial tab is moved only for items
                    // flagged as serial-numbered with SerialModel.Model1, and only those serials
                    // feed assignSnList.
                    if (itemStockData != null && itemStockData.IsSerialNumber != null && itemStockData.IsSerialNumber.Value && itemStockData.SerialModel == SerialModel.Model1)
                    {
                        //顺便更新装在单序列号页签的目标库位
                        labelSnService.UpdatePackingLabelSns(result, null, unPickLoc?.Id, "*", true);
                        assignSnList.AddRange(result);
                    }
                    // Marking rows Deleted only flags them; they are removed when soSnList is
                    // saved below.
                    soSnList.Where(q => q.AssignId == p.AssignId && labelSnNos.Contains(q.SN)).ForEach(q => q.PersistenceStatus = PersistenceStatus.Deleted);
                    // Example: AssignQty 10, PickingQty 10 and UnPickQty 4 leave 6 and 6. With
                    // UnPickQty 10, PickingQty becomes 0, so the assignment is deleted and its id
                    // is queued for UnFinishTask.
                    p.AssignQty = p.AssignQty - unPick.UnPickQty;
                    p.PickingQty = p.PickingQty - unPick.UnPickQty;
                    if (p.PickingQty == 0)
                    {
                        taskIdlist.Add(p.Id);
                        p.PersistenceStatus = PersistenceStatus.Deleted;
                    }
                });

                //清库存
                if (invCollectDataList.Any())
                {
                    // All stock moves are posted in one call inside the same transaction scope as
                    // the quantity changes.
                    ServiceResolver.Resolve<ShippmentTransactionController>().InvTransaction(invCollectDataList);
                }

                if (assignSnList.Count > 0)
                {
                    // The top-level labels of the affected serials are looked up, and their
                    // packing-label assignments for this order number are deleted with the
                    // ShippingUnPick transaction type.
                    var labels = ServiceResolver.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(assignSnList.Distinct().ToList());
                    var labelNos = labels.Select(t => t.No).Distinct().ToList();
                    var assigns = ServiceResolver.Resolve<PackingLabelAssignController>().GetPackingLabelAssignList(labelNos, new List<string>() { so.No });
                    ServiceResolver.Resolve<PackingLabelAssignController>().DeletePackingAssign(assigns.ToList(), TransType.ShippingUnPick);
                }

                //取消任务
                if (taskIdlist.Any())
                {
                    // Tasks are cancelled by assignment id, using the order's OrderType.
                    ServiceResolver.Resolve<TaskController>().UnFinishTask(so.OrderType, taskIdlist);
                }
                // Saving the serial list persists the deletions marked inside the loop.
                RepositoryFactory.Save(soSnList);

                var soDtlIds = soAssignList.Select(p => p.ShippingOrderDetailId).Distinct().ToList();
                // Detail quantities are reduced before the order state update and the order save,
                // so both work on the lowered detail values.
                UpdateUnPickSoDetails(so, soDtlIds, soAssignList, submitData);
                ServiceResolver.Resolve<ShippingOrderService>().UpdateShippingOrderState(new List<ShippingOrder>() { so });
                RepositoryFactory.Save(so);
                // Persists the reduced quantities and removes assignments marked Deleted.
                RepositoryFactory.Save(soAssignList);



                //如果最后拣货的仓库是线边仓则需要回滚标签库位
                var warehouseList = ServiceResolver.Resolve<WarehouseController>().GetWarehouseByCategoryName(null, null, "线边仓");
                // This branch runs only when the order's shipping warehouse belongs to the
                // warehouse category named in the call above.
                var lstWarehouseIds = warehouseList.Select(p => p.Id).ToList();
                if (lstWarehouseIds.Contains(so.ShippingWareHouseId))
                {
                    // Item labels are fetched only for assignSnList, so serials of items outside
                    // Model1 are not restored here.
                    var itemLables = ServiceResolver.Resolve<ItemLabelController>().GetItemLabelDatas(assignSnList);
                    foreach (var soSn in soSnList)
                    {
                        ItemLabel itemLabel = itemLables.FirstOrDefault(x => x.Label == soSn.SN);
                        if (itemLabel != null)
                        {
                            // Adds each serial row's Qty back to the label's remaining quantity
                            // and points the label at the final unPickLoc, or null when that is
                            // null.
                            itemLabel.RemainQty += soSn.Qty;
                            itemLabel.StorageLocationId = unPickLoc?.Id;
                            itemLabel.WarehouseId = unPickLoc?.WarehouseId;
                        }
                    }
                    RepositoryFactory.Save(itemLables);
                }
                ServiceResolver.Resolve<ShippingOrderController>().UpdatePickingPileData(new EntityList<ShippingOrder>() { so }, limitShippingOrderIds);


                // 修改拣货数据库中拣货完成时间
                ServiceResolver.Resolve<ShippingOrderController>().UnPickSetShippingInCnByShippingOrderSns(
                   soSnList.Where(t => submitData.LabelNoList != null && submitData.LabelNoList.Contains(t.SN))
                            .AsEntityList()
                );
                // Complete is reached only if no step above throws.
                ts.Complete();
            }
        }

        /// <summary>
        /// 反拣更新发运单明细行
        /// </summary>
        /// <param name="so"></param>
        /// <param name="soDtlIds"></param>
        /// <param name="soAssignList"></param>
        /// <param name="submitData"></param>
        private void UpdateUnPickSoDetails(ShippingOrder so, List<double> soDtlIds, EntityList<ShippingOrderAssign> soAssignList, SubmitScanUnPickData submitData)
        {
            ShippingOrderService soService = ServiceResolver.Resolve<ShippingOrderService>();
            so.ShippingOrderDetailList.Where(d => soDtlIds.Contains(d.Id)).ForEach(d =>
            {
                // The assignment list still holds assignments marked Deleted, so their un-pick
                // quantities are counted too.
                var unAssignIds = soAssignList.Where(q => q.ShippingOrderDetailId == d.Id).Select(t => t.Id).Distinct().ToList();
                // Example: two assignments of one detail un-picking 3 and 2 give 5, so a detail
                // PickingQty of 20 becomes 15.
                decimal unPickQty = submitData.SubmitUnPickAssignDatas.Where(t => unAssignIds.Contains(t.SoAssignId)).Sum(t => t.UnPickQty);
                d.PickingQty = d.PickingQty - unPickQty;
                d.AssignQty = d.AssignQty - unPickQty;
                // Purchase-unit quantities are recomputed only for lines tied to a purchase detail
                // with a positive factor, which also avoids dividing by zero. For example,
                // PickingQty 15 with factor 3 gives 5.
                if (d.PurchaseOrderDetailId != null && d.ConvertFigre > 0)
                {
                    d.PurchasePickingQty = Math.Round(d.PickingQty / d.ConvertFigre, 5);
                    d.PurchaseAssignQty = Math.Round(d.AssignQty / d.ConvertFigre, 5);
                }
                // Inspection data is cleared on every touched line. Only WaitInspection is reset
                // to NoReport; other inspection states keep their value.
                d.QuaInspectionerId = null;
                if (d.QuaInspectionState == QuaInspectionState.WaitInspection) d.QuaInspectionState = QuaInspectionState.NoReport;//清除质检待检状态
                d.QuaInspectDateTime = null;
                d.InspecterId = null;
                d.InspectionResult = null;
                d.InspectDateTime = null;
                soService.UpdateSoDtlState(d);
            });
        }



        /// <summary>
        /// 填充扫描反拣上架记账数据所需的数据
        /// </summary>
        /// <returns></returns>
        private InvCollectData ScanUnPickingInvTransaction(ShippingOrder shippingOrder, ShippingOrderDetail soDetail, ShippingOrderAssign soAssign, string employeeNo, StorageLocation unPickLoc, decimal unPickQty)
        {
            StockTrans stockTrans = new StockTrans();
            // The stock is taken back from where picking placed it, so a null
            // TargetStorageLocationId makes .Value throw.
            stockTrans.FromLocationId = soAssign.TargetStorageLocationId.Value;
            stockTrans.FromLpn = soAssign.TargetLpn;
            // The same onhand state is used on both sides: the picking onhand state when a picking
            // onhand row exists, otherwise the lot onhand state.
            stockTrans.FromOnhandState = soAssign.PickingLotLpnOnhandId.HasValue ? soAssign.PickingLotLpnOnhandState : soAssign.LotLpnOnhandState;
            // With no un-pick location, the stock returns to the location it was originally picked
            // from.
            stockTrans.ToLocationId = unPickLoc != null ? unPickLoc.Id : soAssign.PickingStorageLocationId.Value;
            // The destination LPN is always "*".
            stockTrans.ToLpn = "*";
            stockTrans.ToOnhandState = soAssign.PickingLotLpnOnhandId.HasValue ? soAssign.PickingLotLpnOnhandState : soAssign.LotLpnOnhandState;
            stockTrans.Qty = unPickQty;

            InvTransactionData transData = new InvTransactionData();
            transData.StorerCode = shippingOrder.ShipperCode;
            transData.BillNo = shippingOrder.No;
            transData.BillId = shippingOrder.Id;
            transData.BillDetailNo = soDetail.LineNo;
            transData.BillDetailId = soDetail.Id;
            transData.EmployeeNo = employeeNo;
            transData.Remark = soAssign.Remark;
            transData.SourceBillId = shippingOrder.SourceKey;
            transData.SourceBillDtlId = soDetail.SourceKey;
            transData.OrderType = shippingOrder.OrderType;
            // The move is recorded under the Shipping transaction type and the order's
            // TransactionId.
            transData.TransactionType = TransactionType.Shipping;
            transData.TransactionId = shippingOrder.TransactionId;
            transData.SupplierId = shippingOrder.SupplierId;
            transData.CustomerId = shippingOrder.CustomerId;
            transData.EnterpriseId = shippingOrder.EnterpriseId;
            transData.ProjectNo = soAssign.PickingLotLpnOnhand?.ProjectNo;
            transData.TaskNo = soAssign.PickingLotLpnOnhand?.TaskNo;

            InvCollectData invCollectData = new InvCollectData();
            invCollectData.item = soAssign.Item;
            invCollectData.lot = soAssign.Lot;
            invCollectData.stockTrans = stockTrans;
            invCollectData.baseTransactionData = transData;
            // Source quantity is flagged as allotted and destination quantity as not allotted, and
            // onhand state validation is turned off for this move.
            invCollectData.isFromAllottedQty = true;
            invCollectData.isToAllottedQty = false;
            invCollectData.isValidateState = false;

            invCollectData.ItemExtProp = soDetail.ItemExtProp;
            invCollectData.ItemExtPropName = soDetail.ItemExtPropName;
            invCollectData.IsIgnoreItemExtProp = soDetail.IsIgnoreItemExtProp;

            return invCollectData;
        }

        /// <summary>
        /// 批量反拣验证
        /// </summary>
        /// <param name="so"></param>
        /// <param name="soAssignList"></param>
        /// <param name="soSnList"></param>
        /// <param name="labelSnDatas"></param>
        /// <param name="submitUnPicks"></param>
        private void ValidateSoAssignData(ShippingOrder so, EntityList<ShippingOrderAssign> soAssignList, EntityList<ShippingOrderSn> soSnList, List<LabelSnData> labelSnDatas, List<SubmitUnPickAssignData> submitUnPicks)
        {
            soAssignList.ForEach(p =>
            {
                // The submitted row must match both ids. When no row matches, unPick is null and
                // reading UnPickQty throws.
                var unPick = submitUnPicks.FirstOrDefault(q => q.SoAssignId == p.Id && q.AssignId == p.AssignId);
                // Example: PickingQty 10 and ShippingQty 4 allow at most 6 to be un-picked, so 7
                // fails. A null ShippingQty counts as 0.
                if (p.PickingQty - (p.ShippingQty ?? 0) < unPick.UnPickQty)
                {
                    throw new ValidationException("订单分配明细的拣货数:[{0}] - 发货数:[{1}]小于前端提交的反拣数量:[{2}]".L10nFormat(p.PickingQty, p.ShippingQty, unPick.UnPickQty));
                }
                var soDetail = so.ShippingOrderDetailList.FirstOrDefault(q => q.Id == p.ShippingOrderDetailId);
                // A detail line already reported for quality inspection cannot be un-picked.
                if (soDetail != null && soDetail.QuaInspectionState == QuaInspectionState.AlreadyReported)
                {
                    throw new ValidationException("发运单号:[{0}]的明细行质检状态为已报检".L10nFormat(p.ShippingOrderNo));
                }
                // Keying by serial means a serial repeated within one assignment makes
                // ToDictionary throw.
                Dictionary<string, string> soSnDic = soSnList.Where(q => q.AssignId == p.AssignId).Select(q => q.SN).ToDictionary(s => s);
                Dictionary<string, string> labelSnDic = labelSnDatas.Where(q => q.AssignId == p.AssignId).Select(q => q.Sn).ToDictionary(s => s);
                List<ShippingOrderSn> sns = soSnList.Where(q => q.AssignId == p.AssignId).ToList();
                // Every scanned serial of this assignment must exist among the order's serial rows
                // for the same AssignId.
                if (labelSnDic.Keys.Any(q => !soSnDic.ContainsKey(q)))
                {
                    throw new ValidationException("最下级条码有不存在发运单号:[{0}]的序列号页签的数据".L10nFormat(p.ShippingOrderNo));
                }
                ValidateShippingOrderSns(sns, labelSnDic, so.No);
            });
        }
        #endregion
    }
}
