/*
 * Delivers shipping orders, as whole orders or as chosen detail lines, in one "WMS" transaction.
 * Each public entry loads the orders with details, assigns, items and lots, checks that every
 * requested id resolved, then hands off to the shared private DeliverShippingOrder. That method
 * walks each selected detail through a single shared SoDeliveryParam, which collects serial
 * numbers and inventory records, then posts them as stock transactions, pile entries, label and
 * package updates and order-state changes. Any failure inside the transaction surfaces as a
 * ValidationException. Follow-up work (inventory adjustment or purchase returns, then the ERP
 * upload) is queued asynchronously only after the scope is completed.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Log;
using CYVIVO.Events;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages;
using CYVIVO.Inventory.Commom;
using CYVIVO.Common;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.Resources.Employees;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Piles;

/// <summary>
/// CYVIVO.WMS.Shipment
/// </summary>
namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单控制器
    /// </summary>
    public partial class ShippingOrderController:DomainController
    {
        #region Public Interface;

        /// <summary>
        /// 发运单整单生产出库;
        /// </summary>
        /// <param name="shippingOrderIdList">发运单Id</param>
        /// <param name="type">任务类型</param>
        public virtual void DeliverShippingOrder(List<double> shippingOrderIdList, int? type = null, bool fromUI = false)
        {
            // The eager-load path pulls details, assigns and their item, picking lot and lot along
            // with each order, because the delivery loop below reads all of them from memory.
            var path = new EagerLoadOptions();
            path.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            path.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
            path.LoadWith(BaseAssign.ItemProperty);
            path.LoadWith(ShippingOrderAssignBase.PickingLotProperty);
            path.LoadWith(BaseAssign.LotProperty);
            var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(shippingOrderIdList, path);
            // The "WMS" transaction wraps every write made by the private delivery routine, so
            // those changes commit together.
            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                try
                {
                    //***DAPER优化锁不释放占用资源；
                    DB.Update<ShippingOrder>()
                        .Where(p => shippingOrderIdList.Contains(p.Id))
                        .Execute();

                    // An id that matched no order leaves the loaded list shorter than the request,
                    // and the whole call is rejected before anything is delivered.
                    if (shippingOrderList.Count < shippingOrderIdList.Count)
                    {
                        throw new ValidationException("您想拣货的发运单不存在于系统！".L10N());
                    }
                    // Whole-order delivery selects only details still open: lines already Cancel
                    // or Delivery are skipped, so repeating the call does not ship them again.
                    var shippingOrderDetailIdList = new List<double>();
                    shippingOrderList.ForEach(p =>
                    {
                        shippingOrderDetailIdList.AddRange(p.ShippingOrderDetailList
                            .Where(q => q.OrderState != ShippingOrderState.Cancel
                                        && q.OrderState != ShippingOrderState.Delivery)
                            .Select(q => q.Id)
                            .Distinct().ToList());
                    });
                    DeliverShippingOrder(shippingOrderList, shippingOrderDetailIdList, type);
                }
                catch (Exception ex)
                {
                    // Any exception is rethrown as a ValidationException carrying only the
                    // original message, so callers see one exception type. Complete below is then
                    // never reached for this scope.
                    throw new ValidationException(ex.Message);
                }
                // Complete is reached only when the try block finished without throwing.
                transactionScope.Complete();
            }

            // Runs outside the transaction after it completes, queuing one finished-inventory
            // adjustment per delivered order id.
            AsyncHelper.InvokeSafe(() =>
            {
                foreach (var so in shippingOrderList)
                {
                    AppRuntime.Service.Resolve<IAllocate>().SOCreateFinishInventoryAdjust(so.Id);
                }
            });

            //上传回传
            AsyncHelper.InvokeSafe(() =>
            {
                // Whole-order upload passes an empty detail-id list, unlike the detail path, which
                // passes the exact detail ids.
                AppRuntime.Service.Resolve<ShipmentController>().ShippingOrderUploadErp(shippingOrderIdList,new List<double>());
            });
        }
        
        /// <summary>
        /// 发运单明细出库发货;
        /// </summary>
        /// <param name="shippingOrderDetailIdList">发运单明细Id列表</param>
        /// <param name="type">任务类型</param>
        /// <param name="fromUI">是否来自UI界面的拼柜发运;</param>
        public virtual void DeliverShippingOrderDetail(List<double> shippingOrderDetailIdList,int? type = null, bool fromUI = false)
        {
            var path = new EagerLoadOptions();
            path.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            path.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
            path.LoadWith(BaseAssign.ItemProperty);
            path.LoadWith(ShippingOrderAssignBase.PickingLotProperty);
            path.LoadWith(BaseAssign.LotProperty);
            // Orders are found through their detail ids, so one order can carry several of the
            // requested lines.
            var shippingOrderList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrdersByDetail(shippingOrderDetailIdList, path);

            using (SingleTransactionScope transactionScope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                try
                {
                    //***DAPER优化锁不释放占用资源;
                    DB.Update<ShippingOrderDetail>()
                        .Where(p => shippingOrderDetailIdList.Contains(p.Id))
                        .Execute();

                    // Only the requested lines are gathered here. Unlike the whole-order path,
                    // lines are not filtered by state, so any state checks are left to
                    // CheckDeliverSoData.
                    var shippingOrderDetailList = new EntityList<ShippingOrderDetail>();
                    shippingOrderList.ForEach(p =>
                    {
                        shippingOrderDetailList.AddRange(p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)));
                    });

                    // A detail id that matched no line in the loaded orders leaves the count short
                    // and rejects the call.
                    if (shippingOrderDetailList.Count < shippingOrderDetailIdList.Count)
                    {
                        throw new ValidationException("您想发货的发运单明细不存在于系统！".L10N());
                    }
                    // The caller's detail ids go straight through, so only those lines are
                    // processed in each order.
                    DeliverShippingOrder(shippingOrderList, shippingOrderDetailIdList, type);
                }
                catch (Exception ex)
                {
                    throw new ValidationException(ex.Message);
                }
                transactionScope.Complete();
            }
            // After commit, a purchase-return document is built from the delivered lines in the
            // background.
            AsyncHelper.InvokeSafe(() =>
            {
                AppRuntime.Service.Resolve<ReceiptInStorageController>().CreatePurToOutStorageReturn(shippingOrderList, shippingOrderDetailIdList, true);
            });
            //上传回传
            AsyncHelper.InvokeSafe(() =>
            {
                AppRuntime.Service.Resolve<ShipmentController>().ShippingOrderUploadErp(shippingOrderList.Select(p => p.Id).ToList(),shippingOrderDetailIdList);
            });
        }

        /// <summary>
        /// 发货单位为红卡的前端暂不做任何动作，后期可在这个方法里添加做用，以防前台拼柜发货模式红卡还在放行;
        /// </summary>
        public virtual void DeliverValidationRedCard(EntityList<ShippingOrder> shippingOrders, List<double> shippingOrderDetailIdList)
        {
          
        }
        #endregion

        #region Property
        /// <summary>
        /// 发运单整理发运出库
        /// </summary>
        /// <param name="shippingOrderList">发运单</param>
        /// <param name="shippingOrderDetailIdList">发运单明细id</param>
        private void DeliverShippingOrder(EntityList<ShippingOrder> shippingOrderList, List<double> shippingOrderDetailIdList, int? type = null)
        {
            #region 初始配置参数
            // Sequence: check for requested cancellation, run the red-card hook, validate and
            // collect serial numbers, then process each detail. Bulk stock, label and state writes
            // come after the loop, and downstream documents and interfaces come last.
            var trxController = AppRuntime.Service.Resolve<ShippmentTransactionController>();

            CheckSoIsReqCancel(shippingOrderList, "发货".L10N());

            //发货的红卡校验放行;
            DeliverValidationRedCard(shippingOrderList,shippingOrderDetailIdList);
            // Type 1 means deliver everything. A null type counts as 0, so it takes the partial
            // path.
            bool isAllDeliver = type.GetValueOrDefault() == 1;
            var shippingOrderSnList = CheckDeliverSoData(shippingOrderList, shippingOrderDetailIdList, isAllDeliver, shippingOrderDetailIdList);
            // Serial numbers returned by validation are narrowed to the selected lines before
            // being placed in the shared parameter.
            var detailSns = shippingOrderSnList.Where(p => shippingOrderDetailIdList.Contains(p.ShippingOrderDetailId)).ToList();

            var itemIds = shippingOrderList.SelectMany(p => p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)).Select(q => q.ItemId).ToList()).Distinct().ToList();

            // Stock data is keyed by item id. ToDictionary throws if the service returns two rows
            // for one item, and that failure rolls into the caller's ValidationException.
            var itemStockDataList = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId, p => p);

            var employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

            // effectDtlIds records every processed line for HandleInterface. shippingSoDtlIds
            // records only lines that end Delivery or Cancel. pkgAssingSoNos records
            // package-picked orders that still have unpicked confirmed assigns.
            var effectDtlIds = new List<double>();
            var shippingSoDtlIds = new List<double>();
            var pkgAssingSoNos = new List<string>();
            //类型为1时为全部发货，故此时直接扣掉标签;
            var soDeliveryParam = SetSoDeliveryParam(type, employeeCode, detailSns, itemStockDataList);
            #endregion

            #region 关闭发货明细
            // Stage locations are needed only for normal allotment orders that have a receiving
            // warehouse, and each warehouse is looked up once.
            var recWhIds = shippingOrderList.Where(p => p.AllotModel == AllotModel.NormalAllot && p.RecWarehouseId != null).Select(p => p.RecWarehouseId.Value).Distinct().ToList();
            var toStageLocDic = new Dictionary<double, double>();
            Dictionary<double, StorageLocation> toStageLocErpDic = new Dictionary<double, StorageLocation>();
            if (recWhIds.Any())
            {
                var locList = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocations(recWhIds);
                // Both maps are keyed by WarehouseId, so a warehouse that returns two stage
                // locations makes ToDictionary throw.
                toStageLocDic = locList.ToDictionary(p => p.WarehouseId, p => p.Id);
                toStageLocErpDic = locList.ToDictionary(p => p.WarehouseId, p => p);
            }
            shippingOrderList.ForEach(p =>
            {
                // Both values are reset for every order, so an order without a stage location
                // never inherits the previous order's value.
                double? toStageLocId = null;
                double? wmsLocErpId = null;
                if (p.AllotModel == AllotModel.NormalAllot && p.RecWarehouseId != null)
                {
                    // If the warehouse has no stage location, the target stage location stays null.
                    if (toStageLocDic.TryGetValue(p.RecWarehouseId.Value, out double stageLocId))
                    toStageLocId = stageLocId;
                    toStageLocErpDic.TryGetValue(p.RecWarehouseId.Value, out StorageLocation storageLocation);
                    wmsLocErpId = storageLocation?.ErpWarehouseId;
                }
                var shippingOrderDetails = p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)).ToList();
                // soDeliveryParam is one object shared across all orders and details. So,
                // ToStageLocId and SoDetail must be set before each HandleDeliverSoDtl call, while
                // its lists keep accumulating across the whole batch.
                soDeliveryParam.So = p;
                soDeliveryParam.ToStageLocId = toStageLocId;

                // factoryId starts null for each order and passes by ref through every detail of
                // that order, so a value found for one line stays visible to the next.
                double? factoryId = null;
                shippingOrderDetails.ForEach(d =>
                {
                    soDeliveryParam.SoDetail = d;
                    var sns = HandleDeliverSoDtl(soDeliveryParam);
                    UpdateLabelWoInfo(sns, p, d.WoId, ref factoryId);

                    //更新sod明细的发货数量;
                    UpdateSoDtlQty(p, d);
                    AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlState(d);

                    if (d.OrderState == ShippingOrderState.Delivery || d.OrderState == ShippingOrderState.Cancel)
                    {
                        shippingSoDtlIds.Add(d.Id);
                    }
                    if (d.PurchaseOrderDetailId.HasValue && d.PurchaseOrderDetail.ConvertFigre > decimal.Zero)
                    {
                        // Converts shipped quantity into purchase units, rounded to 5 decimals.
                        // For example, ShippingQty 10 with ConvertFigre 3 gives 3.33333. The guard
                        // above rules out division by zero.
                        d.PurchaseShippingQty = Math.Round(d.ShippingQty / d.PurchaseOrderDetail.ConvertFigre, 5);
                    }

                    // Shipper and date are stamped only when the line actually shipped something,
                    // whether partly or fully.
                    if (d.OrderState == ShippingOrderState.PartDelivery || d.OrderState == ShippingOrderState.Delivery)
                    {
                        d.ShipperId = AppRuntime.IdentityId;
                        d.ShippingDate = DateTime.Now;
                    }
                    effectDtlIds.Add(d.Id);
                });
                // A package-picked order whose confirmed assigns are not all picked is queued for
                // HandleSoPkgAssignData after the order is saved.
                if (p.IsPickByPackage && p.ShippingOrderAssignList.Any(t => t.IsConfirm && !t.IsPicking))
                {
                    pkgAssingSoNos.Add(p.No);
                }
            });
            #endregion

            #region 处理发货明细条码;
            // Serial-number states are written once for the whole batch, and only when the detail
            // loop marked any.
            if (soDeliveryParam.updateSnState.Any())
            {
                UpdateSoSnData(shippingOrderList, detailSns, soDeliveryParam.updateSnState, soDeliveryParam.itemStockSnList, toStageLocDic);
            }
            #endregion

            #region 插入事物处理记录表
            // Records from cancelled assignments and ordinary outbound records go through
            // different transaction calls. Both also feed outbound pile details.
            if (soDeliveryParam.cancelAssignDataList.Any())
            {
                trxController.AllotInvTransaction(soDeliveryParam.cancelAssignDataList);
                AppRuntime.Service.Resolve<PileController>().InsertPileDtlFromOutStorage(soDeliveryParam.cancelAssignDataList);
            }
            if (soDeliveryParam.invCollectDataList.Any())
            {
                trxController.InvTransaction(soDeliveryParam.invCollectDataList);
                AppRuntime.Service.Resolve<PileController>().InsertPileDtlFromOutStorage(soDeliveryParam.invCollectDataList);
            }
            #endregion

            #region 释放包中条码
            // Package assignments are released only after inventory transactions are posted, using
            // itemStockSnList filled during the detail loop.
            DeletePackingAssign(shippingOrderList, type, soDeliveryParam);
            #endregion

            #region 发运单状态处理
            // Order state is derived from the detail states set in the loop, so it has to follow
            // that loop, and the orders are saved right after.
            AppRuntime.Service.Resolve<ShippingOrderService>()
                .UpdateShippingOrderState(shippingOrderList.ToList());
            RepositoryFactory.Save(shippingOrderList);
            #endregion

            #region 出库单条码处理
            // Serial numbers shipped in this batch are flagged as shipped and stamped with the
            // current user and time.
            if (soDeliveryParam.shipmentSns.Any())
            {
                AppRuntime.Service
                    .Resolve<ShippingOrderService>()
                    .UpdateShippingOrderSns(soDeliveryParam.shipmentSns, sn =>
                    {
                        sn.Set(a => a.IsShipment, true);
                        sn.Set(a => a.ShipperId, AppRuntime.IdentityId);
                        sn.Set(a => a.ShippingDate, DateTime.Now);
                    });
            }
            HandleSoPkgAssignData(shippingOrderList, pkgAssingSoNos);
            if (shippingSoDtlIds.Any())
                UpdateSoReqData(shippingOrderList, shippingSoDtlIds);
            #endregion

            // The argument 1 is passed through to the purchase-order quantity update for these
            // delivered lines.
            AppRuntime.Service.Resolve<ShippingOrderService>().UpdatePurchaseOrderQty(shippingOrderList, shippingOrderDetailIdList, 1);

            AppRuntime.Service.Resolve<ShippingOrderService>().HandleAsnReturnQty(shippingOrderList,
                    shippingOrderDetailIdList);

            CreateOtherAsnBySo(shippingOrderList, shippingOrderDetailIdList);

            // HandleInterface receives every processed line, not only the closed ones, plus the
            // shipped serial numbers.
            HandleInterface(shippingOrderList, shippingOrderDetailIdList, soDeliveryParam.shipmentSns, effectDtlIds);
        }



        /// <summary>
        /// Builds the accumulator shared by the detail loop. Every list starts empty, and So,
        /// SoDetail and ToStageLocId stay unset until the caller fills them per order and line.
        /// </summary>
        private SoDeliveryParam SetSoDeliveryParam(int? type, string pickerCode,
            List<DeliverySnData> shippingOrderSnList, Dictionary<double, ItemStockData> itemStockDataList)
        {
            var soDeliveryParam = new SoDeliveryParam
            {
                cancelAssignDataList = new List<InvCollectData>(),
                invCollectDataList = new List<InvCollectData>(),
                itemStockDataList = itemStockDataList,
                itemStockSnList = new List<string>(),
                type = type,
                updateSnState = new List<string>(),
                shippingOrderSnList = shippingOrderSnList,
                employeeCode = pickerCode,
                shipmentSns = new List<string>(),
            };
            return soDeliveryParam;
        }

        private void UpdateSoSnData(EntityList<ShippingOrder> soList, List<DeliverySnData> soSns,
            List<string> updateSnStates, List<string> locationSns, Dictionary<double, double> toStageLocDic)
        {
            foreach (var so in soList)
            {
                // For each order, only its own serial numbers that the loop flagged for a state
                // change are kept, with duplicates removed.
                var snNos = soSns.Where(t => t.ShippingOrderId == so.Id && updateSnStates.Contains(t.SN)).Select(t => t.SN).Distinct().ToList();
                // Normal allotment to a warehouse whose library type is not ZKQ moves stock into
                // the receiving warehouse. A null RecWarehouse also passes this test. Every other
                // order marks its serials OutStorage instead.
                if (so.AllotModel == AllotModel.NormalAllot && so.RecWarehouse?.LibraryType != LibraryType.ZKQ)
                {
                    double? stageLocId = null;
                    if (so.RecWarehouseId != null)
                    {
                        // A missing stage location leaves it null.
                        if (toStageLocDic.TryGetValue(so.RecWarehouseId.Value, out double toStageLocId))
                        stageLocId = toStageLocId;
                    }
                    // Transfer serials are set to Locked rather than OutStorage, so they stay in
                    // inventory on the receiving side.
                    AppRuntime.Service.Resolve<PackingLabelSnService>()
                        .UpdatePackingLabelSnState(snNos, SNState.Locked, default(OnhandState?));

                    // Serials with location data are re-homed to the receiving warehouse and its
                    // stage location. That location is null when the warehouse has none.
                    var inLocationSns = soSns.Where(t => t.ShippingOrderId == so.Id && locationSns.Contains(t.SN)).Select(t => t.SN).Distinct().ToList();
                    if (inLocationSns.Any())
                    {
                        AppRuntime.Service.Resolve<PackingLabelSnService>()
                            .UpdatePackingLabelSns(inLocationSns, so.RecWarehouseId, stageLocId, "*");
                    }
                }
                else
                {
                    AppRuntime.Service.Resolve<PackingLabelSnService>()
                        .UpdatePackingLabelSnState(snNos, SNState.OutStorage, default(OnhandState?));
                }
            }
        }

        private void DeletePackingAssign(EntityList<ShippingOrder> shippingOrderList, int? type, SoDeliveryParam soDeliveryParam)
        {
            var packingLabelAssignController = AppRuntime.Service.Resolve<PackingLabelAssignController>();

            // Full delivery (type 1) removes every package assignment tied to these order numbers
            // under the ShippingOrder transaction type.
            if (type.HasValue && type.Value == 1)
            {
                var soNos = shippingOrderList.Select(p => p.No).ToList();
                packingLabelAssignController.DeletePackingAssign(soNos, typeof(ShippingOrder).FullName,TransType.ShippingOrder);
            }
            else
            {
                // Partial delivery resolves each shipped serial to its highest enclosing label,
                // then deletes only the PackAssign assignments of those top-level labels.
                var labelSns = AppRuntime.Service.Resolve<PackingLabelExService>().GetHighestLabelBaseDatas(soDeliveryParam.itemStockSnList.Distinct().ToList());
                var sns = labelSns.Select(s => s.No).Distinct().ToList();
                var packingLabelAssignList = packingLabelAssignController.GetPackingLabelAssigns(sns);

                packingLabelAssignController.DeletePackingAssign(packingLabelAssignList.ToList(), TransType.PackAssign);
            }
        }

        #endregion
    }
}
