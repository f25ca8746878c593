/*
 * Ships the selected details of a batch of shipping orders in one pass. HandleWholeDeliverySoData
 * validates each order with ValidateWholeSoData. It then lets ForceHandlingWay cancel the unpicked
 * remainder of details marked Force, and turns each picked but unshipped assign into an inventory
 * posting record. Serial numbers, label pairings, allocation releases and inventory postings
 * gathered in local lists during that loop are applied in bulk afterwards. Co-production roll-ups,
 * order state and weight updates, a single save, and requirement and package-assignment follow-ups
 * come last, and the caller's shipmentSns and closeStockSoDtlIds lists are appended to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.RBAC;
using CYVIVO.WMS.Shipment;
using System.Numerics;
using Microsoft.VisualBasic;
using System.Web;
using CYVIVO.DataSync;
using CYVIVO.Common;
using CYVIVO.Utils;
using CYVIVO.WMS.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Warehouses;
using System.Data;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.Items;
using CYVIVO.Resources.Employees;
using CYVIVO.EventMessages;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Shipment;
using ICSharpCode.SharpZipLib.Zip;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {        
        /// <summary>
        /// 处理整单出库数据
        /// </summary>
        /// <param name="soList">发货单列表</param>
        /// <param name="noSoDtlIds">无处理方式的发货明细id</param>
        /// <param name="hasWaySoDtlIds">有处理方式的发货明细id</param>
        /// <param name="soDtlIds">所有发货明细id</param>
        /// <param name="handlingDicts">发货明细和处理方式的字典</param>
        /// <param name="shipmentSns">更新发货单序列号集合</param>
        private void HandleWholeDeliverySoData(EntityList<ShippingOrder> soList,
            List<DeliverySnData> deliverySnDatas, List<double> noSoDtlIds, List<double> hasWaySoDtlIds, List<double> soDtlIds,
            Dictionary<double, HandlingWay?> handlingDicts, List<string> shipmentSns, List<double> closeStockSoDtlIds)
        {
            var shippmentTransactionController = AppRuntime.Service.Resolve<ShippmentTransactionController>();
            // Only the item ids of selected details are gathered, deduplicated, so stock data is
            // fetched in one call for all of them.
            var itemStorageLocationIdList = soList.SelectMany(p => p.ShippingOrderDetailList.Where(q => soDtlIds.Contains(q.Id)).Select(q => q.ItemId)).Distinct().ToList();
            // Keyed by ItemId and read per shipped assign to decide whether its serial numbers are
            // tracked in stock.
            var itemStockDataList = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemStorageLocationIdList).ToDictionary(p => p.ItemId, p => p);
            // The employee code of the current identity, stamped on every release and posting
            // record built here.
            var picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // Overwritten for each detail before that detail's assigns are posted, so it only
            // holds the result for the current detail.
            bool isUpdateFlag = false;
            //交货单标签明细
            var shippingOrderSnList = deliverySnDatas.Where(f => soDtlIds.Contains(f.ShippingOrderDetailId)).ToList();
            // These lists are filled inside the per-order loop, and the bulk postings below run
            // only after every order has passed ValidateWholeSoData, because a failing order
            // throws out of the loop first.
            List<InvCollectData> invCollectDataList = new List<InvCollectData>();
            List<InvCollectData> cancelAssignDataList = new List<InvCollectData>();
            List<double> shippingSoDtlIds = new List<double>();
            List<string> pkgAssingSoNos = new List<string>();
            List<string> stockItemSns = new List<string>();
            List<string> updateLabelNos = new List<string>();
            // Only transfer orders with a receiving warehouse need a stage location, and the
            // distinct ids allow one lookup for the whole batch.
            var stageWarehouseIds = soList.Where(p => p.AllotModel == AllotModel.Transfer_order && p.RecWarehouseId.HasValue).Select(p => p.RecWarehouseId.Value).Distinct().ToList();
            Dictionary<double, double> toStageLocDic = new Dictionary<double, double>();//收货暂存仓库和暂存库位字典
            if (stageWarehouseIds.Any())
            {
                toStageLocDic = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocations(stageWarehouseIds).ToDictionary(p => p.WarehouseId, p => p.Id);
            }
            soList.ForEach(so =>
            {
                ValidateSaleOutSoAllPacking(so);
                ValidateWholeSoData(so, noSoDtlIds, hasWaySoDtlIds);
                double? toStageLocId = null;
                if(so.AllotModel == AllotModel.Transfer_order && so.RecWarehouseId.HasValue)
                {
                    // If the receiving warehouse has no stage location, TryGetValue leaves
                    // stageLocId at 0, so toStageLocId becomes 0 rather than null.
                    toStageLocDic.TryGetValue(so.RecWarehouseId.Value, out var stageLocId);
                    toStageLocId = stageLocId;
                }

                // Taken once per order before any assign is updated, so every assign shipped in
                // this call gets the same round: with an existing maximum of 2 each gets 3, and
                // with no value at all each gets 1.
                var maxTimes = so.ShippingOrderAssignList.Max(s => s.ShippingTimes);
                so.ShippingOrderDetailList.Where(d => soDtlIds.Contains(d.Id)).ForEach(d =>
                {
                    // The indexer throws if a selected detail has no entry, so handlingDicts must
                    // hold every id in soDtlIds; a null value means no handling way.
                    var handlingWay = handlingDicts[d.Id];
                    // Runs before the assign loop, so assigns it marks Deleted are filtered out
                    // below and are not shipped.
                    ForceHandlingWay(so, d, handlingWay, picker, cancelAssignDataList, closeStockSoDtlIds);
                    // 调拨出库库存校验
                    isUpdateFlag = so.OrderType == OrderType.Transfer && DeliverOverOnhandData(so, d);
                    // Picks up open picked quantity only: picked 10 and shipped 4 leaves 6, so the
                    // assign qualifies, with null quantities counted as 0. Details typed Product
                    // are skipped here and handled in the co-production pass below.
                    so.ShippingOrderAssignList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted && p.ShippingOrderDetailId == d.Id && p.IsPicking && (p.PickingQty ?? 0) - (p.ShippingQty ?? 0) > 0 && (p.ShippingOrderDetail.ProductType.GetValueOrDefault() != ProductType.Product || !p.ShippingOrderDetail.ProductType.HasValue)).ForEach(p =>
                    {
                        // Built before ShippingQty is set to PickingQty, so DeliverInvTransaction
                        // still sees the assign's pre-shipment quantities.
                        invCollectDataList.Add(DeliverInvTransaction(so, d, p, picker, isUpdateFlag, toStageLocId));
                        // Setting ShippingQty to PickingQty closes the open quantity, so the
                        // filter above will not pick this assign up again.
                        p.ShippingQty = p.PickingQty;
                        p.ShipperId = AppRuntime.IdentityId;
                        p.ShippingDate = DateTime.Now;
                        if (maxTimes == null)
                            p.ShippingTimes = 1;
                        else
                            p.ShippingTimes = maxTimes + 1;

                        // Only SN rows for this exact detail and assign that are not yet flagged
                        // IsShipment are taken, so an SN is not shipped twice.
                        var sn = shippingOrderSnList.Where(t => t.ShippingOrderDetailId == d.Id && t.AssignId == p.AssignId && !t.IsShipment).ToList();
                        if (sn.Any())
                        {
                            var snLst = sn.Select(t => t.SN).ToList();
                            shipmentSns.AddRange(snLst);

                            updateLabelNos.AddRange(snLst);
                            var itemStockData = itemStockDataList.GetValue(p.ItemId);
                            // Only serial-tracked items with SerialModel.Original add their SNs to
                            // stockItemSns, whose label pairings are removed below.
                            if (itemStockData != null && itemStockData.IsSerialNumber != null && itemStockData.IsSerialNumber.Value && itemStockData.SerialModel == SerialModel.Original)
                            {
                                stockItemSns.AddRange(snLst);
                            }
                        }

                    });
                    // Quantities are updated first so the state update sees the quantities just
                    // shipped.
                    UpdateSoDtlQty(so, d);
                    AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlState(d);
                    // Details that ended in Delivery or Cancel are passed to UpdateSoReqData after
                    // the save.
                    if (d.OrderState == ShippingOrderState.Delivery || d.OrderState == ShippingOrderState.Cancel)
                        shippingSoDtlIds.Add(d.Id);

                });
                // For orders picked by package, any confirmed, not deleted and still unpicked assign
                // keeps the package assignment open, and HandlePkgAssignData receives the order number.
                if (so.IsPickByPackage && so.ShippingOrderAssignList.Any(p => p.PersistenceStatus != PersistenceStatus.Deleted && p.IsConfirm && !p.IsPicking))
                {
                    pkgAssingSoNos.Add(so.No);
                }
            });
            if (updateLabelNos.Any())
            {
                UpdateSoSnData(soList, shippingOrderSnList, updateLabelNos, stockItemSns, toStageLocDic);
            }
            if (stockItemSns.Any())
            {
                // For original-serial SNs, the pairing records hang on the topmost label
                // containing each SN; these are found by distinct label number and deleted as an
                // outbound transaction.
                var highestLabelList = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(stockItemSns);
                var highestLabelNos = highestLabelList.Select(t => t.No).Distinct().ToList();
                var assignList = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(highestLabelNos);//查询最顶层标签的配套信息
                AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(assignList.ToList(), TransType.出库);//删除对应的配套信息
            }
            // 释放分配的库存
            if (cancelAssignDataList.Any())
            {
                // Allocation releases from ForceHandlingWay are posted before the delivery
                // postings, and each set also writes pile details.
                shippmentTransactionController.AllotInvTransaction(cancelAssignDataList);
                AppRuntime.Service.Resolve<PileController>().InsertPileDtlFromOutStorage(cancelAssignDataList);
            }
            if (invCollectDataList.Any())
            {
                shippmentTransactionController.InvTransaction(invCollectDataList);
                AppRuntime.Service.Resolve<PileController>().InsertPileDtlFromOutStorage(invCollectDataList);
            }
            // shipmentSns also holds any entries the caller passed in, so those are flagged
            // shipped too, all stamped with the current identity and time.
            if (shipmentSns.Any())
                AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderSns(shipmentSns, e =>
                {
                    e.Set(a => a.IsShipment, true);
                    e.Set(a => a.ShipperId, AppRuntime.IdentityId);
                    e.Set(a => a.ShippingDate, DateTime.Now);
                });
            foreach (var so in soList)
            {
                // A selected co-production detail, one found in handlingDicts, triggers a
                // recompute of the order's first Product detail from the quantities set above.
                foreach (var soDetail in so.ShippingOrderDetailList.Where(TempN => TempN.ProductType == ProductType.Co_production))
                {
                    HandlingWay? tempHandlingWay;
                    if (handlingDicts.TryGetValue(soDetail.Id, out tempHandlingWay))
                    {
                        // Applies only to suite-marked Output orders.
                        if (so.MarkVal == Shipment.MarkVal.Suite && so.OrderType == OrderType.Output)
                        {
                            var firstSoDtl = so.ShippingOrderDetailList.Where(p => p.ProductType == ProductType.Product).FirstOrDefault();
                            var lastSoDtl = so.ShippingOrderDetailList.LastOrDefault();
                            // Scales the product line by the last detail's picking ratio:
                            // ExpectQty 10, last detail picked 7 of 20 gives Ceiling(3.5) = 4.
                            firstSoDtl.ShippingQty = Math.Ceiling(firstSoDtl.ExpectQty * lastSoDtl.PickingQty / lastSoDtl.ExpectQty);
                            // With several selected co-production details this block runs once per
                            // detail, so the weight is added each time and ShippingQty is
                            // recomputed each time.
                            firstSoDtl.Weight = (firstSoDtl.Weight ?? 0) + soDetail.Weight;
                            if (tempHandlingWay == HandlingWay.Force)
                            {
                                // Force cancels the product line's unpicked rest, e.g. 10 expected
                                // and 6 picked gives 4, and marks it for the requirement update.
                                firstSoDtl.CancelQty = firstSoDtl.ExpectQty - firstSoDtl.PickingQty;
                                shippingSoDtlIds.Add(firstSoDtl.Id);
                            }
                            //更新发货明细状态
                            var sos = new List<ShippingOrder>() { so };
                            var sod = new List<double>() { firstSoDtl.Id };
                            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderDetailState(sos, sod);
                        }
                    }
                }
            }
            // Order state and weight are derived from the detail changes before the single save of
            // the whole list.
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(soList.ToList());
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderWeight(soList.ToList());
            RepositoryFactory.Save(soList);
            // Deduplicated because the co-production pass can add an id already collected in the
            // main loop.
            shippingSoDtlIds = shippingSoDtlIds.Distinct().ToList();
            if (shippingSoDtlIds.Any())
                UpdateSoReqData(soList, shippingSoDtlIds);
            // Called even when no order number was collected.
            HandlePkgAssignData(soList, pkgAssingSoNos);
        }
        /// <summary>
        /// 处理无处理方式/有处理方式且为强制性的关闭出库
        /// </summary>
        /// <param name="so">发货单</param>
        /// <param name="soDetail">发货明细</param>
        /// <param name="handlingWay">处理方式</param>
        /// <param name="picker">配货人</param>
        /// <param name="cancelAssignDataList">取消分配</param>
        /// <param name="closeStockSoDtlIds">关闭库存量的ids</param>
        private void ForceHandlingWay(ShippingOrder so, ShippingOrderDetail soDetail, HandlingWay? handlingWay, string picker,
            List<InvCollectData> cancelAssignDataList, List<double> closeStockSoDtlIds)
        {

            // A null or non-Force handling way leaves the detail untouched.
            if (handlingWay.HasValue && handlingWay.Value == HandlingWay.Force)
            {
                // An audited detail has nothing picked, so its unconfirmed assigns are dropped and
                // the detail is cancelled.
                if (soDetail.OrderState == ShippingOrderState.Audited)
                {
                    so.ShippingOrderAssignList.Where(p => p.ShippingOrderDetailId == soDetail.Id && p.IsConfirm == false).ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
                    soDetail.OrderState = ShippingOrderState.Cancel;
                }
                // Confirmed but unpicked assigns still hold allocated stock; each becomes a
                // release record for the caller's bulk AllotInvTransaction and is then deleted.
                so.ShippingOrderAssignList.Where(p => p.PersistenceStatus != PersistenceStatus.Deleted && p.ShippingOrderDetailId == soDetail.Id && p.IsConfirm && !p.IsPicking).ForEach(t =>
                {
                    cancelAssignDataList.Add(AddSoCollectData(so, soDetail, t, 1, picker));
                    t.PersistenceStatus = PersistenceStatus.Deleted;
                });
                // Unconfirmed assigns are deleted in any state, not only for audited details.
                so.ShippingOrderAssignList.Where(p => p.ShippingOrderDetailId == soDetail.Id && p.IsConfirm == false).ForEach(t =>
                {
                    t.PersistenceStatus = PersistenceStatus.Deleted;
                });
                // Cancels what was never picked, e.g. 10 expected and 6 picked gives 4, and
                // records the id so the caller can close that stock.
                soDetail.CancelQty = soDetail.ExpectQty - soDetail.PickingQty;
                closeStockSoDtlIds.Add(soDetail.Id);
            }
        }

        /// <summary>
        /// 整单出库验证
        /// </summary>
        /// <param name="so">发货单</param>
        /// <param name="noSoDtlIds">无处理方式的发货明细</param>
        /// <param name="hasWaySoDtlIds">有处理方式的发货明细</param>
        /// <exception cref="ValidationException"></exception>
        private void ValidateWholeSoData(ShippingOrder so, List<double> noSoDtlIds, List<double> hasWaySoDtlIds)
        {
            // Every detail without a handling way must be Picking or PartDelivery and fully
            // picked; picked 8 of 10 fails the whole order.
            var noSoDetails = so.ShippingOrderDetailList.Where(d => noSoDtlIds.Contains(d.Id))
                .ToList();//没有处理方式
            if (noSoDetails.Any() && !noSoDetails.All(d => (d.OrderState == ShippingOrderState.Picking || d.OrderState == ShippingOrderState.PartDelivery) && d.PickingQty >= d.ExpectQty)) { throw new ValidationException("当不存在处理方式时，发运单号:[{0}]不存在状态为拣货、部分发货，且拣货数≥订货数的发货明细行数据".L10nFormat(so.No)); }
            var hasSoDetails = so.ShippingOrderDetailList.Where(d => hasWaySoDtlIds.Contains(d.Id))
                .ToList();//有处理方式
            // For details with a handling way, any one condition rejects the order: Cancel,
            // Delivery or Picking state, or fully picked. A PartPicking detail with 6 of 10
            // passes.
            if (hasSoDetails.Any() && hasSoDetails.Any(d => d.OrderState == ShippingOrderState.Cancel || d.OrderState == ShippingOrderState.Delivery || d.OrderState == ShippingOrderState.Picking || d.PickingQty >= d.ExpectQty))
            { throw new ValidationException("当存在处理方式时，发运单号:[{0}]存在状态为取消、已完成、拣货，且拣货数≥订货数的发货明细行数据".L10nFormat(so.No)); }

            // Checks every Picking or PartPicking detail of the order, whether selected or not.
            var tempDetails = so.ShippingOrderDetailList.Where(p => p.OrderState == ShippingOrderState.Picking || p.OrderState == ShippingOrderState.PartPicking).ToList();
            if (tempDetails.Any())
            {
                // A detail passes when it has no inspection state, or when it is inspected (Have)
                // with an OK result.
                if (!tempDetails.All(p => !p.QuaInspectionState.HasValue || (p.QuaInspectionState.GetValueOrDefault() == Inspections.QuaInspectionState.Have && p.InspectionResult.GetValueOrDefault() == CYVIVO.Common.InspectionResult.OK)))
                {
                    throw new ValidationException("所有“部分拣货、拣货”的明细，必须满足“报检状态为空，报检状态为已质检且检验结果为合格".L10N());
                }
            }
        }
    }
}
