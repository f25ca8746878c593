/*
 * Sends delivered shipping orders to the ERP interface and supports manual picking against
 * shipping orders. ShippingOrderUploadErp runs only when ERP upload is switched on. It drops
 * orders whose transaction is flagged as not uploaded, splits the rest by order type, source type
 * and state, and hands each group to ShippingOrderUploadController. Manual picking runs in three
 * calls: GetManualPickingOrderDetail lists the lines still to pick, GetLotLpnOnhand pages the
 * stock to pick from, and ManualPickingOrder validates a submission before
 * ManualPickingShippingOrder posts it. The validation helpers also rewrite the submitted rows, for
 * example replacing empty LPNs with "*".
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Logging;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, CYVIVO.EventMessages.WMS.Shipment.IShipmentService
    {
        /// <summary>
        /// 发运单上传ERP
        /// </summary>
        /// <param name="soIds">发运单Id列表</param>
        /// <param name="forceSoDtlIds">需要强制完成的发运单明细Id</param>
        [ApiService("发运单上传ERP")]
        public virtual void ShippingOrderUploadErp([ApiParameter("发运单Id")]List<double> soIds, [ApiParameter("需要强制完成的发运单明细Id")]List<double> forceSoDtlIds)
        {
            // The ids are logged before the switch check, so the attempt is recorded even when ERP
            // upload is off.
            LogManager.Logger.Warn("发运单Id[{0}]开始上传ERP".L10nFormat(string.Join(",", soIds.Select(p => p))));
            // When GetErpIsUpLoad returns false, nothing below runs: no orders are loaded or
            // uploaded and forceSoDtlIds is ignored.
            if (Service.Resolve<EventMessages.ErpUpdaLoad.IErpUpload>().GetErpIsUpLoad())
            {
                EntityList<ShippingOrder> shippingManyDtos = Service.Resolve<ShippingOrderService>().GetShippingOrders(soIds);
                // Loads every FunctionTransaction flagged NotUploadErp together with its Function,
                // because the filter below reads t.Function.OrderType for each one.
                EntityList<FunctionTransaction> funTrans = Query<FunctionTransaction>().Where(t => t.NotUploadErp == true).ToList(null, new EagerLoadOptions().LoadWith(FunctionTransaction.FunctionProperty));
                EntityList<ShippingOrder> shippingManys = new EntityList<ShippingOrder>();
                foreach (var item in shippingManyDtos)
                {
                    // An order is skipped only when one flagged record matches both its order type
                    // and its transaction id. For example, a Normal order with TransactionId 5 is
                    // skipped only by a flagged record whose Function.OrderType is Normal and
                    // whose TransactionId is 5.
                    var isTrans = funTrans.Any(t => t.Function.OrderType == item.OrderType && t.TransactionId == item.TransactionId);
                    if (!isTrans)
                    {
                        shippingManys.Add(item);
                    }
                }
                // Only Delivery orders go into this list. The MakeAndItemAllocat, 工单完工入库 and
                // RmaReturn groups below read shippingManys instead, so their orders are uploaded
                // whatever their state.
                var shippingManysNoReject = shippingManys.Where(s => s.OrderState == ShippingOrderState.Delivery).ToList();

                // This logs the order numbers left after the not-upload filter, not the ids
                // originally requested.
                LogManager.Logger.Warn("发运单[{0}]开始上传ERP".L10nFormat(string.Join(",",shippingManys.Select(p=>p.No))));
                // A Normal order is excluded only when its transaction code is "库存退货" and
                // IsRecBillReturn is true. A "库存退货" order with IsRecBillReturn false is still
                // uploaded.
                var list_OrderType_Normal_ShippingOrder = shippingManysNoReject.Where(s => s.OrderType == OrderType.Normal).ToList().Where(s => s.Transaction.Code != "库存退货" || !s.IsRecBillReturn).ToList();
                // Normal orders are passed with the flag value 1. The flag value differs between
                // the groups below.
                Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(list_OrderType_Normal_ShippingOrder, OrderType.Normal, 1);
                var list_OtherOut_ShippingOrder = shippingManysNoReject.Where(s => s.OrderType == OrderType.OtherOut).ToList();
                Service.Resolve<ShippingOrderUploadController>().GroupingOtherOutSOBySourceType(list_OtherOut_ShippingOrder);
                // Non-item-pull Pick orders are split on whether the source is 物料交接任务. Orders from
                // every other source go here and are sent as 工单生产任务 with flag 1.
                var list_Pick_ShippingOrder_NotItemPull = shippingManysNoReject.Where(s => s.OrderType == OrderType.Pick && !s.IsItemPull&& s.SourceType != SourceType.物料交接任务).ToList();
                Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(list_Pick_ShippingOrder_NotItemPull, OrderType.Pick, 1, SourceType.工单生产任务 );
                // The 物料交接任务 Pick orders are sent separately, with flag 0 and their own source
                // type.
                var list_Pick_ShippingOrder = shippingManysNoReject.Where(s => s.OrderType == OrderType.Pick && !s.IsItemPull && s.SourceType == SourceType.物料交接任务).ToList();
                Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(list_Pick_ShippingOrder, OrderType.Pick, 0, SourceType.物料交接任务);
                var list_MakeAndItemAllocat_ShippingOrder = shippingManys.Where(s => s.OrderType == OrderType.MakeAndItemAllocat).ToList();
                Service.Resolve<ShippingOrderUploadController>().GroupingAllocateSOBySourceType(list_MakeAndItemAllocat_ShippingOrder);
                // Delivery-state work-order returns from any source except 工单完工入库 go with flag 0.
                var list_WoBackToWarehouse_ShippingOrder = shippingManysNoReject.Where(s => s.OrderType == OrderType.WoBackToWarehouse && s.SourceType != SourceType.工单完工入库).ToList();
                Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(list_WoBackToWarehouse_ShippingOrder, OrderType.WoBackToWarehouse, 0);
                // Work-order returns from 工单完工入库 are taken from shippingManys, so they are not
                // limited to Delivery, and they go with flag 1.
                var list_WoBackToWarehouse_ShippingOrder_Sfc = shippingManys.Where(s => s.OrderType == OrderType.WoBackToWarehouse && s.SourceType == SourceType.工单完工入库).ToList();
                Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(list_WoBackToWarehouse_ShippingOrder_Sfc, OrderType.WoBackToWarehouse, 1);
                var list_RmaReturn_ShippingOrder = shippingManys.Where(s => s.OrderType == OrderType.RmaReturn).ToList();
                Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(list_RmaReturn_ShippingOrder, OrderType.RmaReturn, 1);

                // This takes the item-pull Pick orders. Together with the two non-item-pull
                // groups, every Delivery Pick order falls into exactly one Pick group.
                var list_NormalItemAllocat_ShippingOrder = shippingManysNoReject.Where(s => s.OrderState == ShippingOrderState.Delivery && s.OrderType == OrderType.Pick && s.IsItemPull).ToList();
                Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(list_NormalItemAllocat_ShippingOrder, OrderType.Pick, 0);
                // The forced detail ids are passed on whichever orders were actually uploaded
                // above.
                Service.Resolve<ShippingOrderUploadController>().ForceSOTransferApply(forceSoDtlIds);
            }
        }


        /// <summary>
        /// 人工拣货，获取指定发运单中可以人工拣货的明细
        /// </summary>
        /// <param name="shippingOrderId">发运单Id</param>
        /// <returns>返回发运单明细列表：List<PickingOrderDataDetail></returns>
        [ApiService("人工拣货：获取指定发运单中可以人工拣货的明细")]
        [return: ApiReturn("返回发运单明细列表：List<PickingOrderDataDetail>")]
        public virtual List<PickingOrderDetailData> GetManualPickingOrderDetail([ApiParameter("发运单Id")]double shippingOrderId)
        {
            var pickingDetails = new List<PickingOrderDetailData>();
            // Only the details returned by GetManualOrderDetail are listed.
            var shippingOrderDetails = Service.Resolve<ShippingOrderService>().GetManualOrderDetail(shippingOrderId);
            var items = shippingOrderDetails.Select(p => p.ItemId).ToList();
            // One ItemStockDataHandle covers every item on the order. The serial and location
            // flags below are then dictionary lookups instead of one query per detail.
            var itemStockDataHandle = new ItemStockDataHandle(items);
            var itemSerialNumber = itemStockDataHandle.GetSerialItems();
            var itemLocation = itemStockDataHandle.GetLocationItems();

            foreach (var shippingOrderDetail in shippingOrderDetails)
            {
                var pickingDetail = new PickingOrderDetailData();
                pickingDetail.ShippingOrderId = shippingOrderDetail.ShippingOrderId;
                pickingDetail.ShippingOrderDetailId = shippingOrderDetail.Id;
                pickingDetail.ItemId = shippingOrderDetail.ItemId;
                pickingDetail.ItemCode = shippingOrderDetail.Item.Code;
                pickingDetail.ItemName = shippingOrderDetail.Item.Name;
                pickingDetail.ExpectQty = shippingOrderDetail.ExpectQty;
                // PickingQty carries the quantity still to pick, not the quantity already picked.
                // For example, ExpectQty 10 with 4 already picked gives 6.
                pickingDetail.PickingQty = (shippingOrderDetail.ExpectQty - shippingOrderDetail.PickingQty);
                pickingDetail.IsLocation = false;
                pickingDetail.ItemExtProp = shippingOrderDetail.ItemExtProp;
                // An empty shipper code is sent as "*".
                pickingDetail.StorerCode = (shippingOrderDetail.ShipperCode.IsNotEmpty())? shippingOrderDetail.ShipperCode : "*";
                pickingDetail.ProjectNo = shippingOrderDetail.AppointProject;
                pickingDetail.TaskNo = shippingOrderDetail.AppointTaskNo;

                //序列号物料标识
                pickingDetail.IsSerialNumber = itemSerialNumber.ContainsKey(pickingDetail.ItemId);

                //库位物料标识
                pickingDetail.IsLocation = itemLocation.ContainsKey(pickingDetail.ItemId);

                pickingDetails.Add(pickingDetail);
            }

            // The result has one entry per detail, in the order the service returned them.
            return pickingDetails;
        }

        /// <summary>
        /// 人工拣货：获取库存信息
        /// </summary>
        /// <param name="wareHouseId">仓库Id</param>
        /// <param name="itemId">物料Id</param>
        /// <param name="locationCode">库位编号</param>
        /// <param name="lpn">Lpn</param>
        /// <param name="itemExtProp">物料扩展属性</param>
        /// <param name="count">返回条数</param>
        /// <returns>返回库存信息列表：List<LotLpnOnhandData></returns>
        [ApiService("人工拣货：获取库存信息")]
        [return: ApiReturn("返回库存信息列表：List<LotLpnOnhandData>")]
        public virtual List<LotLpnOnhandData> GetLotLpnOnhand([ApiParameter("仓库Id")]double wareHouseId, [ApiParameter("物料Id")]double itemId,
            [ApiParameter("库位编号")]string locationCode, [ApiParameter("Lpn")]string lpn,[ApiParameter("物料扩展属性")]string itemExtProp,int count)
        {
            var invOnhandController = Service.Resolve<InvOnhandController>();
            var lotList = new List<LotLpnOnhandData>();
            // PagingInfo(1, count) asks for the first page only, so count caps how many stock rows
            // are returned.
            var lotLpnOnhands = invOnhandController.GetLotLpnOnhands(wareHouseId, itemId, locationCode, lpn, itemExtProp, new PagingInfo(1, count));
            foreach (var lot in lotLpnOnhands)
            {
                var lotLpn = new LotLpnOnhandData();
                lotLpn.LocationId = lot.StorageLocationId;
                lotLpn.LocationCode = lot.StorageLocation.Code;
                lotLpn.LocationName = lot.StorageLocation.Name;
                lotLpn.LPN = lot.Lpn;
                lotLpn.Qty = lot.Qty;
                lotLpn.AvailableQty = lot.AvailableQty;
                lotLpn.AllottedQty = lot.AllottedQty;
                lotLpn.StorerCode = lot.StorerCode;
                lotLpn.ProjectNo = lot.ProjectNo;
                lotLpn.TaskNo = lot.TaskNo;
                // The on-hand state is returned as its display label, not as the enum value.
                lotLpn.OnhandState = lot.State.ToLabel();
                lotList.Add(lotLpn);
            }
            return lotList;
        }

        /// <summary>
        /// 人工拣货：提交人工拣货的数据
        /// </summary>
        /// <param name="submitData">人工拣货数据</param>
        [ApiService("人工拣货：提交人工拣货的数据")]
        public virtual void ManualPickingOrder([ApiParameter("人工拣货数据")]SubmitPickingOrderData submitData)
        {
            // A single submission is wrapped in a list so that it goes through the same validation
            // and posting path as a batch.
            ManualPickingOrder(new List<SubmitPickingOrderData>() { submitData});
        }
        /// <summary>
        /// 人工拣货：提交人工拣货的数据
        /// </summary>
        /// <param name="submitDataList">人工拣货数据</param>
        private void ManualPickingOrder(List<SubmitPickingOrderData> submitDataList)
        {
            var shippingOrderService = Service.Resolve<ShippingOrderService>();
            // Only the first distinct ShippingOrderId is used, so every row is treated as
            // belonging to that one order.
            var shippingOrderId = submitDataList.Select(p => p.ShippingOrderId).Distinct().FirstOrDefault();
            var detailIds = submitDataList.Select(p => p.ShippingOrderDetailId).Distinct().ToList();
            var shippingOrder = shippingOrderService.GetShippingOrder(shippingOrderId);
            //红卡验证
            Service.Resolve<ShippingOrderController>().PickingValidationRedCard(new EntityList<ShippingOrder> { shippingOrder }, detailIds);
            // The location check runs first because it rewrites empty SourceLpn and TargetLpn to
            // "*". The on-hand and serial checks after it therefore see the normalised values.
            var locationList = ValiatePickingLocation(submitDataList, shippingOrder.ShippingWareHouseId);
            var lotList = ValitePickingLot(submitDataList);
            ValidateLotLpnOnhandData(submitDataList);
            var sns = ValidateSubmitSOSn(submitDataList);
            // The cancel-request check is the last gate before posting. Any exception thrown in
            // this method stops the posting.
            Service.Resolve<ShippingOrderController>().CheckSoIsReqCancel(new EntityList<ShippingOrder> { shippingOrder }, "人工拣货".L10N());
            // The posting step receives the locations and lots already loaded by the validators,
            // so it does not look them up again.
            ManualPickingShippingOrder(submitDataList, shippingOrder, locationList, lotList, sns);
        }
        private EntityList<StorageLocation> ValiatePickingLocation(List<SubmitPickingOrderData> submitDataList, double warehouseId)
        {
            var whCtl = Service.Resolve<WarehouseController>();
            submitDataList.ForEach(p =>
            {
                // Each row re-reads its detail by id. When no detail is found, the area and
                // location restrictions are skipped for that row.
                var shippingOrderDetail = RF.GetById<ShippingOrderDetail>(p.ShippingOrderDetailId);
                //库区校验
                if (shippingOrderDetail != null && shippingOrderDetail.AppointStorageAreaId != null)
                {
                    // The query asks for enabled locations in the appointed area that match the
                    // source code. An empty result means the source location is not in that area.
                    var locations = whCtl.GetEnableAreaStorageLocations(shippingOrderDetail.AppointStorageAreaId.Value, p.SourceLocationCode, null);
                    if (locations.Count == 0)
                        throw new ValidationException("库位:{0}不存在在指定库区下".L10nFormat(p.SourceLocationCode));
                }
                //库位校验
                if (shippingOrderDetail != null && shippingOrderDetail.AppointStorageLocationId != null)
                {
                    // When the detail names a location, the submitted source code must equal that
                    // location's code exactly.
                    var storageLocation = RF.GetById<StorageLocation>(shippingOrderDetail.AppointStorageLocationId);
                    if (storageLocation != null && storageLocation.Code != p.SourceLocationCode)
                        throw new ValidationException("库位:{0}不存在在指定库位:{1}下".L10nFormat(p.SourceLocationCode, storageLocation.Code));
                }
                // The target location is checked for every row, whether or not the detail has any
                // restrictions.
                whCtl.ValidateIsFocusLocation(warehouseId, p.TargetLocationCode);
            });



            //空验证
            if (submitDataList.Any(p => string.IsNullOrEmpty(p.TargetLocationCode) || string.IsNullOrEmpty(p.SourceLocationCode)))
            {
                // The empty-code check runs after the per-row loop, so the loop above can already
                // receive empty codes.
                throw new ValidationException("拣货库位或目标库位不可为空！".L10N());
            }
            //空值处理
            submitDataList.Where(p => string.IsNullOrEmpty(p.SourceLpn)).ForEach(p => p.SourceLpn = "*");
            // The rows are changed in place, so the caller's objects and the posting step see "*"
            // instead of null or empty.
            submitDataList.Where(p => string.IsNullOrEmpty(p.TargetLpn)).ForEach(p => p.TargetLpn = "*");
            //库位
            var baseLocaCodeList = new List<string>();
            baseLocaCodeList.AddRange(submitDataList.Select(p => p.SourceLocationCode).ToList());
            baseLocaCodeList.AddRange(submitDataList.Select(p => p.TargetLocationCode).ToList());
            // Source and target codes are merged and deduplicated so all locations are fetched in
            // one lookup.
            baseLocaCodeList = baseLocaCodeList.Distinct().ToList();
            var ep = new EagerLoadOptions();
            // Warehouse and Area are loaded eagerly because the frozen check below reads p.Area
            // and p.Warehouse.
            ep.LoadWith(StorageLocation.WarehouseProperty);
            ep.LoadWith(StorageLocation.AreaProperty);
            var stolocList = Service.Resolve<WarehouseController>().GetStorageLocations(baseLocaCodeList, ep);
            var locationList = new EntityList<StorageLocation>();
            // Locations in other warehouses are dropped. A code that exists only in another
            // warehouse is therefore reported as not existing in the system.
            stolocList.Where(p => p.WarehouseId == warehouseId).ForEach(p => locationList.Add(p));
            var notIntLocs = baseLocaCodeList.Where(p => !locationList.Any(q => q.Code == p)).ToList();
            if (notIntLocs.Count > 0)
            {
                throw new ValidationException("库位【{0}】不存在于系统！".L10nFormat(string.Join("、",notIntLocs)));
            }
            // A location counts as frozen when the location itself, its area or its warehouse is
            // frozen.
            notIntLocs = locationList.Where(p => (p.IsFrozen || p.Area.IsFrozen || p.Warehouse.IsFrozen)).Select(p => p.Code).ToList();
            if (notIntLocs.Count > 0)
            {
                throw new ValidationException("库位【{0}】已经冻结！".L10nFormat(string.Join("、", notIntLocs)));
            }
            // Every offending code is gathered before throwing, so a single message lists all the
            // disabled locations at once.
            notIntLocs = locationList.Where(p => p.State == State.Inactive).Select(p => p.Code).ToList();
            if (notIntLocs.Count > 0)
            {
                throw new ValidationException("库位【{0}】已经禁用！".L10nFormat(string.Join("、", notIntLocs)));
            }
            // The returned list holds every source and target location for the order's warehouse
            // and is passed to ManualPickingShippingOrder.
            return locationList;
        }
        private EntityList<Lot> ValitePickingLot(List<SubmitPickingOrderData> submitDataList)
        {
            //批次
            var lotCodeList = new List<string>();
            // Lot codes are only collected here. Whether a lot exists is not checked in this
            // method.
            lotCodeList.AddRange(submitDataList.Select(p => p.SourceLotCode).Distinct().ToList());
            var lotList = Service.Resolve<LotController>().GetLot(lotCodeList);
            submitDataList.ForEach(p =>
            {
                // As in the location check, a row whose detail cannot be found skips the lot
                // restriction.
                var shippingOrderDetail = RF.GetById<ShippingOrderDetail>(p.ShippingOrderDetailId);
                if (shippingOrderDetail != null && shippingOrderDetail.AppointLotId != null)
                {
                    // An error is raised only when the lot is found and its id differs from the
                    // appointed lot. A code with no matching lot passes this check.
                    var lot = lotList.FirstOrDefault(q => q.Code == p.SourceLotCode);
                    if (lot != null && shippingOrderDetail.AppointLotId.Value != lot.Id)
                        throw new ValidationException("批次:{0}不存在在指定批次:{1}下".L10nFormat(p.SourceLotCode, shippingOrderDetail.AppointLot?.Code));
                }

            });

            // The lots loaded for all submitted codes are returned for use by the posting step.
            return lotList;
        }

    }
}
