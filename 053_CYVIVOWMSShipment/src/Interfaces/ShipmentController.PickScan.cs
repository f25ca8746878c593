/*
 * Handles handheld picking scans for shipping orders. A location scan lists candidate lot/LPN
 * onhand rows for a pick task. A label scan checks over-pick limits, serial-number state and
 * location, and the task's onhand row, then returns either label details or replacement package
 * numbers. A package replacement swaps package-to-order assignments when the order is picked by
 * package. Each pick call starts from the task loaded by id, whose item, extension property, bill
 * and source ids drive every later lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Core.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.WMS.Labels;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Items;
using LotOnhandState = CYVIVO.Inventory.Onhands.OnhandState;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    // 业务控制器(服务层)
    public partial class ShipmentController : DomainController, IShipmentService
    {
        #region 拣货操作

        /// <summary>
        /// Returns the onhand rows at the scanned location that the picker may take for this task.
        /// With pick-by-package orders this is only the assigned row; otherwise it is every row
        /// holding stock.
        /// </summary>
        [ApiService("标准拣货：扫描库位"), ApiReturn("返回扫描库存数据：PickScanLabelReturnData")]
        public virtual PickScanLabelReturnData PickScanLoc([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("库位编码")] string locCode,
            [ApiParameter("拣货库存Id")] double lotlononhandId, [ApiParameter("任务Id")] double taskId)
        {
            PickScanLabelReturnData rst = new PickScanLabelReturnData();
            
            // The task must carry an ItemId, since its Value is read directly and also used inside
            // the onhand filter below.
            TaskManagement taskData = RF.GetById<TaskManagement>(taskId);
            ItemStockData itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(taskData.ItemId.Value);
            // Matches item, extension property name and value, location code and Available state,
            // then materializes a list so the later filters run in memory.
            var onhands = AppRuntime.Service.Resolve<InvOnhandController>()
                .GetLotLpnOnhands(warehouseId, e => e.Where(p => p.ItemId == taskData.ItemId.Value &&
                p.ItemExtPropName == taskData.ItemExtPropName && p.StorageLocation.Code == locCode && p.ItemExtProp == taskData.ItemExtProp && p.State == LotOnhandState.Available))
                .ToList();

            // Batch-managed items keep only rows whose lot has LotAtt03 set; for example, three
            // rows with one null LotAtt03 leave two.
            if (itemStockData.IsBatch == true)
                onhands = onhands.Where(p => p.Lot.LotAtt03 != null).ToList();

            ShippingOrder shippingOrder = RF.GetById<ShippingOrder>(taskData.BillId);

            // 按包装分配
            if (shippingOrder.IsPickByPackage)
            {
                // For package-picked orders TaskSourceId points at the ShippingOrderAssign record.
                // Its LotLpnOnhandId must survive the filters above, or the scan fails; exactly
                // one row is returned.
                var shippOrderPackageAssign = RF.GetById<ShippingOrderAssign>(taskData.TaskSourceId);
                var scannedOnhand = onhands.FirstOrDefault(f => f.Id == shippOrderPackageAssign.LotLpnOnhandId);
                if (scannedOnhand == null)
                    throw new ValidationException("找到的库存中没有包含分配任务的库存".L10N());
                rst.LpnOnHandDatas.Add(new LpnOnHandData
                {
                    AllottedQty = scannedOnhand.AllottedQty,
                    AvailableQty = scannedOnhand.AvailableQty,
                    LotLpnOnhandId = scannedOnhand.Id
                });
            }
            else
            {

                // A row qualifies when allotted plus available is positive, so 0 allotted and 5
                // available passes but 0 and 0 does not. Here lotlononhandId only fills the error
                // message and does not filter.
                var avaOnhands = onhands.Where(f => (f.AllottedQty + f.AvailableQty) > 0);
                if (avaOnhands.Any() == false)
                    throw new ValidationException("不存在或可用数+分配数>0的库存".L10nFormat(lotlononhandId));

                avaOnhands.ForEach(p =>
                {
                    rst.LpnOnHandDatas.Add(new LpnOnHandData
                    {
                        AllottedQty = p.AllottedQty,
                        AvailableQty = p.AvailableQty,
                        LotLpnOnhandId = p.Id
                    });
                });
            }
            return rst;
        }

        [ApiService("标准拣货：扫描标签"), ApiReturn("返回扫描库存数据：PickScanLabelReturnData")]
        public virtual PickScanLabelReturnData PickScanLabel([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("库位编码")] string locCode,
            [ApiParameter("拣货库存Id")] double lotlononhandId, [ApiParameter("任务Id")] double taskId, [ApiParameter("标签")] string no,
            [ApiParameter("已扫描的数量")] decimal scanedQty = 0, bool isAutoUnBind = false)
        {
            // ScanNo echoes the scanned label so the caller can tie the response to its input,
            // including on the early return below.
            PickScanLabelReturnData labelScanData = new PickScanLabelReturnData
            {
                ScanNo = no
            };
            WarehouseController wareHouCon = AppRuntime.Service.Resolve<WarehouseController>();
            TaskManagement taskData = RF.GetById<TaskManagement>(taskId);
            // Location.Id from this lookup is later compared with serial-number rows and used in
            // every onhand condition.
            var Location = wareHouCon.GetStorageLocation(warehouseId, locCode); // 根据条码获取库位
            wareHouCon.ValidateLocationNotNull(locCode);

            //----- Start -----
            labelScanData.CanScanLabel = CheckShippingOrderSnData(taskData);
            if (!labelScanData.CanScanLabel)
                return labelScanData;

            var ship = AppRuntime.Service.Resolve<ShippingOrderController>();
            ship.CheckWarehouseReturnPcb(no);

            LabelBaseData labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(no);
            // The parent-label check is skipped when isAutoUnBind is true.
            if (!isAutoUnBind)
                ValidateNoParentLabel(labelBaseData, no);

            // Rejecting labels without an item guarantees labelBaseData.ItemId.Value below has a
            // value.
            if (!labelBaseData.ItemId.HasValue || labelBaseData.IsMixPacking)
                throw new ValidationException("不能扫描混包标签".L10N());

            ShippingOrderDetail shipDtl = RF.GetById<ShippingOrderDetail>(taskData.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());
            var labelList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(no, new EagerLoadOptions().LoadWithViewProperty());
            var itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(labelBaseData.ItemId.Value);
            //计算量的校验
            var soCtrl = AppRuntime.Service.Resolve<ShippingOrderService>();
            decimal allowOutCent = soCtrl.GetAllowOutQty(shipDtl.OrderType, shipDtl.ShippingWarehouseId, shipDtl.ItemId, shipDtl.ExpectQty); //计算超出量
            // Compares the already picked quantity plus this label plus earlier scans against
            // expected plus allowance. Example: ExpectQty 100, allowance 5, PickingQty 90, label
            // 10, scanned 6 gives 106 > 105. Only NoSplit items throw, reporting 16 against 15
            // remaining; other items pass the check.
            if (shipDtl.PickingQty + labelBaseData.Qty + scanedQty > shipDtl.ExpectQty + allowOutCent) //超出允出量
            {
                if (itemStockData.NoSplit)
                    throw new ValidationException("当前累计扫描数量[{0}]大于可拣货的数量[{1}]".L10nFormat(labelBaseData.Qty + scanedQty, shipDtl.ExpectQty + allowOutCent - shipDtl.PickingQty));
            }
            //-----  End  -----

            //sn效验
            //----- Start -----
            List<LabelSnLocationData> listLabelSn = new List<LabelSnLocationData>();
            // Serial items need at least one serial row across the lowest-level labels, and every
            // one of them must be in the AfterStockIn state.
            if (itemStockData != null && itemStockData.CheckIsSerialNumber())
            {
                List<double> listLabelIDs = labelList.Select(p => p.Id).Distinct().ToList();
                listLabelSn = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatasByLabelIds(listLabelIDs);

                if (!listLabelSn.Any() || listLabelSn.Any(p => p.SNState != SNState.AfterStockIn))
                    throw new ValidationException("扫描标签:[{0}]的最下级包装在序列号状态表不存在或不是入库状态".L10nFormat(no));

                // Location-managed serials must all sit on the scanned location. Then
                // CheckPackOnhandView fills ReplacePackageNos, which controls whether label
                // details are returned at the end.
                if (itemStockData.CheckIsLocation())
                {
                    if (listLabelSn.Any(f => f.StorageLocationId != Location.Id))
                        throw new ValidationException("扫描标签:[{0}]的最下级包装不在当前库位{1}".L10nFormat(no, locCode));

                    labelScanData.ReplacePackageNos = CheckPackOnhandView(taskData.BillNo, no);
                }
            }

            //------ End ------

            PackingLabelEx label = labelList.First();
            // First throws if no lowest-level label exists. labelSn stays null for non-serial
            // items because listLabelSn is empty for them.
            LabelSnLocationData labelSn = listLabelSn.FirstOrDefault(t => t.PackingLabelId == label.Id);

            // Non-serial items match item, lot, location and extension property, excluding
            // PendingShipment. Location-managed serials also match LPN, storer, project, task and
            // the exact onhand state from the serial row. Other serials match storer, project and
            // task but not LPN. A serial item whose first label has no serial row adds no
            // condition.
            var onhands = AppRuntime.Service.Resolve<InvOnhandController>()
                .GetLotLpnOnhands(warehouseId, e =>
                {
                    if (itemStockData == null || !itemStockData.CheckIsSerialNumber())
                    {
                        e.Where(p => p.ItemId == label.ItemId.Value && p.LotCode == label.Lot && p.StorageLocationId == Location.Id && p.ItemExtProp == label.ItemExtProp && p.State != LotOnhandState.PendingShipment);
                    }
                    if (itemStockData != null && itemStockData.CheckIsSerialNumber() && labelSn != null)
                    {
                        if (itemStockData.CheckIsLocation())
                        {
                            e.Where(p => p.ItemId == label.ItemId.Value && p.LotCode == label.Lot && p.StorageLocationId == Location.Id && p.ItemExtProp == label.ItemExtProp
                                && p.Lpn == labelSn.Lpn && p.StorerCode == labelSn.StorerCode && p.ProjectNo == labelSn.ProjectNo && p.TaskNo == labelSn.TaskNo && p.State == labelSn.OnhandState);
                        }
                        else
                        {
                            e.Where(p => p.ItemId == label.ItemId.Value && p.LotCode == label.Lot && p.StorageLocationId == Location.Id && p.ItemExtProp == label.ItemExtProp
                                && p.StorerCode == labelSn.StorerCode && p.ProjectNo == labelSn.ProjectNo && p.TaskNo == labelSn.TaskNo && p.State != LotOnhandState.PendingShipment);
                        }
                    }
                }).ToList();

            // The row the picker chose must be among the results and have a positive allotted plus
            // available quantity.
            if (onhands.Any(f => (f.AllottedQty + f.AvailableQty) > 0 && f.Id == lotlononhandId) == false)
                throw new ValidationException("找到的库存没有包含当前拣货库存".L10nFormat(lotlononhandId));

            // Label details are built only when no replacement packages were found; otherwise the
            // caller gets ReplacePackageNos and an empty PackingLabelDatas.
            if (labelScanData.ReplacePackageNos.Count == 0)
            {
                // Items are loaded once for all labels with a positive ItemId and keyed by id. A
                // label whose item is not found gets a null ItemCode.
                List<Items.Item> itemList = AppRuntime.Service.Resolve<ItemController>().GetItemList(labelList.Where(a => a.ItemId > 0).Select(a => a.ItemId.Value).Distinct().ToList());
                var itemDict = itemList.ToDictionary(k => k.Id, v => v);

                //查询label并将查询信息添加到labelData
                labelList.ForEach(id =>
                {
                    Items.Item item = SystemExtension.GetValue(itemDict, id.ItemId, (Items.Item)null);
                    PackingLabelData labelData = new PackingLabelData();
                    labelData.ItemCode = item?.Code;
                    labelData.ItemExtPropName = id.ItemExtPropName;
                    labelData.ItemId = id.ItemId.Value;
                    labelData.LabelId = id.Id;
                    labelData.LotCode = id.Lot;
                    labelData.No = id.No;
                    labelData.Qty = id.Qty;
                    labelData.ItemPackageRuleId = id.ItemPackageRuleId;
                    labelData.PackingTypeId = id.PackingTypeId;
                    // Called after the standard fields are filled, so an override can add to or
                    // replace them for each label.
                    SetPcbPickScanLabel(id, labelData);
                    labelScanData.PackingLabelDatas.Add(labelData);
                });
            }
            return labelScanData;
        }

        /// <summary>
        /// Per-label extension hook for label scans; the base implementation does nothing.
        /// </summary>
        public virtual void SetPcbPickScanLabel(PackingLabelEx label, PackingLabelData labelScanData)
        {

        }
        #endregion

        #region 替换包装
        /// <summary>
        /// For pick-by-package orders, the selected package must be bound to this order and not
        /// Assigned. A scanned package that has an assignment must not be Assigned either. When the
        /// onhand rows do not match, the method returns without any change.
        /// </summary>
        [ApiService("标准拣货：替换包装")]
        public virtual void PickReplacePack([ApiParameter("选中的包装")] string selPack, [ApiParameter("扫描的包装")] string scanPack, [ApiParameter("发运单号")] string soNo)
        {
            bool isPickByPackage = AppRuntime.Service.Resolve<ShippingOrderService>().CheckIsPickByPackage(soNo);
            if (isPickByPackage)
            {
                var assigns = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(new List<string> { selPack, scanPack });
                var selDrugAssign = assigns.FirstOrDefault(f => f.PackageNo == selPack);
                if (selDrugAssign == null || selDrugAssign.OrderNo != soNo)
                    throw new ValidationException("选中的包装{0}绑定的不是当前发运单".L10nFormat(selPack));
                if (selDrugAssign.PackageState == PackageState.Assigned)
                    throw new ValidationException("包装{0}已经被分配".L10nFormat(selPack));

                var scanedDrugAssign = assigns.FirstOrDefault(f => f.PackageNo == scanPack);
                if (scanedDrugAssign != null && scanedDrugAssign.PackageState == PackageState.Assigned)
                    throw new ValidationException("扫描的包装{0}已经被分配".L10nFormat(scanPack));

                bool canSwitch = false;
                var packLabelEXController = AppRuntime.Service.Resolve<PackingLabelExController>();
                var allOnhands = packLabelEXController.GetPackingOnhandView(new List<string> { selPack, scanPack });
                var selOnhands = allOnhands.Where(f => f.PackageNo == selPack).ToList();
                var scanOnhands = allOnhands.Where(f => f.PackageNo == scanPack).ToList();
                // Requires equal row counts, then requires every selected row to have a scanned
                // row with the same item, extension property, warehouse, location, LPN, lot,
                // state, task and project. For example, two rows each that all match allow the
                // switch.
                if (selOnhands.Count == scanOnhands.Count)
                {
                    canSwitch = true;
                    selOnhands.ForEach(p =>
                    {
                        if (canSwitch && scanOnhands.Any(f => f.ItemId == p.ItemId && f.ItemExtProp == p.ItemExtProp && f.ItemExtPropName == p.ItemExtPropName &&
                           f.WarehouseId == p.WarehouseId && f.StorageLocationId == p.StorageLocationId && f.Lpn == p.Lpn && f.Lot == p.Lot && f.OnhandState == p.OnhandState
                           && f.TaskNo == p.TaskNo && f.ProjectNo == p.ProjectNo) == false)
                            canSwitch = false;
                    });
                }

                if (canSwitch)
                {
                    //交换包装
                    string soNo1 = selDrugAssign.OrderNo;
                    // The selected package's order and entity type are kept here because the swap
                    // below overwrites them before the scanned assignment receives them.
                    string enity1 = selDrugAssign.EntityType;

                    // When the scanned package is already bound elsewhere, the two assignments
                    // exchange OrderNo and EntityType. Both are saved and logged together as
                    // TransferToReplace.
                    if (scanedDrugAssign != null)
                    {
                        selDrugAssign.OrderNo = scanedDrugAssign.OrderNo;
                        selDrugAssign.EntityType = scanedDrugAssign.EntityType;

                        scanedDrugAssign.OrderNo = soNo1;
                        scanedDrugAssign.EntityType = enity1;

                        RepositoryFactory.Save(scanedDrugAssign);
                        RepositoryFactory.Save(selDrugAssign);

                        AppRuntime.Service.Resolve<PackingLabelAssignController>().CreateAssignLog(new List<PackingLabelAssign> { selDrugAssign, scanedDrugAssign }, TransType.TransferToReplace);
                    }
                    else
                    {
                        // An unbound scanned package takes over the selected assignment by
                        // renaming its PackageNo, so the order becomes bound to the scanned
                        // package.
                        selDrugAssign.PackageNo = scanPack;
                        RepositoryFactory.Save(selDrugAssign);
                        AppRuntime.Service.Resolve<PackingLabelAssignController>().CreateAssignLog(new List<PackingLabelAssign> { selDrugAssign }, TransType.TransferToReplace);
                    }
                }
            }
            else
            {
                // Orders not picked by package reject any scanned package that appears in the
                // assignment table, and nothing is saved.
                var scanedAssigns = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(new List<string> { scanPack });
                if (scanedAssigns.Count > 0)
                    throw new ValidationException("当前发运单不是按包装分配，扫描的条码不能在包装分配表存在".L10N());
            }
        }

        #endregion

    }
}
