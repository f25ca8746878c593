/*
 * Posts a scanned delivery for one shipping order. It first validates the order, the submitted
 * assignment lines and their scanned serials. Then, inside one "WMS" transaction scope, it unbinds
 * packaged labels, builds an inventory transaction for each submitted assignment, marks
 * assignments and serials as shipped, and moves or restates their labels. After that it recomputes
 * detail quantities and order state and runs the follow-on order, purchase, ASN and interface
 * updates. ScanDeliveryInvTransaction produces the records that both the inventory posting and the
 * pile insertion consume. UpdateScanDeliveryDetails fills the list of detail ids that reached
 * Delivery, which two later calls read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.Inventory.Commom;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// 扫描发货提交
        /// </summary>
        private void SubmitScanDeliveryData(SubmitScanDeliveryData submitData)
        {
            var shippingOrderService = AppRuntime.Service.Resolve<ShippingOrderService>();
            var shippingOrderCotnroller = AppRuntime.Service.Resolve<ShippingOrderController>();
            var so = shippingOrderService.GetShippingOrder(submitData.ShippingOrderNo,
                new EagerLoadOptions().LoadWithViewProperty());
            // Every check up to the transaction scope runs before anything is written, so a
            // rejected submission throws without touching data.
            ValidateShippingOrder(so, submitData.ShippingOrderNo);
            // Several submitted entries may name the same assignment; ids are made distinct here,
            // and their quantities are summed per assignment inside the loop below.
            var soAssignIds = submitData.SubmitDeliveryAssignDatas.Select(p => p.SoAssignId).Distinct().ToList();
            // Every assignment of the order is loaded, not only the submitted ones, because
            // UpdateScanDeliveryDetails totals each touched detail over all its assignments.
            var allAssignList = shippingOrderService.GetShippingOrderAssignList(new List<double> {so.Id}, null);
            var assignList = allAssignList.Where(f => soAssignIds.Contains(f.Id)).AsEntityList();
            var soSnList = shippingOrderService.GetShippingOrderSns(so.Id);
            // Flattens the scanned serial entries of all submitted assignments into one list for
            // validation and matching.
            var labelSnS = submitData.SubmitDeliveryAssignDatas.SelectMany(p => p.LabelSnDatas).ToList();
            var dtlIds = assignList.Select(p => p.ShippingOrderDetailId).Distinct().ToList();
            ValidateDeliveryData(so, assignList, soSnList, labelSnS, submitData.SubmitDeliveryAssignDatas);
            // Without partial shipping, the total scanned quantity must equal the total picked
            // over all details of the order; for example, 10 picked and 8 scanned throws.
            if (!so.IsPartShipping)
            {
                var picQty = so.ShippingOrderDetailList.Sum(f => f.PickingQty);
                var serQty = submitData.SubmitDeliveryAssignDatas.Sum(f => f.Qty);
                if (picQty != serQty)
                    throw new ValidationException("发运单不允许部分发货，当前扫描的数量[{0}]不等于拣货数[{1}]".L10nFormat(serQty, picQty));
            }

            // These two checks receive the order wrapped in a one-element list, as do the
            // follow-on calls inside the scope.
            shippingOrderCotnroller.CheckSoIsReqCancel(new EntityList<ShippingOrder>() {so}, "发货".L10N());
            shippingOrderCotnroller.DeliverValidationRedCard(new EntityList<ShippingOrder>() {so}, dtlIds);
            // Distinct scanned serial numbers, used below to pick the serial records of each
            // assignment.
            var scanSnNos = labelSnS.Select(p => p.Sn).Distinct().ToList();
            // Complete is the last step of this block, so a throw anywhere inside skips it and the
            // writes are not committed together.
            using (var ts = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Labels are unbound before any inventory movement is built.
                UnBindScanDeliveryLabels(submitData);
                var invCollectDataList = new List<InvCollectData>();
                // The current user's employee code is stamped as EmployeeNo on every inventory
                // transaction.
                var picker = AppRuntime.Service.Resolve<EmployeeController>()
                    .GetEmployeeCodeById(AppRuntime.IdentityId);
                var itemIds = assignList.Select(p => p.ItemId).Distinct().ToList();
                // Keyed by item id, so the lookup expects at most one stock record per item.
                var itemStocDataDic = AppRuntime.Service.Resolve<ItemExtController>()
                    .GetItemStockData(itemIds)
                    .ToDictionary(t => t.ItemId);
                // Only sale-out orders reassign this flag, once per assignment, so each
                // transaction carries the value for its own detail; other order types keep false.
                var isUpdateFlag = false;
                // Filled by UpdateScanDeliveryDetails with the ids of details that reached
                // Delivery.
                var soCancelQtyDtlIds = new List<double>();
                var assignSnList = new List<string>();
                var shipmentSns = new List<string>();
                var updateLabelNos = new List<string>();
                double? toStageLocId = null;
                // A stage location is looked up only for lot allotment with a receiving warehouse;
                // otherwise it stays null and transactions get no destination.
                if (so.AllotModel == AllotModel.AllotLot && so.RecWarehouseId != null)
                {
                    toStageLocId = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(so.RecWarehouseId.Value)?.Id;
                }
                assignList.ForEach(p =>
                {

                    if (so.OrderType == OrderType.SaleOut)
                        isUpdateFlag = shippingOrderCotnroller.DeliverOverOnhandData(so, p.ShippingOrderDetail);
                    // Sums the quantities of all submitted entries for this assignment, e.g.
                    // entries of 2 and 3 give 5.
                    var submitDeliveryAssignQty = submitData.SubmitDeliveryAssignDatas.Where(q => q.SoAssignId == p.Id).Sum(q => q.Qty);
                    invCollectDataList.Add(ScanDeliveryInvTransaction(so, p.ShippingOrderDetail, p, picker, isUpdateFlag,submitDeliveryAssignQty,toStageLocId));
                    // Serial records of this assignment that were actually scanned; they are
                    // queued for a label state change.
                    var sns = soSnList.Where(q => q.AssignId == p.AssignId && scanSnNos.Contains(q.SN))
                        .Select(c => c.SN).ToList();
                    updateLabelNos.AddRange(sns);
                    itemStocDataDic.TryGetValue(p.ItemId, out var existItemStockData);
                    // Only serialized items in UniqueIdentity mode add their serials here; this
                    // list later drives moving labels to the stage location and deleting label
                    // assignments.
                    if (existItemStockData != null && existItemStockData.IsSerialNumber !=null && existItemStockData.IsSerialNumber.Value && existItemStockData.SerialModel == SerialModel.UniqueIdentity)
                    {
                        assignSnList.AddRange(sns);
                    }
                    // Adds to what was already shipped, treating null as 0: 3 shipped plus 2
                    // scanned gives 5.
                    p.ShippingQty = (p.ShippingQty ?? 0) + submitDeliveryAssignQty;
                    p.ShipperId = AppRuntime.IdentityId;
                    p.ShippingDate = DateTime.Now;
                    // Uses the same filter as above to mark each matching serial shipped, and
                    // collects them for HandleInterface.
                    soSnList.Where(q => q.AssignId == p.AssignId && scanSnNos.Contains(q.SN)).ForEach(q =>
                    {
                        q.IsShipment = true;
                        q.ShipperId = AppRuntime.IdentityId;
                        q.ShippingDate = DateTime.Now;
                        shipmentSns.Add(q.SN);
                    });
                });
                // Skipped when none of the scanned serials matched an assignment.
                if (updateLabelNos.Count > 0)
                {
                    // For lot allotment into a warehouse that is not AutoLibrary (or with no
                    // receiving warehouse), serials return to InStore, and unique-identity labels
                    // move to the stage location with LPN "*"; every other case marks them
                    // Shipment.
                    if (so.AllotModel == AllotModel.AllotLot && (so.RecWarehouse == null || so.RecWarehouse.LibraryType != LibraryType.AutoLibrary))
                    {
                        AppRuntime.Service.Resolve<PackingLabelSnService>()
                            .UpdatePackingLabelSnState(updateLabelNos, SNState.InStore);
                        if (assignSnList.Any())
                        {
                            AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSns(assignSnList,
                                toOnhandId: null, toStageLocId: toStageLocId,
                                toLpn: "*", fifoRefresh: false);
                        }
                    }
                    else
                    {
                        AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(updateLabelNos,
                          SNState.Shipment);
                    }

                }
                // Runs after the loop so detail totals include this submission's shipped
                // quantities.
                UpdateScanDeliveryDetails(so, dtlIds, allAssignList, soCancelQtyDtlIds);
                RepositoryFactory.Save(assignList);
                RepositoryFactory.Save(soSnList);

                // create transaction
                if (invCollectDataList.Any())
                    AppRuntime.Service.Resolve<ShippmentTransactionController>().InvTransaction(invCollectDataList);
                // Called even when the list is empty.
                AppRuntime.Service.Resolve<PileController>().InsertPileDtlFromOutStorage(invCollectDataList);

                // Resolves the top-level labels of the unique-identity serials and deletes their
                // packing assignments of type DeliveryAssign.
                var labBaseDataS = AppRuntime.Service.Resolve<PackingLabelExService>()
                    .GetHighestLabelBaseDatas(assignSnList.Distinct().ToList());
                var labNoS = labBaseDataS.Select(t => t.No).Distinct().ToList();
                var packLabelAssignS =
                    AppRuntime.Service.Resolve<PackingLabelAssignController>()
                        .GetPackingLabelAssigns(labNoS);
                AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(packLabelAssignS.ToList(), TransType.DeliveryAssign);
                // Order state is recomputed after the detail states were updated, then the order
                // is saved.
                shippingOrderService.UpdateShippingOrderState(new List<ShippingOrder>() {so});
                RepositoryFactory.Save(so);
                // The detail ids that reached Delivery drive both the request update and the
                // creation of other ASNs.
                shippingOrderCotnroller.UpdateSoReqData(new EntityList<ShippingOrder>() {so}, soCancelQtyDtlIds);
                shippingOrderService.UpdatePurchaseOrderQty(new EntityList<ShippingOrder>() {so}, dtlIds, 1);
                shippingOrderService.HandleAsnReturnQty(new EntityList<ShippingOrder>() {so}, dtlIds, 0);
                shippingOrderCotnroller.HandleInterface(new EntityList<ShippingOrder>() {so}, dtlIds, shipmentSns,
                    new List<double>());
                shippingOrderCotnroller.CreateOtherAsnBySo(new EntityList<ShippingOrder>() {so}, soCancelQtyDtlIds);
                ts.Complete();
            }
        }

        /// <summary>
        /// 解绑扫描发货的标签
        /// </summary>
        /// <param name="submitData"></param>
        private void UnBindScanDeliveryLabels(SubmitScanDeliveryData submitData)
        {
            var packExService = AppRuntime.Service.Resolve<PackingLabelExService>();
            //解绑
            if (submitData.LabelNoList != null && submitData.LabelNoList.Any())
            {
                var labelCollecDatas = AppRuntime.Service.Resolve<PackingLabelExService>()
                    .GetLabelCollectDatas(submitData.LabelNoList);
                var UnBindNos = new List<string>();
                labelCollecDatas.ForEach(p =>
                {
                    // Only labels with a package number are unbound; a null or empty label list
                    // does nothing.
                    if (p.PackageNo.IsNotEmpty())
                    {
                        UnBindNos.Add(p.No);
                    }
                });

                if (UnBindNos.Count > 0)
                {
                    packExService.UnBindingPackingLabels(
                        UnBindNos,
                        null, true);
                }
            }
        }

        /// <summary>
        /// Builds one inventory movement out of an assignment's target location and LPN for the
        /// submitted quantity, plus bill and party data taken from the order and detail.
        /// </summary>
        private InvCollectData ScanDeliveryInvTransaction(ShippingOrder shippingOrder,
            ShippingOrderDetail shippingOrderDetail,
            ShippingOrderAssign shippingOrderAssign,
            string employeeNo, bool isUpdateFlag, decimal qty, double? toStageLocId = null)
        {
            var stockTrans = new StockTrans();
            // The assignment must have a target storage location; .Value throws
            // InvalidOperationException when it is null.
            stockTrans.FromLocationId = shippingOrderAssign.TargetStorageLocationId.Value;
            stockTrans.FromLpn = shippingOrderAssign.TargetLpn;
            stockTrans.FromOnhandState = shippingOrderAssign.PickingLotLpnOnhand.State;
            stockTrans.Qty = qty;

            // A destination is set only for lot allotment with a stage location; otherwise the
            // movement has no destination location.
            if (shippingOrder.AllotModel == AllotModel.AllotLot&& toStageLocId !=null)
            {
                stockTrans.ToLocationId = toStageLocId.Value;
                stockTrans.ToLpn = "*";
                stockTrans.ToOnhandState = shippingOrderAssign.PickingLotLpnOnhand.State;
            }
            InvTransactionData invTransData = new InvTransactionData();
            invTransData.BillNo = shippingOrder.No;
            invTransData.BillId = shippingOrder.Id;
            invTransData.BillDetailNo = shippingOrderDetail.LineNo;
            invTransData.BillDetailId = shippingOrderDetail.Id;
            invTransData.EmployeeNo = employeeNo;
            invTransData.Remark = shippingOrderAssign.Remark;
            invTransData.SourceBillId = shippingOrder.SourceKey;
            invTransData.SourceBillDtlId = shippingOrderDetail.SourceKey;
            invTransData.OrderType = shippingOrder.OrderType;
            // The transaction type depends only on the allotment model, not on whether a stage
            // location was found.
            if (shippingOrder.AllotModel == AllotModel.AllotLot)
            {
                invTransData.TransactionType = TransactionType.StageOut;
            }
            else
            {
                invTransData.TransactionType = TransactionType.SoPickingOut;
            }
            
            invTransData.TransactionId = shippingOrder.TransactionId;
            invTransData.SupplierId = shippingOrder.SupplierId;
            invTransData.CustomerId = shippingOrder.CustomerId;
            invTransData.EnterpriseId = shippingOrder.EnterpriseId;
            invTransData.StorerCode = shippingOrderAssign.PickingLotLpnOnhand.StorerCode;
            invTransData.ProjectNo = shippingOrderAssign.PickingLotLpnOnhand.ProjectNo;
            invTransData.TaskNo = shippingOrderAssign.PickingLotLpnOnhand.TaskNo;
            invTransData.OrderNo = shippingOrderDetail.OrderNo;
            invTransData.SpecialTransMark = SpecialTransMark.Normal;

            // ASN orders also carry purchase quantity and unit; the conversion figure is 0 when
            // the detail has no purchase order detail.
            if (shippingOrder.OrderType == OrderType.Asn)
            {
                invTransData.PurchaseQty = shippingOrderDetail.PurchaseShippingQty;
                invTransData.PurchaseUnit = shippingOrderDetail.PurchaseUnit;
                invTransData.ConvertFigre = shippingOrderDetail.PurchaseOrderDetailId.HasValue
                    ? shippingOrderDetail.PurchaseOrderDetail.ConvertFigre
                    : 0;
            }

            // Mark table: update with merged work order gives CsiBagUpdate, update without gives
            // CsiTtpUpdate, new with merged gives CsiBagNew, and new without keeps Normal.
            if (isUpdateFlag)
            {
                if (shippingOrder.IsMergeWo)
                {
                    invTransData.SpecialTransMark = SpecialTransMark.CsiBagUpdate;
                }
                else
                {
                    invTransData.SpecialTransMark = SpecialTransMark.CsiTtpUpdate;
                }
            }
            else
            {
                if (shippingOrder.IsMergeWo)
                    invTransData.SpecialTransMark = SpecialTransMark.CsiBagNew;
            }


            var invData = new InvCollectData();
            invData.item = shippingOrderAssign.Item;
            // Uses the picked lot once the assignment is picked, otherwise the assigned lot.
            invData.lot = shippingOrderAssign.IsPicking ? shippingOrderAssign.PickingLot : shippingOrderAssign.Lot;
            invData.stockTrans = stockTrans;
            invData.baseTransactionData = invTransData;
            // The quantity is taken from allotted stock, and state validation is turned off for
            // this posting.
            invData.isFromAllottedQty = true;
            invData.isValidateState = false;
            invData.ItemExtProp = shippingOrderDetail.ItemExtProp;
            invData.ItemExtPropName = shippingOrderDetail.ItemExtPropName;
            invData.IsIgnoreItemExtProp = shippingOrderDetail.IsIgnoreItemExtProp;
            return invData;
        }

        /// <summary>
        /// Recomputes quantities and state for each touched detail from all of the order's
        /// assignments, and appends the ids of details now in Delivery to shippingSoDtlIds.
        /// </summary>
        private void UpdateScanDeliveryDetails(ShippingOrder so, List<double> soDtlIds,
            EntityList<ShippingOrderAssign> allAssignList, List<double> shippingSoDtlIds)
        {
            var soService = AppRuntime.Service.Resolve<ShippingOrderService>();
            so.ShippingOrderDetailList.Where(q => soDtlIds.Contains(q.Id)).ForEach(q =>
            {
                // Assigned quantity counts confirmed assignments only, while picking and shipping
                // quantities count picked assignments; two picked assignments shipping 3 and 2
                // give 5.
                q.AssignQty = allAssignList
                    .Where(a => a.ShippingOrderDetailId == q.Id && a.IsConfirm)
                    .Sum(a => a.AssignQty);
                q.PickingQty = allAssignList
                    .Where(a => a.ShippingOrderDetailId == q.Id && a.IsPicking)
                    .Sum(a => a.PickingQty ?? 0);
                q.ShippingQty = allAssignList
                    .Where(a => a.ShippingOrderDetailId == q.Id && a.IsPicking)
                    .Sum(a => a.ShippingQty ?? 0);
                q.ShipperId = AppRuntime.IdentityId;
                q.ShippingDate = DateTime.Now;
                // State is refreshed before it is checked, so the Delivery test sees the new
                // quantities.
                soService.UpdateSoDtlState(q);
                if (q.OrderState == ShippingOrderState.Delivery)
                    shippingSoDtlIds.Add(q.Id);
            });
        }
    }
}
