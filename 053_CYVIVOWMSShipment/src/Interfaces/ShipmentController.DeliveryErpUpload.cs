/*
 * Validates scanned labels and serial numbers for delivery by order, lists the shippable lines of
 * a shipping order, and re-sends shipped orders to the ERP interface. ValidateDeliverySn compares
 * label quantities per lot with the picked assignment quantities and turns submitted serials into
 * unsaved ShippingOrderSn records. GetDeliveryDetailDatas filters a shipping order's details by
 * state, product type and inspection, then joins in item base data. UploadShippingOrderToErp loads
 * orders by number, splits them by order type, source and flags, and passes each group to
 * ShippingOrderUploadController with its own transaction state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core;
using CYVIVO.Common;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.PO;
using CYVIVO.WMS;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.CSM;
using CYVIVO.Inventory;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.Core.Enums;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Logging;
using SourceType = CYVIVO.Inventory.Task.SourceType;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货控制器
    /// </summary>
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// 验证序列号
        /// </summary>
        private EntityList<ShippingOrderSn> ValidateDeliverySn(List<SubmitDeliveryData> submitData)
        {
            // Collects one record per submitted serial across all orders and details; it stays
            // empty when no detail carries serials, and nothing is persisted here.
            var shippingOrderSnList = new EntityList<ShippingOrderSn>();
            submitData.ForEach(p =>
            {
                var shippingOrder = RF.GetById<ShippingOrder>(p.Id);

                p.DetailList.ForEach(q =>
                {
                    // The detail is only read in the serial branch, to copy its line number, item
                    // and id onto each serial record.
                    var shippingOrderDetail = RF.GetById<ShippingOrderDetail>(q.ShippingOrderDetailId);
                    if (q.LabelList != null && q.LabelList.Count > 0)
                    {
                        // Resolved records must match the submitted codes one for one, so a single
                        // unknown or voided code makes the counts differ and rejects the whole
                        // submission.
                        var labelIds = Resolve<PackingLabelExService>().GetLabelBaseDataExts(q.LabelList.Select(c => c.Code).ToList(), false);
                        if (labelIds.Count == 0 || labelIds.Count != q.LabelList.Count)
                            throw new ValidationException("条码不存在或已作废".L10N());

                        List<string> labelLots = labelIds.Select(l => l.Lot).Distinct().ToList();
                        // Groups by item and lot, but the check below sums by lot alone, so
                        // quantities of different items sharing a lot code are added together.
                        var labelGroupData = labelIds.GroupBy(c => new { c.ItemId, c.Lot }).Select(t => new { t.Key.ItemId, LotCode = t.Key.Lot, Qty = t.Sum(s => s.Qty) });
                        // Assignments are read for this one detail only, so labels are matched
                        // against what was picked for that line.
                        var shippingOrderAssignList = Resolve<ShippingOrderService>().GetShippingOrderAssignList(shippingOrder.Id, q.ShippingOrderDetailId).ToList();
                        var assignGroupData = shippingOrderAssignList.GroupBy(c => new { c.ItemId, c.PickingLotCode }).Select(t => new { t.Key.ItemId, LotCode = t.Key.PickingLotCode, Qty = t.Sum(s => s.PickingQty) });
                        // Only lots that appear on the labels are checked. Example: labels in lot
                        // A with qty 5 and 3 give 8; picked qty 8 in lot A passes, 7 throws. A lot
                        // picked but never scanned is not checked.
                        labelLots.ForEach(t =>
                        {
                            var labelSum = labelGroupData.Where(s => s.LotCode == t).Sum(s => s.Qty);
                            var assignSum = assignGroupData.Where(s => s.LotCode == t).Sum(s => s.Qty);
                            if (labelSum != assignSum)
                                throw new ValidationException("条码批次汇总的数量不匹配".L10N());
                        });
                    }
                    // Serials are handled only when the detail is flagged for serial numbers;
                    // otherwise any submitted SnDataList is ignored.
                    if (q.IsSerialNumber && q.SnDataList != null && q.SnDataList.Count > 0)
                    {
                        var labelIds = Resolve<PackingLabelExService>().GetLabelBaseDataExts(
                            q.SnDataList.Select(c => c.Sn).ToList(), false);
                        if (labelIds.Count == 0 || labelIds.Count != q.SnDataList.Count)
                            throw new ValidationException("序列号不存在或已作废".L10N());

                        // Every serial record behind the resolved labels must be in stock, so a
                        // serial already shipped or otherwise moved fails the submission.
                        var labelSnIds = Resolve<PackingLabelSnService>().GetLabelSnBaseDatasByLabelIds(labelIds.Select(c => c.Id).ToList());
                        if (labelSnIds.Any(c => c.SNState != SNState.InStock))
                            throw new ValidationException("序列号状态不是入库状态".L10N());

                        // Same per-lot quantity match as for labels, applied to the serial labels
                        // with its own error message.
                        List<string> labelLots = labelIds.Select(l => l.Lot).Distinct().ToList();
                        var labelGroupData = labelIds.GroupBy(c => new { c.ItemId, c.Lot }).Select(t => new { t.Key.ItemId, LotCode = t.Key.Lot, Qty = t.Sum(s => s.Qty) });
                        var shippingOrderAssignList = Resolve<ShippingOrderService>().GetShippingOrderAssignList(shippingOrder.Id, q.ShippingOrderDetailId).ToList();
                        var assignGroupData = shippingOrderAssignList.GroupBy(c => new { c.ItemId, c.PickingLotCode }).Select(t => new { t.Key.ItemId, LotCode = t.Key.PickingLotCode, Qty = t.Sum(s => s.PickingQty) });
                        labelLots.ForEach(t =>
                        {
                            var labelSum = labelGroupData.Where(s => s.LotCode == t).Sum(s => s.Qty);
                            var assignSum = assignGroupData.Where(s => s.LotCode == t).Sum(s => s.Qty);
                            if (labelSum != assignSum)
                                throw new ValidationException("序列号批次汇总的数量不匹配".L10N());
                        });

                        // Line number and item come from the detail, while the quantity comes from
                        // each submitted serial entry.
                        q.SnDataList.ForEach(l =>
                        {
                            var shippingOrderSn = new ShippingOrderSn();
                            shippingOrderSn.LineNo = shippingOrderDetail.LineNo;
                            shippingOrderSn.SN = l.Sn;
                            shippingOrderSn.ShippingOrderId = shippingOrder.Id;
                            shippingOrderSn.SourceType = SourceType.Shipment;
                            shippingOrderSn.ItemId = shippingOrderDetail.ItemId;
                            shippingOrderSn.ShippingOrderDetailId = shippingOrderDetail.Id;
                            shippingOrderSn.Qty = l.Qty;
                            shippingOrderSnList.Add(shippingOrderSn);
                        });
                    }
                });
            });
            return shippingOrderSnList;
        }

        [ApiService("按单发货：获取发运单明细数据")]
        [return: ApiReturn("返回发运单明细数据：List<DeliveryDetailData>")]
        public virtual List<DeliveryDetailData> GetDeliveryDetailDatas([ApiParameter("发运单Id")] double shippingOrderId)
        {
            List<DeliveryDetailData> results = new List<DeliveryDetailData>();
            // The lookup result is checked for null, so an unknown id gives a validation error
            // instead of an empty list.
            var shippingOrder = Resolve<ShippingOrderService>().GetShippingOrder(shippingOrderId);
            if (shippingOrder == null)
                throw new ValidationException("发运单ID:[{0}]不存在".L10nFormat(shippingOrderId));

            // Orders that are still created, cancelled or already delivered cannot be shipped, so
            // the whole order is rejected.
            if (shippingOrder.OrderState == ShippingOrderState.Create || shippingOrder.OrderState == ShippingOrderState.Cancel ||
                shippingOrder.OrderState == ShippingOrderState.Delivery)
            {
                throw new ValidationException("发运单:[{0}]的状态不能是创建、已完成、取消之一".L10nFormat(shippingOrder.No));
            }
            // Details are filtered by the same three states. Lines typed Other are dropped, and
            // lines with no product type are kept.
            var shippingOrderDetails = shippingOrder.ShippingOrderDetailList
                .Where(p => p.OrderState != ShippingOrderState.Delivery && p.OrderState != ShippingOrderState.Create && p.OrderState != ShippingOrderState.Cancel && (p.ProductType != ProductType.Other || p.ProductType == null));

            // Item data is fetched once for all distinct items, so each line is a dictionary read
            // rather than a separate query.
            var itemIds = shippingOrderDetails.Select(f => f.ItemId).Distinct().ToList();
            Dictionary<double, ItemBaseData> itemDics = Resolve<ItemController>().GetItemBaseDataDic(itemIds);

            foreach (var item in shippingOrderDetails)
            {
                // A detail in picking or partial picking is left out when it has an inspection
                // state and is not both inspected and Fit, as the delivery scan requires. A null
                // inspection state never excludes it, and details in other states are never
                // excluded by this check.
                if ((item.OrderState == ShippingOrderState.PartPicking || item.OrderState == ShippingOrderState.Picking) && (item.QuaInspectionState != null &&
                        (item.QuaInspectionState != QuaInspectionState.Inspected || item.InspectionResult != InspectionResult.Fit)))
                {
                    continue;
                }
                // When no item data comes back, the null-conditional reads leave code, name,
                // specification and unit null instead of failing.
                var itemData = itemDics.GetValue(item.ItemId);
                DeliveryDetailData deliveryDetailData = new DeliveryDetailData
                {
                    ShippingOrderDetailId = item.Id,
                    LineNo = item.LineNo,
                    OrderNo = item.OrderNo,
                    ItemCode = itemData?.Code,
                    ItemName = itemData?.Name,
                    ItemId = item.ItemId,
                    ItemSpecificationModel = itemData?.SpecificationModel,
                    ItemManagerName = item.ItemManagerName,
                    OrderState = item.OrderState.ToLabel(),
                    ExpectQty = item.ExpectQty,
                    PickingQty = item.PickingQty,
                    ShippingQty = item.ShippingQty,
                    IsPartShipping = shippingOrder.IsPartShipping,
                    ItemUnitName = itemData?.UnitName,
                    ProductType = item.ProductType == null ? null : item.ProductType.Value.ToLabel(),

                };
                // IsPartShipping is copied from the order header onto every line.
                results.Add(deliveryDetailData);
            }
            return results;
        }

        [ApiService("发运单重传ERP")]
        public virtual void UploadShippingOrderToErp([ApiParameter("提交数据")]string no)
        {
            // The order number is logged at warning level for each re-send.
            LogManager.Logger.Warn("发运单{0}上传ERP".L10nFormat(no));
            // Every order with this number is loaded in any state. The state filter is applied per
            // group below.
            EntityList<ShippingOrder> shippingOrderList = this.Query<ShippingOrder>().Where(p => p.No == no).ToList();
            // Most groups draw only from delivered orders.
            var shippingChangeOwnerState = shippingOrderList.Where(s => s.OrderState == ShippingOrderState.Delivery).ToList();
            //获取调拨类型的发运单
            var shippingReturn = shippingChangeOwnerState.Where(s => s.OrderType == OrderType.InventoryTransfer && (s.Transaction.Code != "库存退货" || !s.IsRecBillReturn)).ToList();
            #region 退供上Erp
            Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(shippingReturn, OrderType.InventoryTransfer, (int)TransactionState.UploadAvailable);
            #endregion

            #region 生产上Erp
            // Production-issue orders are grouped and sent by the upload controller rather than
            // passed as one list.
            var shippingProduceState = shippingChangeOwnerState.Where(s => s.OrderType == OrderType.ProduceGet).ToList();
            //以VMI生成的来源单号分组执行
            Resolve<ShippingOrderUploadController>().GroupingOtherOutSOBySourceType(shippingProduceState);
            #endregion

            #region 生产退货上Erp
            // Production returns that are not item pulls are split by VMI source. Non-VMI ones go
            // with UploadAvailable and the default source type, and VMI ones go with WaitUpload.
            var shippingProduceRetOutState = shippingChangeOwnerState.Where(s => s.OrderType == OrderType.ProduceGetReturn && !s.IsItemPull && s.SourceType != SourceType.VMI).ToList();
            var shippingProduceRetOutStateVMI = shippingChangeOwnerState.Where(s => s.OrderType == OrderType.ProduceGetReturn && !s.IsItemPull && s.SourceType == SourceType.VMI).ToList();
            #region 生产退货上Erp
            Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(shippingProduceRetOutState, OrderType.ProduceGetReturn, (int)TransactionState.UploadAvailable, default(SourceType));
            #endregion
            #region 生产退货(VMI生成的)上Erp
            Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(shippingProduceRetOutStateVMI, OrderType.ProduceGetReturn, (int)TransactionState.WaitUpload, SourceType.VMI);
            #endregion
            #endregion

            #region 分配上Erp
            //获取分配出库的发运单
            var shippingAllocateState = shippingOrderList.Where(s => s.OrderType == OrderType.AllocateSO).ToList();
            //以VMI生成的来源单号分组执行
            Resolve<ShippingOrderUploadController>().GroupingAllocateSOBySourceType(shippingAllocateState);
            #endregion

            #region 内部领用上Erp
            // Internal-use orders are delivered ones only and go with WaitUpload.
            var shippingItemsState = shippingChangeOwnerState.Where(s => s.OrderType == OrderType.ItemsReceiptSO).ToList();
            #region 内部领用上Erp
            Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(shippingItemsState, OrderType.ItemsReceiptSO, (int)TransactionState.WaitUpload);
            #endregion
            #endregion

            #region 其他出库上Erp
            // Other-out orders are also taken from the full list without a delivery-state filter
            // and go with UploadAvailable.
            var shippingOrderOut = shippingOrderList.Where(s => s.OrderType == OrderType.OtherOut).ToList();
            #region 其他出库上Erp
            Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(shippingOrderOut, OrderType.OtherOut, (int)TransactionState.UploadAvailable);
            #endregion
            #endregion

            #region ERP领料
            // Production returns flagged as item pulls are the complement of the two return groups
            // above. The delivery-state test repeats the source list's filter.
            var shppingERPItemsState = shippingChangeOwnerState.Where(s => s.OrderState == ShippingOrderState.Delivery && s.OrderType == OrderType.ProduceGetReturn && s.IsItemPull).ToList();
            #region ERP领料
            // Calls run in order, so an exception in one group stops every later group from being
            // sent.
            Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(shppingERPItemsState, OrderType.ProduceGetReturn, (int)TransactionState.WaitUpload);
            #endregion
            #endregion
        }
    }
}
