using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Inv;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Interfaces
{
    /// <summary>
    /// 通用控制器
    /// </summary>
    public class WmsCommonController : DomainController
    {
        #region 数据转化

        /// <summary>
        /// Fills stock position fields only for sequence labels and only when a serial location
        /// record exists; otherwise the fields keep whatever the caller set.
        /// </summary>
        private void SetLabelSnData(PackingLabelEx label, AutoScanData data)
        {
            if (label.IsSequence)
            {
                var labelSn = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationViewDataByLabelId(label.Id);
                if (labelSn != null)
                {
                    data.LocCode = labelSn.LocationCode;
                    data.Lpn = labelSn.Lpn;
                    data.WarehouseCode = labelSn.WarehouseCode;
                    data.StorerCode = labelSn.StorerCode;
                    data.ProjectNo = labelSn.ProjectNo;
                    data.TaskNo = labelSn.TaskNo;
                    data.OnhandState = labelSn.OnhandState.ToLabel();
                }
            }
        }

        /// <summary>
        /// Builds the label result (Type 2) and throws for a scrapped label before any field is
        /// copied, so callers never get partial data for it.
        /// </summary>
        private AutoScanData GetLabelData(PackingLabelEx label)
        {
            AutoScanData data = new AutoScanData();
            if (label.IsScrapped)
                throw new ValidationException("标签已报废".L10N());
            // Code carries the item code, not the scanned label number, so the client keys on the
            // item.
            data.Code = label.ItemCode;
            data.ItemId = label.ItemId;
            data.ItemCode = label.ItemCode;
            data.ItemName = label.ItemName;
            data.ItemExtPropName = label.ItemExtPropName;
            data.ItemExtProp = label.ItemExtProp;
            data.ItemSpecificationModel = label.ItemSpecificationModel;
            // Item is dereferenced without a null check; only ItemManager is guarded.
            data.ItemManager = label.Item.ItemManager?.Name;
            data.Type = 2;
            data.LotCode = label.Lot;
            data.ProductionDate = label.ProductionDate;
            data.InvalidDate = label.InvalidDate;
            data.CollectTime = label.CollectTime;
            data.ProductBatch = label.ProductBatch;
            data.LotAtt05 = label.LotAtt05;
            data.LotAtt06 = label.LotAtt06;
            data.LotAtt07 = label.LotAtt07;
            data.LotAtt08 = label.LotAtt08;
            data.LotAtt09 = label.LotAtt09;
            data.LotAtt10 = label.LotAtt10;
            data.LotAtt11 = label.LotAtt11;
            data.LotAtt12 = label.LotAtt12;
            data.IsMix = label.IsMixPacking;
            data.Qty = label.Qty;
            // Runs last so serial location data can overwrite LotCode-independent fields such as
            // LocCode and Lpn set earlier.
            SetLabelSnData(label, data);
            return data;
        }

        #endregion

        /// <summary>
        /// Resolves a scanned code by trying, in order: location, LPN, label, item, project, owner,
        /// task number, batch. The first match wins, so a code valid as both a location and an item
        /// is always reported as a location; reordering changes results.
        /// </summary>
        [ApiService("扫描识别:LPN/库位/物料/标签")]
        [return: ApiReturn("返回扫描识别信息：AutoScanData")]
        public virtual AutoScanData GetAutoScanForInv([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描识别")] string keyWord, [ApiParameter("是否校验立库库位")] bool isLiku)
        {
            AutoScanData data = new AutoScanData();
            var location = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocation(warehouseId, keyWord);
            if (location != null)
            {
                // Disabled is checked before frozen, so a location that is both reports the
                // disabled message.
                if (location.State == State.Disabled)
                    throw new ValidationException("库位已禁用".L10N());

                if (location.IsFrozen)
                    throw new ValidationException("库位已冻结".L10N());

                // The manual-shelving check applies only when isLiku is true; other callers accept
                // any enabled, unfrozen location.
                if (isLiku && !location.IsAllowManualGrounding)
                    throw new ValidationException("库区不允许人工上架".L10N());

                data.Id = location.Id;
                data.Code = keyWord;
                data.LocCode = keyWord;
                // Type codes: 0 location, 1 LPN, 2 label, 3 item, 4 project, 5 owner, 6 task
                // number, 7 batch.
                data.Type = 0;
                return data;
            }
            var lpnList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotOnhandForAutoScan(warehouseId, lpnQ => lpnQ.Where(p => p.Lpn == keyWord));
            if (lpnList.Count > 0)
            {
                // Passes if at least one onhand row allows manual shelving, yet the location
                // reported below comes from the first row, which may be one that does not.
                if (!lpnList.Any(f => f.IsAllowManualGrounding))
                    throw new ValidationException("查询到LPN的库存，但库存库位不允许人工上架".L10N());

                data.LocCode = lpnList.FirstOrDefault().StorageLocationCode;
                data.LocId = lpnList.FirstOrDefault().StorageLocationId;
                data.Code = keyWord;
                data.Lpn = keyWord;
                data.Type = 1;
                return data;
            }
            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(keyWord, true, new EagerLoadOptions().LoadWithViewProperty());

            if (label != null)
            {
                // Replaces the fresh instance, so nothing set on the earlier data object survives
                // into the label result.
                data = GetLabelData(label);
                return data;
            }

            var item = AppRuntime.Service.Resolve<ItemController>().GetItems(new List<string>() { keyWord }, new EagerLoadOptions().LoadWithViewProperty()).FirstOrDefault();
            if (item != null)
            {
                data.Code = keyWord;
                data.ItemCode = keyWord;
                data.ItemName = item.Name;
                data.ItemManager = item.ItemManagerName;
                data.ItemSpecificationModel = item.SpecificationModel;
                data.Type = 3;
                return data;
            }
            // Only projects in Valid state match; an invalid project code falls through to the
            // later lookups.
            var project = this.Query<Common.ProjectMaintain>().Where(p => p.Code == keyWord && p.State == State.Valid).FirstOrDefault();
            if (project != null)
            {
                data.Code = keyWord;
                data.ProjectNo = keyWord;
                data.Type = 4;
                return data;
            }
            // Owners are looked up among customers of type Employee only.
            var customer = AppRuntime.Service.Resolve<CYVIVO.CSM.Customers.CustomerController>().GetCustomer(CSM.Customers.CustomerType.Employee, keyWord, null).FirstOrDefault();
            if (customer != null)
            {
                data.Code = keyWord;
                data.StorerCode = keyWord;
                data.Type = 5;
                return data;
            }
            var taskNo = this.Query<Common.TaskNoMaintain>().Where(p => p.Code == keyWord).FirstOrDefault();
            if (taskNo != null)
            {
                data.Code = keyWord;
                data.TaskNo = keyWord;
                data.Type = 6;
                return data;
            }
            var taskNoLot = this.Query<CYVIVO.Inventory.Commom.Lot>().Where(p => p.Code == keyWord).FirstOrDefault();
            if (taskNoLot != null)
            {
                data.Code = keyWord;
                data.LotCode = keyWord;
                data.Type = 7;
                return data;
            }
            // Reached only when none of the eight lookups matched.
            throw new ValidationException("扫描的序列号/库位不存在或序列号已作废!");
        }

        /// <summary>
        /// Narrower lookup than GetAutoScanForInv: location, LPN, label, item only, with no
        /// warehouse filter, and the manual-shelving check is always applied.
        /// </summary>
        [ApiService("扫描识别:LPN/库位/物料/标签")]
        [return: ApiReturn("返回扫描识别信息：AutoScanData")]
        public virtual AutoScanData GetAutoScanField([ApiParameter("扫描识别")] string scanNo)
        {
            AutoScanData data = new AutoScanData();
            // Locations are searched across all warehouses, so the first match may belong to any
            // of them when codes repeat.
            var locations = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(new List<string>() { scanNo }, null);
            if (locations.Any())
            {
                data.Code = scanNo;
                data.LocCode = scanNo;
                data.Type = 0;
                var location = locations.First();
                if (location.IsFrozen || location.State == State.Disabled)
                    throw new ValidationException("库位已禁用或已冻结".L10N());

                if (!location.IsAllowManualGrounding)
                    throw new ValidationException("库位不允许人工上架".L10N());

                // Virtual locations are rejected after the state checks, so a disabled virtual
                // location reports the disabled message instead.
                if (location.LibraryType == LibraryType.VirtualLibrary)
                {
                    throw new ValidationException("出库必须扫描实体库位".L10N());
                }
                data.IsLiKu = locations.First().IsAutomatedStorage;
                data.IsTempLoc = locations.First().IsTemporary;
                return data;
            }
            var lpnList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnHands(new List<string>() { scanNo });
            if (lpnList.Count > 0)
            {
                // As in GetAutoScanForInv, one onhand row allowing manual shelving is enough to
                // accept the LPN.
                if (!lpnList.Any(f => f.IsAllowManualGrounding))
                    throw new ValidationException("查询到LPN的库存，但库存库位不允许人工上架".L10N());
                data.Code = scanNo;
                data.Lpn = scanNo;
                data.Type = 1;
                return data;
            }
            // Unlike GetLabelData, this copies ItemUnitName but not ItemExtProp, specification
            // model or manager.
            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(scanNo, true, new EagerLoadOptions().LoadWithViewProperty());
            if (label != null)
            {
                if (label.IsScrapped)
                    throw new ValidationException("标签已报废".L10N());
                data.Code = label.ItemCode;
                data.ItemId = label.ItemId;
                data.ItemCode = label.ItemCode;
                data.ItemName = label.ItemName;
                data.ItemUnitName = label.ItemUnitName;
                data.ItemExtPropName = label.ItemExtPropName;
                data.Type = 2;
                data.LotCode = label.Lot;
                data.ProductionDate = label.ProductionDate;
                data.InvalidDate = label.InvalidDate;
                data.CollectTime = label.CollectTime;
                data.ProductBatch = label.ProductBatch;
                data.LotAtt05 = label.LotAtt05;
                data.LotAtt06 = label.LotAtt06;
                data.LotAtt07 = label.LotAtt07;
                data.LotAtt08 = label.LotAtt08;
                data.LotAtt09 = label.LotAtt09;
                data.LotAtt10 = label.LotAtt10;
                data.LotAtt11 = label.LotAtt11;
                data.LotAtt12 = label.LotAtt12;
                data.IsMix = label.IsMixPacking;
                data.Qty = label.Qty;
                SetLabelSnData(label, data);

                return data;
            }
            var item = AppRuntime.Service.Resolve<ItemController>().GetItems(new List<string>() { scanNo }, null).FirstOrDefault();
            if (item != null)
            {
                data.Code = scanNo;
                data.ItemCode = scanNo;
                data.Type = 3;
                return data;
            }
            throw new ValidationException("扫描的序列号/库位不存在，或序列号已作废!");
        }

        /// <summary>
        /// Expands a top-level, single-item label into its lowest-level labels and returns one row
        /// each with its serial stock position. Throws if the label is missing, nested under a
        /// parent, or mixed.
        /// </summary>
        [ApiService("扫描标签:标签条码")]
        [return: ApiReturn("返回标签列表：List<LpnData>")]
        public virtual List<LpnData> GetScanNoDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("扫描标签")] string scanNo)
        {
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var datas = new List<LpnData>();
            var labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(scanNo, false);
            if (labelBaseData == null)
                throw new ValidationException("标签:[{0}]不存在或已作废".L10nFormat(scanNo));
            // A label with a parent package must be scanned through that parent.
            if (labelBaseData.PackageNo.IsNotEmpty())
                throw new ValidationException("标签:[{0}]存在上级条码:[{1}]".L10nFormat(scanNo, labelBaseData.PackageNo));
            if (labelBaseData.IsMixPacking)
                throw new ValidationException("标签:[{0}]为混包标签,无法操作".L10nFormat(labelBaseData.No));
            var labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelEagerDatas(scanNo);
            // One scrapped child rejects the whole scan rather than skipping that child.
            if (labels.Any(p => p.IsScrapped))
                throw new ValidationException("扫描标签:[{0}]的最底层条码存在已作废条码".L10nFormat(scanNo));
            var sns = labels.Select(p => p.No).Distinct().ToList();
            var labelSns = labelSnService.GetLabelSnLocationDatas(sns, null);
            // Item is taken from the first child only; this relies on the mixed-label check above,
            // and throws if the label has no children or no item id.
            var itemId = labels.FirstOrDefault().ItemId;
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemId.Value, null);
            // The serial state checks apply only to serial-numbered items; other items return rows
            // with null stock fields when no serial record exists.
            if (itemStockData != null && itemStockData.IsSerialNumber == true)
            {
                if (!labelSns.Any())
                    throw new ValidationException("扫描标签:[{0}]的最底层条码不存在序列号状态表".L10nFormat(scanNo));
                // Every child must be in storage and in the given warehouse; one failure rejects
                // the whole label.
                if (labelSns.Any(p => p.SNState != SNState.InStorage))
                    throw new ValidationException("扫描标签:[{0}]的最底层条码不是入库状态".L10nFormat(scanNo));
                if (labelSns.Any(p => p.WarehouseId != warehouseId))
                    throw new ValidationException("扫描标签:[{0}]的最底层条码不是当前登录仓库的".L10nFormat(scanNo));
                // Combined serial labels must also have no packing assignment before they can be
                // used.
                if (itemStockData.SerialModel == SerialModel.CombinedSn)
                {
                    var count = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingAssignCount(scanNo);
                    if (count > 0)
                        throw new ValidationException("扫描标签:[{0}]存在包装分配表".L10nFormat(scanNo));
                    ValidWhReturnInspData(new List<string>() { scanNo });
                }
            }
            // Null or zero location ids are skipped, so those rows get a null LocCode and LocId 0.
            var locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
            Dictionary<double, EntityBaseData> locDic = new Dictionary<double, EntityBaseData>();
            if (locIds.Any())
            {
                locDic = AppRuntime.Service.Resolve<WarehouseController>().GetLocationBaseDataDic(locIds);
            }
            labels.ForEach(p =>
            {
                // Matches a child to its serial record by label number; if there are several, the
                // first one is used.
                var data = labelSns.FirstOrDefault(t => t.Sn == p.No);
                EntityBaseData location = null;
                if (data?.StorageLocationId > 0)
                {
                    // A location id missing from the dictionary leaves location null instead of
                    // throwing.
                    locDic.TryGetValue(data.StorageLocationId.Value, out location);
                }
                int? onhandState = null;
                if (data != null)
                    onhandState = (int)data.OnhandState;
                datas.Add(new LpnData
                {
                    Id = p.Id,
                    AsnNo = p.AsnNo,
                    ScanNo = scanNo,
                    ItemId = p.ItemId.GetValueOrDefault(),
                    ItemCode = p.ItemCode,
                    ItemName = p.ItemName,
                    ItemExtProp = p.ItemExtProp,
                    ItemExtPropName = p.ItemExtPropName,
                    ItemUnit = p.ItemUnitName,
                    No = p.No,
                    SpecificationModel = p.ItemSpecificationModel,
                    Lot = p.Lot,
                    IsSequence = p.IsSequence,
                    IsLocation = (itemStockData != null && itemStockData.IsSerialNumber == true && itemStockData.SerialModel == SerialModel.CombinedSn),
                    LocCode = location?.Code,
                    LocId = data?.StorageLocationId ?? 0,
                    Lpn = data?.Lpn,
                    OnhandState = onhandState,
                    Qty = p.Qty,
                    StorerCode = data?.StorerCode,
                    ProjectNo = data?.ProjectNo,
                    TaskNo = data?.TaskNo,
                });
            });
            return datas;
        }

        [ApiService("获取仓库配置项")]
        [return: ApiReturn("仓库配置项")]
        public virtual WareHouseExt GetWarehouseExt(double warehouseId)
        {
            return AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseId);
        }


        /// <summary>
        /// WH退检校验数据
        /// </summary>
        /// <param name="pkgNos"></param>
        public virtual void ValidWhReturnInspData(List<string> pkgNos)
        {
        }


        /// <summary>
        /// 获取流程任务详情
        /// </summary>
        /// <param name="OrderNo"></param>
        /// <param name="OrderType"></param>
        /// <returns></returns>
        [ApiService("获取流程任务详情")]
        [return: ApiReturn("获取流程任务详情")]
        public virtual List<List<ProcessLableData>> GetProcessDetailLable(string OrderNo, OrderType OrderType)
        {
            var data = GetProcessDetailByOrderType(OrderNo, OrderType);

            return data;
        }


        //根据单据类型获取流程任务
        private List<List<ProcessLableData>> GetProcessDetailByOrderType(string OrderNo, OrderType OrderType)
        {
            var data = new List<List<ProcessLableData>>();
            if (OrderType == OrderType.AdjustOrder)
            {
                data = GetProcessDetailByAdjust(OrderNo);
            }
            return data;
        }

        //从库存调整单获取流程任务详情
        private List<List<ProcessLableData>> GetProcessDetailByAdjust(string OrderNo)
        {
            var data = AppRuntime.Service.Resolve<IProcessOrderDetail>().GetOrderDetailByAdjust(OrderNo);

            return data;
        }
    }
}
