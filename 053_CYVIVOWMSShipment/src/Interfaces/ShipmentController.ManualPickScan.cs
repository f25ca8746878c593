/*
 * Turns manual-pick scans into screen data and checks manual-pick submissions for shipping orders.
 * A scanned keyword is resolved either as a packing label, which is expanded into per-label rows
 * with lot, location and stock state, or as a storage location; each resolver marks the shared
 * scan result with a scan type. The order loader builds the header and then hands the same result
 * object to detail and assignment helpers. The two private validators check a submission's ids,
 * serial states and target LPNs, then the source and target locations row by row against each
 * order line's appointed area, location and LPN.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages.Packages;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.WMS.Labels;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// Fills scanData with one row per label in the resolved stack and sets ScanType to 2; when
        /// the keyword matches no packing label, scanData is left unchanged. An appointed lot or
        /// unavailable stock throws and stops the whole scan.
        /// </summary>
        public virtual void GetPackingLabel(double warehouseId, string keyWord, MunualPickScanData scanData, bool isAutoUnBind, List<double> soDtlIds, bool IsSupplier)
        {
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            List<ScanLabelData> datas = null;
            var label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(keyWord, true, new EagerLoadOptions().LoadWithViewProperty());
            if (label != null)
            {
                var wehouseExt = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseId);
                EntityList<PackingLabelEx> pLStack = new EntityList<PackingLabelEx>();
                // Without auto-unbinding, the scanned label is always expanded to its lowest-level
                // labels. With auto-unbinding, a bulk label stands for itself and a pallet is
                // expanded. Any other unit type leaves the stack empty, so no rows are produced.
                if (!isAutoUnBind) 
                {
                    pLStack = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(label.No, new EagerLoadOptions().LoadWithViewProperty());
                }
                else
                {
                    if (label.PackageUnitType == PackageUnitType.None) pLStack.Add(label);//散货自动拆框
                    else if (label.PackageUnitType == PackageUnitType.Pallet) pLStack = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(label.No, new EagerLoadOptions().LoadWithViewProperty());//整体拆散
                }
                // Validation runs on the final stack, after the unbinding choice, so it sees
                // exactly the labels that will become rows.
                VailidateLable(label, pLStack, wehouseExt.IsSameOnhand, isAutoUnBind);
                List<LabelSnLocationData> labelSns = null;
                Dictionary<double, StorageLocation> locDic = new Dictionary<double, StorageLocation>();
                // Serial data and locations are loaded only when some label is sequence-tracked.
                // Otherwise labelSns stays null and every row takes the wildcard branch below.
                if (pLStack.Any(p => p.IsSequence))
                {
                    var noList = pLStack.Select(p => p.No).ToList();
                    labelSns = labelSnService.GetLabelSnLocationDatas(noList);
                    ValidatePackingLabelSns(labelSns, noList, warehouseId, label.No, wehouseExt.IsSameOnhand);
                    // Only positive location ids are kept and de-duplicated, so each location is
                    // fetched once. When none remain, locDic stays empty and rows get no LocCode.
                    var locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
                    if (locIds.Any())
                    {
                        locDic = warehouseController.GetStorageLocations(locIds).ToDictionary(p => p.Id);
                    }
                }

                // The appointed lot is eager-loaded so the per-label lot check below can read its
                // Code without another query per label.
                var soDtls = Query<ShippingOrderDetail>().Where(p => soDtlIds.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWith(ShippingOrderDetailBase.AppointLotProperty));

                datas = new List<ScanLabelData>();
                pLStack.ForEach(p =>
                {
                    // Order lines are matched by item only, and the first line with that item
                    // wins. A label whose item has no line, or whose line has no appointed lot,
                    // skips the lot check.
                    var dtl = soDtls.FirstOrDefault(s => s.ItemId == p.ItemId);
                    if (dtl?.AppointLot != null && p.Lot != dtl.AppointLot.Code)
                    {
                        throw new ValidationException("批次[{0}]不是单据行[{1}]指定批次".L10nFormat(p.Lot, dtl.LineNo));
                    }

                    ScanLabelData scanLabelData = new ScanLabelData();
                    scanLabelData.Id = p.Id;
                    scanLabelData.No = p.No;
                    // ScanNo keeps the number the user scanned, even when the row describes a
                    // lower-level label under it.
                    scanLabelData.ScanNo = label.No;
                    scanLabelData.ItemId = p.ItemId;
                    scanLabelData.ItemCode = p.ItemCode;
                    scanLabelData.ItemName = p.ItemName;
                    scanLabelData.Lot = p.Lot;
                    scanLabelData.ItemExtProp = p.ItemExtProp;
                    scanLabelData.ItemExtPropName = p.ItemExtPropName;
                    scanLabelData.Qty = p.Qty;
                    // Value on these nullable ids throws if the label has no package rule or
                    // packing type.
                    scanLabelData.ItemPackageRuleId = p.ItemPackageRuleId.Value;
                    scanLabelData.PackingTypeId = p.PackingTypeId.Value;
                    scanLabelData.ItemUnitName = p.ItemUnitName;
                    scanLabelData.ItemManager = p.ItemManagerName;
                    scanLabelData.ItemSpecificationModel = p.ItemSpecificationModel;
                    scanLabelData.LotAtt08 = p.LotAtt08;
                    scanLabelData.SaleOrderNo = p.LotAtt09;

                    // Serial rows take their location, LPN, storer, project, task and stock state
                    // from the serial record whose Sn equals the label number.
                    if (p.IsSequence && labelSns != null)
                    {
                        var sn = labelSns.FirstOrDefault(s => s.Sn == p.No);
                        // For supplier scans, the availability check and the wait-in location
                        // check below are skipped.
                        if (!IsSupplier)
                        {
                            if (sn.OnhandState == OnhandState.NotAvailable) throw new ValidationException("无库存可用".L10N());
                        }
                        scanLabelData.LocId = sn.StorageLocationId;

                        StorageLocation loc;
                        // A location code is set only when the location was found in locDic; LocId
                        // is copied regardless.
                        if (sn.StorageLocationId.HasValue && locDic.TryGetValue(sn.StorageLocationId.Value, out loc))
                        {
                            scanLabelData.LocCode = loc.Code;
                            if (!IsSupplier)
                            {
                                if (loc.LibraryType == LibraryType.WaitIn) throw new ValidationException("不允许拣货请先入库！".L10N());//待入库库的库存不允许拣货
                            }
                        }
                        scanLabelData.Lpn = sn.Lpn;
                        scanLabelData.StorerCode = sn.StorerCode;
                        scanLabelData.ProjectNo = sn.ProjectNo;
                        scanLabelData.TaskNo = sn.TaskNo;
                        scanLabelData.OnhandState = sn.OnhandState.ToLabel();
                    }
                    else
                    {
                        // Labels without serial data get "*" for storer, project and task and are
                        // shown as available.
                        scanLabelData.StorerCode = "*";
                        scanLabelData.ProjectNo = "*";
                        scanLabelData.TaskNo = "*";
                        scanLabelData.OnhandState = OnhandState.Available.ToLabel();
                    }
                    datas.Add(scanLabelData);
                });

                // The list is replaced, not appended to, so an earlier scan's rows do not carry
                // over.
                scanData.LabelDatas = new List<ScanLabelData>();
                scanData.LabelDatas.AddRange(datas);
                scanData.ScanType = 2;
            }
        }

        /// <summary>
        /// Resolves the keyword as a location in the warehouse. A disabled or frozen location
        /// throws; a found one sets ScanType to 1; no match leaves scanData unchanged.
        /// </summary>
        public virtual void GetLoc(double warehouseId, string keyWord, MunualPickScanData scanData)
        {
            var loc = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocation(warehouseId, keyWord);
            if (loc != null)
            {
                if (loc.State == Domain.State.Disabled)
                {
                    throw new ValidationException("库位已禁用".L10N());
                }
                if (loc.IsFrozen)
                {
                    throw new ValidationException("库位已冻结".L10N());
                }
                ScanLocData scanLocData = new ScanLocData();
                scanLocData.Code = keyWord;
                scanLocData.Name = keyWord;
                scanData.ScanType = 1;
            }
        }

        /// <summary>
        /// Builds the manual-pick view of a shipping order. Details with nothing left to pick cause
        /// an exception rather than an empty result.
        /// </summary>
        public virtual MunualPickOrderData GetPickingOrderData(double warehouseId, string soNo)
        {
            MunualPickOrderData soData = new MunualPickOrderData();
            var dtls = AppRuntime.Service.Resolve<ShippingOrderService>().GetManualOrderDetail(warehouseId, soNo);
            if (!dtls.Any())
            {
                throw new ValidationException("发运单不存在可拣货明细".L10N());
            }
            // The order header is read from the first detail, since the loaded details all reach
            // the order through their ShippingOrder property.
            var so = dtls.FirstOrDefault().ShippingOrder;
            PickingOrderData order = new PickingOrderData();
            order.ShippingOrderId = so.Id;
            order.No = so.No;
            order.OrderType = so.OrderType.ToLabel();
            var function = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(so.OrderType);
            if (function != null)
            {
                order.IsAllowOut = function.IsAllowOut;
            }
            // The display name is checked in a fixed order: supplier first, then customer, then
            // enterprise. An order with none of them keeps the default name.
            if (so.SupplierId.HasValue)
            {
                order.Name = so.Supplier.Name;
            }
            else if (so.CustomerId.HasValue)
            {
                order.Name = so.Customer.Name;
            }
            else if (so.EnterpriseId.HasValue)
            {
                order.Name = so.Enterprise.Name;
            }
            soData.ShippingOrder = order;

            var itemIds = dtls.Select(p => p.ItemId).ToList();
            // Stock data is fetched once for all detail items and passed to the helper, which
            // avoids one lookup per line.
            var invs = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds);
            GetPickingOrderDtlExtData(so, dtls, invs, ref soData);
            GetPickingOrderAssignExtData(so, dtls, ref soData);
            return soData;
        }

        /// <summary>
        /// Checks a submission before any stock moves. Each failure throws a ValidationException,
        /// and the first failing check ends validation.
        /// </summary>
        private void ValidateSubmit(List<SubmitMunualPickData> datas)
        {
            if (datas.Any(p => p.SoId <= 0))
            {
                throw new ValidationException("提交数据异常,单据ID为空".L10N());
            }
            if (datas.Any(p => p.SoDtlId <= 0))
            {
                throw new ValidationException("提交数据异常,单据明细ID为空".L10N());
            }
            // Every onhand row needs both a pick (source) location code and a staging (target)
            // location code; ValidateLoc relies on these codes to find locations.
            if (datas.SelectMany(p => p.Onhands).Any(p => string.IsNullOrEmpty(p.SourceLocCode) || string.IsNullOrEmpty(p.TargetLocCode)))
            {
                throw new ValidationException("拣货库位或集货库位不可为空！".L10N());
            }
            List<SubmitScanLabelData> querySnDataList = new List<SubmitScanLabelData>();
            // The serial lists of all submitted lines are flattened, so the state check below runs
            // once for the whole submission.
            var labelDatas = datas.Select(w => w.Sns).ToList();
            labelDatas.ForEach(w => querySnDataList.AddRange(w));

            var noList = querySnDataList.Select(p => p.No).Distinct().ToList();

            // The number list is queried in chunks through SplitContains. Any serial under these
            // labels that is already out-of-storage blocks the whole submit, and the message
            // lists every offending label.
            var noDataList = noList.SplitContains(sns =>
            {
                return Query<PackingLabelSn>().Join<PackingLabelEx>((x, y) => x.PackingLabelId == y.Id && sns.Contains(y.No) && x.SNState == SNState.OutStoraged)
                    .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });
            if (noDataList.Count > 0)
            {
                var noDataLabels = noDataList.Select(p => p.PackingLabelNo).ToList();
                var strLabels = string.Join(",", noDataLabels);
                throw new ValidationException("标签条码【{0}】为非入库状态，不允许提交！".L10nFormat(strLabels));
            }
            var pileService = AppRuntime.Service.Resolve<PileController>();
            // Empty target LPNs and the "*" wildcard are left out, so only real pile numbers are
            // checked in the batch pile validation.
            var targetLpns = datas.SelectMany(p => p.Onhands.Where(q => q.TargetLpn.IsNotEmpty() && q.TargetLpn != "*").Select(q => q.TargetLpn).Distinct().ToList()).ToList();
            pileService.ValidateBatchPileData(targetLpns);
        }

        /// <summary>
        /// Loads every location named in the onhand rows and returns them so the caller can reuse
        /// them. It throws on the first rule that a location or row breaks.
        /// </summary>
        private EntityList<StorageLocation> ValidateLoc(double warehouseId, List<ShippingOrderDetail> dtls, List<SubmitOnhandData> onhandDatas)
        {
            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            List<string> sourceLocCodes = onhandDatas.Select(p => p.SourceLocCode).Distinct().ToList();
            List<string> targetLocCodes = onhandDatas.Select(p => p.TargetLocCode).Distinct().ToList();
            // Source and target codes are merged into one distinct list, so a location used as
            // both is fetched once.
            var locCodes = sourceLocCodes.Union(targetLocCodes).Distinct().ToList();
            var locs = warehouseController.GetEffectiveLocations(warehouseId, locCodes);

            // A count mismatch means some codes did not resolve to an effective location. For
            // example, codes A, B and C with only A and C found reports B as missing.
            if (locCodes.Count != locs.Count)
            {
                var noExistCodes = locCodes.Except(locs.Select(t => t.Code).Distinct().ToList());
                throw new ValidationException("库位[{0}]不存在".FormatArgs(string.Join(",", noExistCodes)));
            }

            // A location counts as frozen when it, its area or its warehouse is frozen. The
            // message lists all such locations at once.
            if (locs.Any(p => p.IsFrozen == true || p.Area.IsFrozen == true || p.Warehouse.IsFrozen == true))
            {
                var freezeLocCodes = locs.Where(p => p.IsFrozen == true || p.Area.IsFrozen == true || p.Warehouse.IsFrozen == true).Select(p => p.Code).ToList();
                throw new ValidationException("库位[{0}]已经冻结！".L10nFormat(string.Join(",", freezeLocCodes)));
            }
            if (locs.Any(p => p.State == State.Disabled))
            {
                var disabledLocCodes = locs.Where(p => p.State == State.Disabled).Select(p => p.Code).ToList();
                throw new ValidationException("库位[{0}]已经禁用！".L10nFormat(string.Join(",", disabledLocCodes)));
            }

            // Operation settings are loaded only for target locations, since only targets must be
            // shipping staging locations.
            var locIds = locs.Where(p => targetLocCodes.Contains(p.Code)).Select(p => p.Id).Distinct().ToList();
            var locOpers = warehouseController.GetStorageLocationOperations(locIds);
            foreach (var onhandData in onhandDatas)
            {
                var sourceLoc = locs.FirstOrDefault(p => p.Code == onhandData.SourceLocCode);
                var targetLoc = locs.FirstOrDefault(p => p.Code == onhandData.TargetLocCode);

                // The row is matched to its order line by SoDtlId, and the line's appointed area,
                // location and LPN are checked against that row.
                var dtl = dtls.FirstOrDefault(p => p.Id == onhandData.SoDtlId);                
                if (dtl.AppointStorageAreaId.HasValue && sourceLoc.AreaId != dtl.AppointStorageAreaId.Value)
                {
                    throw new ValidationException("库位[{0}]不是单据行[{1}]指定库区的库位".L10nFormat(onhandData.SourceLocCode, dtl.LineNo));
                }
                if (dtl.AppointStorageLocationId.HasValue && sourceLoc.Id != dtl.AppointStorageLocationId.Value)
                {
                    throw new ValidationException("库位[{0}]不是单据行[{1}]指定库位".L10nFormat(onhandData.SourceLocCode, dtl.LineNo));
                }
                // A target location needs an operation record with IsFocus set. A missing record
                // and an unset flag give the same message.
                var locOper = locOpers.FirstOrDefault(p => p.StorageLocationId == targetLoc.Id);
                if (locOper == null)
                {
                    throw new ValidationException("目标库位[{0}]不是发货暂存库位!".L10nFormat(onhandData.TargetLocCode));
                }
                if (!locOper.IsFocus)
                {
                    throw new ValidationException("目标库位[{0}]不是发货暂存库位!".L10nFormat(onhandData.TargetLocCode));
                }
                // The LPN check applies only when the line appoints an LPN; otherwise any source
                // LPN is accepted.
                if (!string.IsNullOrEmpty(dtl.AppointLpn) && dtl.AppointLpn != onhandData.SourceLpn)
                {
                    throw new ValidationException("确认源LPN[{0}]不是单据行[{1}]指定LPN".L10nFormat(onhandData.SourceLpn, dtl.LineNo));
                }
            }

            return locs;
        }
    }
}
