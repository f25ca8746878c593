/*
 * Validates submitted picking tasks against the shipping order details they belong to, the
 * warehouse extension settings and the stored locations, lots, on-hand stock and serial numbers,
 * throwing ValidationException at the first failed rule. Each method takes the same list of
 * SubmitPickingTaskData rows. ValidatePickStorageLocation loads details, locations and warehouse
 * settings in batches; the LPN, lot, on-hand and serial checks load records row by row through
 * RF.GetById. Three methods also return what they resolved: the matched locations, the lots found
 * for the confirmed lot codes and the accumulated serial records.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 发货单控制器
    /// </summary>
	public partial class ShipmentController : CYVIVO.DomainController, CYVIVO.EventMessages.WMS.Shipment.IShipmentService
    {
        /// <summary>
        /// 验证拣货库位
        /// </summary>
        /// <param name="submitDataList"></param>
        /// <returns></returns>
        private EntityList<StorageLocation> ValidatePickStorageLocation(List<SubmitPickingTaskData> submitDataList)
        {
            var warehouseController = Resolve<WarehouseController>();

            //验证发货库位和确认库位
            var billDtlIds = submitDataList.Select(a => a.BillDtlId).Distinct().ToList();

            var soDtlList = Resolve<ShippingOrderService>().GetShippingOrderDetailList(billDtlIds, null);

            // Keyed by detail id for direct lookup in the row loop; a submitted id with no loaded
            // detail is reported there rather than here.
            var soDtlDic = soDtlList.ToDictionary(p => p.Id, p => p);

            var storageLocationIds = soDtlList.Where(p => p.AppointStorageAreaId != null && p.AppointStorageAreaId > 0).Select(p => p.AppointStorageAreaId.Value).Distinct().ToList();

            var appointAreaLocEntitys = warehouseController.GetStorageLocationList(storageLocationIds);

            var locationIds = soDtlList.Where(p => p.AppointStorageLocationId != null && p.AppointStorageLocationId > 0)
                .Select(p => p.AppointStorageLocationId.Value).Distinct().ToList();

            var appointLocEntitys = warehouseController.GetStorageLocationDatas(locationIds);

            var warehouseIds = submitDataList.Select(a => a.WarehouseId).Distinct().ToList();
            // Warehouse extension settings keyed by warehouse id, so each row can read its
            // IsSameSl flag without another query.
            var whDics = Resolve<WareHouseExtController>().GetWareHouseExt(warehouseIds).ToDictionary(p => p.Id, p => p);

            submitDataList.ForEach(p =>
            {
                if (!soDtlDic.ContainsKey(p.BillDtlId))
                    throw new ValidationException("发运单明细不存在[id={0}]".L10nFormat(p.BillDtlId));
                var shippingOrderDtl = soDtlDic[p.BillDtlId];
                //存储区验证
                if (shippingOrderDtl != null && shippingOrderDtl.AppointStorageAreaId != null)
                {
                    // Passes when any location under the appointed area contains the confirmed
                    // code in its code or name; the row is rejected only when no area location
                    // matches. The lookup treats AppointStorageAreaId as a location
                    // id.
                    if (!appointAreaLocEntitys.Any(a => a.Code.Contains(p.ConfirmStorageLocation) || a.Name.Contains(p.ConfirmStorageLocation)))
                        throw new ValidationException("确认源库位:{0}不存在在指定库区下".L10nFormat(p.ConfirmStorageLocation));
                }
                //库位验证
                if (shippingOrderDtl != null && shippingOrderDtl.AppointStorageLocationId != null)
                {
                    var appointLocation = appointLocEntitys.FirstOrDefault(a => a.Id == shippingOrderDtl.AppointStorageLocationId);
                    // Unlike the area check, this is an exact, case-sensitive code comparison:
                    // confirming "A-01-1" against appointed "A-01" fails.
                    if (appointLocation != null && appointLocation.Code != p.ConfirmStorageLocation)
                        throw new ValidationException("确认源库位:{0}不存在在指定库位:{1}下".L10nFormat(p.ConfirmStorageLocation, appointLocation.Code));
                }
                if (!whDics.ContainsKey(p.WarehouseId))
                    throw new ValidationException("仓库不存在[id={0}]".L10nFormat(p.WarehouseId));

                WareHouseExt wareHouseExt = whDics[p.WarehouseId];

                // With IsSameSl set, the allocated location must be confirmed unchanged; picking
                // "A-01" and confirming "A-02" is rejected.
                if (wareHouseExt != null && wareHouseExt.IsSameSl && p.PickingStorageLocation != p.ConfirmStorageLocation)
                    throw new ValidationException("当仓库勾选了拣货与分配库位一致时,源库位:{0}与确认源库位:{1}不一致".L10nFormat(p.PickingStorageLocation, p.ConfirmStorageLocation));
            });
            #region 判断库位是否在当前的仓库存在且库位最后都是发货暂存库区(只需要检验目标库位)

            // Confirmed source codes and target codes are collected together so that a single
            // query resolves both.
            var locCodes = new List<string>();

            locCodes.AddRange(submitDataList.Select(p => p.ConfirmStorageLocation).ToList());

            locCodes.AddRange(submitDataList.Select(p => p.ToLocCode).ToList());

            locCodes = locCodes.Distinct().ToList();
            var eloadOption = new EagerLoadOptions();
            eloadOption.LoadWith(StorageLocation.WarehouseProperty);
            eloadOption.LoadWith(StorageLocation.AreaProperty);
            // The lookup is by code only, so the same code can come back from several warehouses;
            // the steps below narrow the results by warehouse.
            var storageLocationList = Resolve<WarehouseController>().GetStorageLocations(locCodes, eloadOption);
            //判断目标库位是否是发货暂存库区

            submitDataList.GroupBy(a => a.WarehouseId).ForEach(p =>
            {
                // Within each warehouse group, any location of that warehouse whose code is used
                // as a target and whose IsFocus is false fails the whole submission.
                if (storageLocationList.Any(a => a.WarehouseId == p.Key && a.IsFocus == false && p.Select(b => b.ToLocCode).Distinct().ToList().Contains(a.Code) == true))
                {
                    throw new ValidationException("目标库位不是发货暂存库位".L10N());
                }
            });

            EntityList<StorageLocation> locationList = new EntityList<StorageLocation>();

            // A location is kept when any row in the same warehouse uses its code as either the
            // confirmed source or the target, not necessarily the same row.
            storageLocationList.Where(p => submitDataList.Any(q => q.WarehouseId == p.WarehouseId && (p.Code == q.ConfirmStorageLocation || p.Code == q.ToLocCode))).ForEach(p => locationList.Add(p));

            // A code with no kept location is reported as missing, including a code that exists
            // only in a warehouse no row refers to.
            var locCodeList = locCodes.Where(p => !locationList.Any(q => q.Code == p)).ToList();

            if (locCodeList.Count > 0)
                throw new ValidationException("库位:{0}不存在于系统".L10nFormat(string.Join("、", locCodeList)));

            // Locations in the Invalid state are rejected as disabled.
            locCodeList = locationList.Where(p => p.State == State.Invalid).Select(p => p.Code).ToList();

            if (locCodeList.Count > 0)
                throw new ValidationException("库位:{0}已经停用".L10nFormat(string.Join("、", locCodeList)));

            // Freezing at location, area or warehouse level blocks the location.
            locCodeList = locationList.Where(p => p.IsFrozen || p.Area.IsFrozen || p.Warehouse.IsFrozen).Select(p => p.Code).ToList();

            if (locCodeList.Count > 0)
                throw new ValidationException("库位:{0}已经冻结".L10nFormat(string.Join("、", locCodeList)));
            #endregion
            #region 判断拣货库位是否在当前的仓库存在

            locCodeList = submitDataList.Where(p => locationList.Any(q => q.WarehouseId == p.WarehouseId && q.Code == p.ConfirmStorageLocation) == false)
                .Select(p => p.ConfirmStorageLocation).ToList();

            if (locCodeList.Count > 0)
                throw new ValidationException("拣货库位:{0}不存在于系统".L10nFormat(string.Join("、", locCodeList)));

            // The same per-row pairing applied to the target code.
            locCodeList = submitDataList.Where(p => locationList.Any(q => q.WarehouseId == p.WarehouseId && q.Code == p.ToLocCode) == false)
               .Select(p => p.ToLocCode).ToList();

            if (locCodeList.Count > 0)
                throw new ValidationException("目标库位:{0}不存在于系统".L10nFormat(string.Join("、", locCodeList)));

            #endregion
            // Holds only locations that passed every check above.
            return locationList;
        }
        /// <summary>
        /// 验证LPN
        /// </summary>
        /// <param name="submitDataList"></param>
        private void ValidatePickingLpn(List<SubmitPickingTaskData> submitDataList)
        {
            submitDataList.ForEach(p =>
            {
                // One detail query per row; an empty AppointLpn places no LPN constraint on the
                // row.
                var shippingOrderDtl = RF.GetById<ShippingOrderDetail>(p.BillDtlId);
                if (shippingOrderDtl != null && !shippingOrderDtl.AppointLpn.IsNullOrEmpty())
                {
                    // The confirmed LPN must equal the appointed one exactly.
                    if (shippingOrderDtl.AppointLpn != p.ConfirmLpn)
                    {
                        throw new ValidationException("确认源LPN:{0}不存在在指定LPN:{1}下".L10nFormat(p.ConfirmLpn, shippingOrderDtl.AppointLpn));
                    }
                }
                // Settings are fetched once per row here, not batched as in the location check.
                WareHouseExt wareHouseExt = Resolve<WareHouseExtController>().GetWareHouseExt(p.WarehouseId);
                if (wareHouseExt != null && wareHouseExt.IsSameLpn && p.PickingLpn != p.ConfirmLpn)
                    throw new ValidationException("当仓库勾选了拣货与分配LPN一致时,源LPN:{0}与确认源LPN:{1}不一致".L10nFormat(p.PickingLpn, p.ConfirmLpn));
            });
        }

        /// <summary>
        /// 验证批次
        /// </summary>
        /// <param name="submitDataList">提交的数据</param>
        /// <returns></returns>
        private EntityList<Lot> ValidatePickingLot(List<SubmitPickingTaskData> submitDataList)
        {
            //验证拣货批次
            var confirmLotCodes = new List<string>();
            // Distinct confirmed lot codes are resolved in one query.
            confirmLotCodes.AddRange(submitDataList.Select(p => p.ConfirmLot).Distinct().ToList());
            var lotList = Resolve<LotController>().GetLot(confirmLotCodes);
            submitDataList.ForEach(p =>
            {
                var shippingOrderDtl = RF.GetById<ShippingOrderDetail>(p.BillDtlId);
                if (shippingOrderDtl != null && shippingOrderDtl.AppointLotId != null)
                {
                    // When the confirmed lot code is not found, lotEntity is null and the
                    // appointed-lot check is skipped for that row.
                    var lotEntity = lotList.FirstOrDefault(q => q.Code == p.ConfirmLot);
                    if (lotEntity != null && shippingOrderDtl.AppointLotId.Value != lotEntity.Id)
                    {
                        throw new ValidationException("确认源批次:{0}不存在在指定批次:{1}下".L10nFormat(p.ConfirmLot, shippingOrderDtl.AppointLot?.Code));
                    }
                }
            });
            // May hold fewer lots than submitted codes, because unknown codes are simply absent.
            return lotList;
        }

        private void ValidateLotLpnOnhand(EntityList<ShippingOrderAssign> shippingOrderAssignList, List<SubmitPickingTaskData> submitDataList)
        {
            foreach (var pickTask in submitDataList)
            {
                // The assignment is matched by the row's task source id.
                var shippingOrderAssign = shippingOrderAssignList.FirstOrDefault(p => p.Id == pickTask.TaskSourceId);
                var lotLpnOnhand = RF.GetById<LotLpnOnhand>(pickTask.LotLpnOnhandId);
                var shippingOrderDtl = RF.GetById<ShippingOrderDetail>(pickTask.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
                if (lotLpnOnhand == null)
                {
                    throw new ValidationException("当前拣货位置没有库存".L10N());
                }
                else if (shippingOrderAssign.LotLpnOnhandId != pickTask.LotLpnOnhandId)
                {
                    if (lotLpnOnhand.AvailableQty < pickTask.PickingQty)
                    {
                        throw new ValidationException("库存可用数:{0}小于拣货数:{1}".L10nFormat(lotLpnOnhand.AvailableQty, pickTask.PickingQty));
                    }
                }
                // The stock owner (StorerCode) must equal the shipper code of the assignment's
                // shipping order.
                if (lotLpnOnhand.StorerCode != shippingOrderAssign.ShippingOrder.ShipperCode)
                    throw new ValidationException("当前拣货位置库存货主:[{0}]与单据货主:[{1}]不一致".L10nFormat(lotLpnOnhand.StorerCode, shippingOrderAssign.ShippingOrder.ShipperCode));

                // The project is checked only when the detail appoints one.
                if (shippingOrderDtl.AppointProject.IsNotEmpty() && lotLpnOnhand.ProjectNo != shippingOrderDtl.AppointProject)
                    throw new ValidationException("当前拣货位置库存项目:[{0}]与指定项目:[{1}]不一致".L10nFormat(lotLpnOnhand.ProjectNo, shippingOrderDtl.AppointProject));

                // The task number is likewise checked only when the detail appoints one.
                if (shippingOrderDtl.AppointTaskNo.IsNotEmpty() && lotLpnOnhand.TaskNo != shippingOrderDtl.AppointTaskNo)
                    throw new ValidationException("当前拣货位置库存任务号:[{0}]与指定任务号:[{1}]不一致".L10nFormat(lotLpnOnhand.TaskNo, shippingOrderDtl.AppointTaskNo));


            }
        }

        /// <summary>
        /// 检验 领料明细
        /// </summary>
        /// <param name="dtl">发货单明细</param>
        /// <param name="labels">条码标签信息</param>
        public virtual void ValidateSoDtl(ShippingOrderDetail dtl, EntityList<PackingLabelEx> labels)
        {
        }
        /// <summary>
        ///  验证提交的序列号是否有效
        /// </summary>
        /// <param name="submitDataList"></param>
        /// <param name="assignList"></param>
        /// <returns></returns>
        private EntityList<ShippingOrderSn> PickValidateSubmitSOSn(List<SubmitPickingTaskData> submitDataList, EntityList<ShippingOrderAssign> assignList)
        {
            EntityList<ShippingOrderSn> shippingOrderSnList = new EntityList<ShippingOrderSn>();

            // Caches item stock data per item id so each item is fetched once per call; a null
            // result is cached too and is not fetched again.
            Dictionary<double, ItemStockData> itemStockDataDic = new Dictionary<double, ItemStockData>();
            submitDataList.ForEach(p =>
            {
                var shippingOrderDetail = RF.GetById<ShippingOrderDetail>(p.BillDtlId);
                var lotLpnOnhand = RF.GetById<LotLpnOnhand>(p.LotLpnOnhandId);
                // The assignment must match both this detail and the row's task source id.
                var shippingOrderAssign = assignList.FirstOrDefault(c => c.ShippingOrderDetailId == shippingOrderDetail.Id && c.Id == p.TaskSourceId);
                ItemStockData itemStockData = null;
                if (!itemStockDataDic.ContainsKey(shippingOrderDetail.ItemId))
                {
                    itemStockData = Resolve<ItemExtController>().GetItemStockData(shippingOrderDetail.ItemId);
                    itemStockDataDic.Add(shippingOrderDetail.ItemId, itemStockData);
                }
                else
                    itemStockData = itemStockDataDic[shippingOrderDetail.ItemId];
                //判断是否一序一供
                var isSnOne = itemStockData != null && itemStockData.CheckIsLocation();
                // Submitted serial numbers are validated by ValidSubmitSnData together with the
                // isSnOne flag, and the resulting records are accumulated.
                if (p.SNList != null && p.SNList.Count > 0)
                {
                    shippingOrderSnList.AddRange(ValidSubmitSnData(p, lotLpnOnhand, shippingOrderDetail, shippingOrderAssign, isSnOne));
                }
                else
                {
                    // With no serials submitted and an item whose stock data reports
                    // CheckIsLocation true, the detail must already have serial records; a count
                    // of 0 throws.
                    if (isSnOne)
                    {
                        int count = Resolve<ShippingOrderService>().GetShippingOrderSnListCount(p.BillDtlId);
                        if (count == 0)
                            throw new ValidationException("物料序列号管理是位置跟踪模式必须有序列号数据".L10N());
                    }
                }
            });
            // Empty when no row submits serial numbers.
            return shippingOrderSnList;
        }
    }
}
