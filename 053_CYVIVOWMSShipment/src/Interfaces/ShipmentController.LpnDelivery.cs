/*
 * Posts label-scanned deliveries for shipping orders, one "WMS" transaction scope per submitted
 * order. For each order it loads the order, its assignment rows and its serial rows, and rejects
 * the submission if assignments changed since the client read them. It then validates quantities,
 * inspection state and scanned serials, and applies the no-partial-shipping rule. Next it adds
 * shipped quantities to assignments, marks scanned serial rows shipped, builds inventory
 * transaction data, updates label serial states and saves. Downstream updates to order state,
 * source documents and interface messages follow before the scope is completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货领域命令接口
    /// </summary>
    public partial class ShipmentController : CYVIVO.DomainController, IShipmentService
    {
        #region 提交LPN发运
        /// <summary>
        /// Orders are processed in submission order; an exception on one order leaves the loop, so
        /// later orders in the list are not processed.
        /// </summary>
        private void SubmitDeliveryByLpnExcute(SubmitDeliveryLpnData submitData)
        {
            var soService = Resolve<ShippingOrderService>();
            var soCtl = Resolve<ShippingOrderController>();

            //批量发货循环
            foreach (var item in submitData.SubmitOrderList)
            {
                // Every read, validation and write for one order runs inside this scope; any
                // ValidationException thrown before Complete means this order's changes are not
                // committed.
                using (var trans = DbAccesserFactory.TransactionScope("WMS"))
                {
                    //获取发运单基础数据
                    var so = soService.GetShippingOrder(item.OrderId, new EagerLoadOptions().LoadWithViewProperty());
                    if (so == null)
                    {
                        // The message uses the number from the submitted data because no order
                        // entity was found.
                        throw new ValidationException("发运单【{0}】不存在".L10nFormat(item.ShipmentOrderNo));
                    }

                    #region 加载需要使用的下级明细数据
                    //分配明细数据
                    var soAssignIds = item.ShipmentAssignList.Select(p => p.SoAssignId).ToList().Distinct().ToList();
                    // All assignments of the order are loaded because the full set is also passed
                    // to UpdateScanDeliveryDetails; AssignList keeps only those whose Id was
                    // submitted.
                    var soAllAssignList = soService.GetShippingOrderAssignList(new List<double>() { so.Id });
                    var AssignList = soAllAssignList.Where(f => soAssignIds.Contains(f.Id)).AsEntityList();
                    //发运单下所有序列号数据
                    var soSnList = soService.GetShippingOrderSns(so.Id);

                    //获取扫描的序列号数据
                    var ShipmentAssignIds = item.ShipmentAssignList.Select(p => p.AssignId).ToList();
                    // Scanned serial rows are looked up by the submitted AssignId values, not by
                    // SoAssignId.
                    var labelSnDatas = soService.GetShippingOrderSnListByAssigns(so.Id, ShipmentAssignIds, new EagerLoadOptions().LoadWithViewProperty());
                    var shippingOrderDetailIds = AssignList.Select(p => p.ShippingOrderDetailId).ToList().Distinct().ToList();
                    // scanSnNos limits which of the order's serial rows are treated as scanned and
                    // later marked shipped.
                    var scanSnNos = labelSnDatas.Select(p => p.SN).ToList().Distinct().ToList();

                    #endregion
                    //发运单分配明细数据改动校验
                    CheckOrderAssign(AssignList, item.ShipmentAssignList, so.No);
                    //发运单发货明细及序列号数据校验(标签发货)
                    ValidateLpnDeliveryData(so, AssignList, soSnList, labelSnDatas, item.ShipmentAssignList);

                    #region 部分发货校验
                    // Without partial shipping, submitted quantities must sum to the total
                    // PickingQty of all detail lines; for example, details picked 5 and 3 need a
                    // submitted total of 8, and 6 throws.
                    if (so.IsPartShipping == false)
                    {
                        //发运单明细拣货数量与提交的发运数量对比
                        decimal sumShippingOrderDetailPickQty = so.ShippingOrderDetailList.Sum(f => f.PickingQty);
                        decimal agingSumShippingQty = item.ShipmentAssignList.Sum(f => f.Qty);
                        if (sumShippingOrderDetailPickQty != agingSumShippingQty)
                            throw new ValidationException("发运单不允许部分发货，当前扫描的数量[{0}]不等于拣货数[{1}]".L10nFormat(agingSumShippingQty, sumShippingOrderDetailPickQty));
                    }
                    #endregion

                    #region 发货校验 START
                    //发运单在提交发运时是否请求取消
                    soCtl.CheckSoIsReqCancel(new EntityList<ShippingOrder>() { so }, "发货".L10N());
                    //发运单下明细收货校验红卡
                    soCtl.DeliverValidationRedCard(new EntityList<ShippingOrder>() { so }, shippingOrderDetailIds);
                    #endregion

                    List<InvCollectData> invCollectDataList = new List<InvCollectData>();

                    // The employee code of the current identity is passed into each inventory
                    // transaction built below.
                    string picker = Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                    //获取发货物料的库存属性
                    var itemIds = AssignList.Select(p => p.ItemId).ToList().Distinct().ToList();
                    var itemStocDataDic = Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(t => t.ItemId);
                    // Only stock-transfer orders reassign this flag, once per assignment, so each
                    // transaction receives that assignment's result; for other order types it
                    // stays false.
                    bool isUpdateFlag = false;
                    // The same list instance is passed to UpdateScanDeliveryDetails, then to
                    // UpdateSoReqData and CreateOtherAsnBySo, which links those calls.
                    List<double> shippmentOrderQtyList = new List<double>();
                    var assignSnList = new List<string>();
                    var shipmentSns = new List<string>();
                    var updateLabelNos = new List<string>();
                    // Set only for Purchase allot orders with a receiving warehouse. It is null
                    // otherwise and is used both by the inventory transactions and by
                    // SetVirtualWareHouse.
                    double? toStageLocId = null;
                    if (so.AllotModel == AllotModel.Purchase && so.RecWarehouseId != null)
                    {
                        toStageLocId = Resolve<WarehouseController>().GetStageStorageLocation(so.RecWarehouseId.Value)?.Id;
                    }
                    AssignList.ForEach(p =>
                    {
                        if (so.OrderType == Core.Enums.OrderType.StockTransfer) isUpdateFlag = soCtl.DeliverOverOnhandData(so, p.ShippingOrderDetail);
                        // The match is by SoAssignId. CheckOrderAssign has already thrown if any
                        // loaded assignment lacked a submitted entry.
                        var assignData = item.ShipmentAssignList.FirstOrDefault(q => q.SoAssignId == p.Id);
                        invCollectDataList.Add(ScanDeliveryInvTransaction(so, p.ShippingOrderDetail, p, picker, isUpdateFlag, assignData.Qty, toStageLocId));

                        // These are this assignment's serials that were also scanned; they are
                        // collected for the label state update.
                        var labelNos = soSnList.Where(q => q.AssignId == p.AssignId && scanSnNos.Contains(q.SN)).Select(c => c.SN).ToList();
                        updateLabelNos.AddRange(labelNos);

                        itemStocDataDic.TryGetValue(p.ItemId, out var itemStockData);
                        // Only items tracked by serial number in Transaction serial mode go into
                        // assignSnList. That list drives the stage-location move and the deletion
                        // of packing-label assignments.
                        if (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == Common.SerialModel.Transaction)
                        {
                            assignSnList.AddRange(labelNos);
                        }
                        //更新发货明细的信息
                        p.ShippingQty = (p.ShippingQty ?? 0) + assignData.Qty;
                        p.ShipperId = AppRuntime.IdentityId;
                        p.ShippingDate = DateTime.Now;
                        //更新发运单序列号表信息
                        soSnList.Where(q => q.AssignId == p.AssignId && scanSnNos.Contains(q.SN)).ForEach(q =>
                        {
                            // The same filter as labelNos selects these rows; shipmentSns later
                            // feeds HandleInterface.
                            q.IsShipment = true;
                            q.ShipperId = AppRuntime.IdentityId;
                            q.ShippingDate = DateTime.Now;
                            shipmentSns.Add(q.SN);
                        });
                    });
                    //更新序列号绑定库位信息
                    SetVirtualWareHouse(updateLabelNos, assignSnList, so, toStageLocId);
                    //更新发运单和来源其他单据的数量、改变状态为出货中
                    UpdateScanDeliveryDetails(so, shippingOrderDetailIds, soAllAssignList, shippmentOrderQtyList);
                    //保存分配明细,明细序列号表
                    RepositoryFactory.Save(AssignList);
                    // Assignments and serial rows are saved before the inventory transaction and
                    // the order state update run.
                    RepositoryFactory.Save(soSnList);
                    //库存事务处理
                    if (invCollectDataList.Any()) Resolve<ShippmentTransactionController>().InvTransaction(invCollectDataList);
                    //发到客户 出库事务
                    Resolve<PileController>().InsertPileDtlFromOutStorage(invCollectDataList);
                    //更新条码点位
                    var bases = Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(assignSnList.Distinct().ToList());
                    // Serials are resolved to their highest label bases, and the packing-label
                    // assignments of those labels are deleted as DeliveryAssign.
                    List<string> updateList = bases.Select(t => t.No).Distinct().ToList();
                    var assigns = Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(updateList);
                    Resolve<PackingLabelAssignController>().DeletePackingAssign(assigns.ToList(), TransType.DeliveryAssign);
                    //发运单出货完成判断并更新状态
                    soService.UpdateShippingOrderState(new List<ShippingOrder>() { so });
                    //更新发运单数据
                    RepositoryFactory.Save(so);
                    //更新对应发货通知未调拨单里的发货数量+出单单下的箱数
                    soCtl.UpdateSoReqData(new EntityList<ShippingOrder>() { so }, shippmentOrderQtyList);
                    //回写来源采购单的出货数量
                    soService.UpdatePurchaseOrderQty(new EntityList<ShippingOrder>() { so }, shippingOrderDetailIds, 1, false);
                    //回写来源RMA单的回退数量 
                    soService.HandleAsnReturnQty(new EntityList<ShippingOrder>() { so }, shippingOrderDetailIds, 0);
                    //维修出单后,如采购单存在多条明细,需根据发运情况新建剩余发货通知
                    soCtl.CreateOtherAsnBySo(new EntityList<ShippingOrder>() { so }, shippmentOrderQtyList);
                    //WMS发运单出货,通过MQ提示接口
                    soCtl.HandleInterface(new EntityList<ShippingOrder>() { so }, shippingOrderDetailIds, shipmentSns, new List<double>());
                    // Complete is reached only after every downstream update has succeeded.
                    trans.Complete();
                }
            }
        }

        /// <summary>
        /// Concurrency check: the counts must match, and each loaded assignment needs a submitted
        /// entry with an equal UpdateDate. If another user saved an assignment after the client
        /// loaded it, the dates differ and the submission is rejected.
        /// </summary>
        private void CheckOrderAssign(EntityList<ShippingOrderAssign> AssignList, List<SubmitDeliveryAssignData> ShipmentAssignList, string OrderNo)
        {
            var errorMsg = "发运单【{0}】下订单分配明细已被修改，无法提交".L10nFormat(OrderNo);

            if (AssignList.Count != ShipmentAssignList.Count)
            {
                throw new ValidationException(errorMsg);
            }
            AssignList.ForEach(p =>
            {
                var assignData = ShipmentAssignList.FirstOrDefault(f => f.SoAssignId == p.Id);
                if (assignData == null)
                {
                    throw new ValidationException(errorMsg);
                }
                if (p.UpdateDate != assignData.UpdateDate)
                {
                    throw new ValidationException(errorMsg);
                }
            });
        }


        /// <summary>
        /// Does nothing when no scanned serials matched. For Purchase orders whose receiving
        /// warehouse is Virtual, labels become Shipment, and serial-tracked ones are moved to the
        /// stage location with LPN "*". Otherwise labels become Confirmed and keep their location.
        /// </summary>
        private void SetVirtualWareHouse(List<string> updateLabelNos, List<string> assignSnList, ShippingOrder so, double? toStageLocId)
        {
            if (updateLabelNos.Count > 0)
            {
                //配置库存中转库
                if (so.AllotModel == AllotModel.Purchase
                    && so.RecWarehouse?.LibraryType == CYVIVO.Warehouses.LibraryType.Virtual)
                {
                    Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(updateLabelNos, WMS.Common.SNState.Shipment);

                    if (assignSnList.Any())
                    {
                        Resolve<PackingLabelSnService>().UpdatePackingLabelSns(assignSnList, toStageLocId: toStageLocId, toLpn: "*");
                    }
                }
                else
                {
                    //不变更库区库位
                    Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(updateLabelNos, WMS.Common.SNState.Confirmed);
                }
            }
        }


        private void ValidateLpnDeliveryData(ShippingOrder so, EntityList<ShippingOrderAssign> soAssignList, EntityList<ShippingOrderSn> soSnList, EntityList<ShippingOrderSn> labelSnDatas, List<SubmitDeliveryAssignData> submitDeliveryData)
        {
            // For a non-partial order still in Picking, every detail line must be uninspected, or
            // passed with a Normal result.
            if (!so.IsPartShipping &&
                so.OrderState == ShippingOrderState.Picking &&
                !so.ShippingOrderDetailList.All(p => !p.QuaInspectionState.HasValue || p.QuaInspectionState == WMS.Inspections.QuaInspectionState.Passed && p.InspectionResult == InspectionResult.Normal))
                throw new ValidationException("发运单号:[{0}]不是部分发货时,所有明细行必须为空或已质检且检验合格".L10nFormat(so.No));
            // An empty selection is rejected here, although CheckOrderAssign already passed with
            // equal counts.
            if (!soAssignList.Any())
                throw new ValidationException("未找到提交的订单分配明细数据".L10N());
            soAssignList.ForEach(p =>
            {
                // Submitted data must match on both SoAssignId and AssignId. The remaining picked
                // quantity must cover the submission; for example, PickingQty 10 with ShippingQty
                // 4 allows up to 6, and 7 throws.
                var submitData = submitDeliveryData.FirstOrDefault(q => q.SoAssignId == p.Id && q.AssignId == p.AssignId);
                //订单分配明细的拣货数>=提交数量
                if (p.PickingQty - (p.ShippingQty ?? 0) < submitData.Qty)
                    throw new ValidationException("订单分配明细的拣货数:[{0}] - 发货数:[{1}]小于前端提交的发货数量:[{2}]".L10nFormat(p.PickingQty, p.ShippingQty, submitData.Qty));
                //发运单明细的质检合格判断
                var detail = so.ShippingOrderDetailList.FirstOrDefault(q => q.Id == p.ShippingOrderDetailId);
                // Each assignment's own detail line gets the inspection check regardless of
                // partial shipping or order state.
                if (detail != null && detail.QuaInspectionState.HasValue &&
                    (detail.QuaInspectionState != WMS.Inspections.QuaInspectionState.Passed || detail.InspectionResult != InspectionResult.Normal))
                    throw new ValidationException("发运单号:[{0}]的明细行必须为空或已质检且检验合格".L10nFormat(so.No));
                //验证序列号
                var soSnDic = soSnList.Where(q => q.AssignId == p.AssignId).Select(q => q.SN).ToDictionary(s => s);
                // Both sets are keyed by SN, so a serial is expected only once per assignment in
                // each source.
                var scanSnDic = labelSnDatas.Where(q => q.AssignId == p.AssignId).Select(q => q.SN).ToDictionary(s => s);
                var assignSnList = soSnList.Where(q => q.AssignId == p.AssignId).ToList();
                // Every scanned serial must already exist among this assignment's serial rows.
                if (scanSnDic.Keys.Any(q => !soSnDic.ContainsKey(q)))
                    throw new ValidationException("最下级条码有不存在发运单号:[{0}]的序列号页签的数据".L10nFormat(p.ShippingOrderNo));
                // The assignment's full serial rows and the scanned set are then passed to
                // ValidateShippingOrderSns for further checks.
                ValidateShippingOrderSns(assignSnList, scanSnDic, so.No);
            });
        }

        #endregion
    }
}
