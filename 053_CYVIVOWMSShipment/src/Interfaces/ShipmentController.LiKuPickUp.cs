/*
 * Exposes the automated-warehouse picking endpoints for the shipment controller, along with the
 * checks and data assembly behind them. PickUpScanSnOnLiKu expands a scanned label into its
 * lowest-level labels. When the first label's item is serial-tracked, it adds serial location data
 * and, under location-level serial control, the replacement package numbers. GetPickUpTaskType and
 * CheckLpnOnPickUp classify and check an LPN before picking. PickReplacePackOnLiKu swaps package
 * assignments when both packages hold matching stock. ScanLpnByShipment passes every assignment
 * row targeting an LPN through eight ordered checks in verificationAssign and returns one list row
 * per assignment.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using TaskManagementState = CYVIVO.Inventory.Task.TaskState;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 发货单领域控制器。
    /// </summary>
    public partial class ShipmentController : CYVIVO.DomainController, CYVIVO.EventMessages.WMS.Shipment.IShipmentService
    {
        #region 立库拣货

        /// <summary>
        /// 立库拣货：获取对应立库拣货标签数据
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="soNo">SO单号</param>
        /// <param name="sn">标签</param>
        /// <returns>返回整单拣货标签数据：WholeScanLabelReturnData</returns>
        [CYVIVO.Api.ApiService("立库拣货：获取对应立库拣货标签数据")]
        [return: ApiReturn("返回整单拣货标签数据：WholeScanLabelReturnData")]
        public virtual CYVIVO.WMS.Shipment.Interfaces.Data.WholeScanLabelReturnData PickUpScanSnOnLiKu([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("SO单号")] string soNo, [ApiParameter("标签")] string sn, bool IsPickByPackage)
        {
            // The scanned value is echoed back as ScanNo so the client can match the response to
            // its scan.
            WholeScanLabelReturnData rst = new WholeScanLabelReturnData();
            rst.ScanNo = sn;

            // 标签数据
            LabelBaseData labelBaseData = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseData(sn, false);
            // The scanned label is validated before its lowest-level labels are expanded, so a
            // rejected label stops here.
            ValidateNoParentLabel(labelBaseData, sn);

            //检查是否为退料标签
            AppRuntime.Service.Resolve<ShippingOrderController>().CheckWarehouseReturnPcb(sn);

            // Each entry is a bottom-level label under the scanned one; every later step and the
            // returned PackSnDatas are built from this list.
            List<LabelBaseDataExt> labelAllList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(sn);
            if (labelAllList.Any(p => !p.ItemId.HasValue))
                throw new ValidationException("条码错误，最下级标签没有物料".L10N());

            // 是否混装标签
            rst.IsMixLabel = labelBaseData.IsMixPacking;

            // Items are loaded once, in a single call over the distinct ids, and kept in a
            // dictionary keyed by item Id for lookup inside the loop.
            var itemIdList = labelAllList.Where(a => a.ItemId > 0).Select(a => a.ItemId.Value).Distinct().ToList();
            Dictionary<double, Item> itemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIdList).ToDictionary(p => p.Id, p => p);
            labelAllList.ForEach(p =>
            {
                //非混装一定会有物料
                if (p.ItemId <= 0)
                    throw new ValidationException("条码[{0}]物料为空".L10nFormat(p.No));

                // The item may be absent from the dictionary, so the item fields below use
                // null-conditional access and can stay empty.
                Item item = itemDic.GetValue<Item>(p.ItemId);

                // One PackSnData is added per lowest-level label, in list order; the serial branch
                // below fills location fields onto these same objects.
                CYVIVO.WMS.Shipment.Interfaces.Data.PackSnData packSnData = new CYVIVO.WMS.Shipment.Interfaces.Data.PackSnData();
                packSnData.ItemCode = item?.Code;
                packSnData.ItemExtPropName = p.ItemExtPropName;
                packSnData.ItemId = p.ItemId;
                packSnData.ItemPackageRuleId = p.ItemPackageRuleId;
                packSnData.No = p.No;
                packSnData.LabelId = p.Id;
                packSnData.LotCode = p.Lot;
                packSnData.Qty = p.Qty;
                packSnData.PackingTypeId = p.PackingTypeId;
                packSnData.ItemName = item?.Name;
                packSnData.ItemUnitName = item?.UnitName;
                rst.PackSnDatas.Add(packSnData);
            });

            // Only the first label's item decides whether the serial-number branch runs; the other
            // labels are assumed to follow the same stock settings.
            LabelBaseDataExt firstLabelBase = labelAllList.FirstOrDefault(f => f.ItemId > 0);
            ItemStockData itemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(firstLabelBase.ItemId.Value);

            if (itemStockData.IsSerialNumber == true)
            {
                // Only serial rows in the Receipt state are fetched for the label numbers.
                var labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(labelAllList.Select(f => f.No).ToList(), new List<SNState> { SNState.Receipt });
                // Every lowest-level label needs a Receipt-state row in this warehouse. For
                // example, 4 labels with only 3 matching rows in warehouseId fail here, and so
                // does a row found in another warehouse.
                if (labelSns.Count(f => f.WarehouseId == warehouseId) != labelAllList.Count)
                    throw new ValidationException("最下级标签在序列号状态表不是入库".L10N());

                //注意：库存管理写死，不是库位管理就是仓库管理
                bool isLoc = itemStockData.SerialModel == SerialModel.Location;
                rst.IsSerialNumber = true;
                // Location base data is fetched in one call, and only when at least one serial row
                // has a positive location id; otherwise locDic stays empty and LocationCode stays
                // null.
                var locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
                Dictionary<double, EntityBaseData> locDic = new Dictionary<double, EntityBaseData>();
                if (locIds.Any())
                {
                    locDic = AppRuntime.Service.Resolve<WarehouseController>().GetLocationBaseDataDic(locIds);

                }

                rst.PackSnDatas.ForEach(p =>
                {
                    // Matches each pack row to its serial row by label number, so each No must
                    // have a matching Sn in labelSns.
                    LabelSnLocationData labelSnLocationData = labelSns.First(f => f.Sn == p.No);
                    EntityBaseData locationBaseData = null;
                    if (labelSnLocationData.StorageLocationId.HasValue)
                    {
                        // TryGetValue leaves locationBaseData null when the location is not in the
                        // dictionary, which makes LocationCode null rather than throwing.
                        locDic.TryGetValue(labelSnLocationData.StorageLocationId.Value, out locationBaseData);
                    }

                    p.Lpn = labelSnLocationData.Lpn;
                    p.LocationCode = locationBaseData?.Code;
                    // The onhand state enum is converted to its display label for the client.
                    p.OnhandState = labelSnLocationData.OnhandState.ToLabel();
                    p.ProjectNo = labelSnLocationData.ProjectNo;
                    p.StorerCode = labelSnLocationData.StorerCode;
                    p.TaskNo = labelSnLocationData.TaskNo;
                    // Every row gets the same flag, taken from the serial model checked above.
                    p.IsLocationSn = isLoc;
                });

                // Replacement candidates are computed only under location-level serial control;
                // under warehouse-level control ReplacePackageNos keeps its default.
                if (itemStockData.SerialModel == SerialModel.Location)
                {
                    rst.ReplacePackageNos = CheckPackOnhandViewOnLiku(soNo, sn, IsPickByPackage);
                }
            }

            return rst;
        }

        /// <summary>
        /// 立库拣货：扫描LPN
        /// </summary>
        /// <param name="warehouseId">warehouseId</param>
        /// <param name="lpn">lpn</param>
        /// <param name="OrderNo">发运单号</param>
        [CYVIVO.Api.ApiService("立库拣货：扫描LPN")]
        public virtual void CheckLpnOnPickUp([ApiParameter("warehouseId")]double warehouseId, [ApiParameter("lpn")]string lpn, [ApiParameter("发运单号")] string OrderNo)
        {
            // Only validation is performed here; the pile controller checks that the LPN belongs
            // to the given order, and nothing is returned.
            AppRuntime.Service.Resolve<PileController>().ValidatePileBillNo(lpn, OrderNo);
        }

        /// <summary>
        /// 立库拣货：根据LPN获取对应的任务
        /// </summary>
        /// <param name="warehouseId">仓库ID</param>
        /// <param name="lpn">lpn</param>
        /// <returns>返回LPN对应的任务类型：int</returns>
        [CYVIVO.Api.ApiService("立库拣货：根据LPN获取对应的任务")]
        [return: ApiReturn("返回LPN对应的任务类型：int")]
        public virtual int GetPickUpTaskType([ApiParameter("仓库ID")]double warehouseId, [ApiParameter("lpn")] string lpn)
        {
            // && binds tighter than ||, so the filter matches New tasks for any user, plus
            // Executing or Paused tasks taken by the current identity, all on this LPN in this
            // warehouse.
            EntityList<TaskManagement> taskManagements = this.Query<TaskManagement>().Where(p => p.SuggestFromLpn == lpn && p.FromWarehouseId == warehouseId).
                Where(f => f.State == TaskManagementState.New || f.State == TaskManagementState.Executing && f.GetById == AppRuntime.IdentityId
                  || f.State == TaskManagementState.Paused && f.GetById == AppRuntime.IdentityId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

            // An LPN with no matching task is rejected, using the same message as an unsupported
            // operation type.
            if (taskManagements.Count == 0)
            {
                throw new ValidationException("LPN[{0}]无关联的发运单或调拨单".L10nFormat(lpn));
            }

            // Only the first matching task decides the result, even if several tasks match.
            TaskManagement task = taskManagements.FirstOrDefault();

            // The returned code is 0 for a shipment pick task and 1 for an outbound (transfer)
            // task; any other operation type throws.
            if (task.OperationType == OperationType.ShipPick) return 0;
            else if (task.OperationType == OperationType.Out) return 1;
            else throw new ValidationException("LPN[{0}]无关联的发运单或调拨单".L10nFormat(lpn));
        }

        /// <summary>
        /// 立库拣货：替换包装
        /// </summary>
        /// <param name="selPack">选中的包装</param>
        /// <param name="scanPack">扫描的包装</param>
        /// <param name="soNo">发运单号</param>
        [CYVIVO.Api.ApiService("立库拣货：替换包装")]
        public virtual void PickReplacePackOnLiKu([ApiParameter("选中的包装")] string selPack, [ApiParameter("扫描的包装")] string scanPack, [ApiParameter("发运单号")] string soNo, bool IsPickByPackage)
        {
            // Package mode swaps whole package assignments; label mode only checks that the
            // scanned code has no package assignment.
            if (IsPickByPackage)
            {
                // 选中的包装和扫描的包装的包装分配
                EntityList<PackingLabelAssign> packList = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(new List<string> { selPack, scanPack });

                // The selected package must be assigned to this order and must not already be in
                // the Assigned state.
                PackingLabelAssign selectPack = packList.FirstOrDefault(f => f.PackageNo == selPack);
                if (selectPack == null || selectPack.OrderNo != soNo)
                    throw new ValidationException("选中的包装{0}绑定的不是当前发运单".L10nFormat(selPack));
                else if (selectPack.PackageState == WMS.Common.PackageState.Assigned)
                    throw new ValidationException("包装{0}已经被分配".L10nFormat(selPack));

                PackingLabelAssign scanPackAssign = packList.FirstOrDefault(f => f.PackageNo == scanPack);
                // The scanned package may have no assignment row; that case is handled in the else
                // branch further down.
                if (scanPackAssign != null && scanPackAssign.PackageState == WMS.Common.PackageState.Assigned)
                    throw new ValidationException("扫描的包装{0}已经被分配".L10nFormat(scanPack));

                // 检查包装库存和对应数量完全一样
                bool isExists = false;
                List<PackingOnhandView> packOnhandList = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingOnhandView(new List<string> { selPack, scanPack });
                List<PackingOnhandView> selectOnhands = packOnhandList.Where(f => f.PackageNo == selPack).ToList();
                List<PackingOnhandView> scanOnhands = packOnhandList.Where(f => f.PackageNo == scanPack).ToList();

                // Stock matches when both packages have the same number of onhand rows and every
                // selected row has a scanned row equal on item, ext prop, warehouse, location,
                // LPN, lot, state, task and project. Quantity is not among the compared fields.
                // With zero rows on both sides, the counts match and the swap still proceeds.
                if (selectOnhands.Count == scanOnhands.Count)
                {
                    isExists = true;
                    selectOnhands.ForEach(p =>
                    {
                        if (isExists && !scanOnhands.Any(f => f.ItemId == p.ItemId && f.ItemExtProp == p.ItemExtProp
                            && f.ItemExtPropName == p.ItemExtPropName && f.WarehouseId == p.WarehouseId && f.StorageLocationId == p.StorageLocationId
                            && f.Lpn == p.Lpn && f.Lot == p.Lot && f.OnhandState == p.OnhandState && f.TaskNo == p.TaskNo && f.ProjectNo == p.ProjectNo))
                            isExists = false;
                    });
                }

                // When the stock does not match, the method returns without changing anything and
                // without an error.
                if (isExists)
                {
                    // 替换包装相当于：两个包装互换，并创建包装分配日志
                    string tempOrderNo = selectPack.OrderNo;
                    string tempEntityType = selectPack.EntityType;
                    if (scanPackAssign != null)
                    {
                        selectPack.OrderNo = scanPackAssign.OrderNo;
                        selectPack.EntityType = scanPackAssign.EntityType;
                        // Each log is created after the entity's fields are changed, so it records
                        // the post-swap order values.
                        AppRuntime.Service.Resolve<PackingLabelAssignController>().CreateAssignLog(new List<PackingLabelAssign> { selectPack }, WMS.Common.TransType.Logistics_ReplacePack);
                        scanPackAssign.OrderNo = tempOrderNo;
                        scanPackAssign.EntityType = tempEntityType;
                        AppRuntime.Service.Resolve<PackingLabelAssignController>().CreateAssignLog(new List<PackingLabelAssign> { scanPackAssign }, WMS.Common.TransType.Logistics_ReplacePack);
                        // Both swapped assignments are saved, the scanned one first.
                        RepositoryFactory.Save(scanPackAssign);
                        RepositoryFactory.Save(selectPack);
                    }
                    else
                    {
                        // With no existing assignment for the scanned package, the selected
                        // assignment is simply moved onto the scanned package number.
                        selectPack.PackageNo = scanPack;

                        AppRuntime.Service.Resolve<PackingLabelAssignController>().CreateAssignLog(new List<PackingLabelAssign> { selectPack }, WMS.Common.TransType.Logistics_ReplacePack);
                        RepositoryFactory.Save(selectPack);
                    }
                }
            }
            else
            {
                // 按标签分配
                // 检查当前标签是否在包装分配中
                EntityList<PackingLabelAssign> packList = AppRuntime.Service.Resolve<PackingLabelAssignController>().GetPackingLabelAssigns(new List<string> { scanPack });
                // Any assignment row for the scanned code means it is package-managed, which
                // label-mode picking rejects.
                if (packList.Count > 0)
                    throw new ValidationException("当前发运单不是按包装分配，扫描的条码不能在包装分配表存在".L10N());
            }
        }

        /// <summary>
        /// 按LPN发货扫描LPN获取对应的分配明细
        /// </summary>
        /// <param name="warehouseId">lpn</param>
        /// <param name="lpn">lpn</param>
        /// <returns>按LPN发货扫描LPN获取对应的分配明细</returns>
        [CYVIVO.Api.ApiService("按LPN发货扫描LPN获取对应的分配明细")]
        [return: ApiReturn("按LPN发货扫描LPN获取对应的分配明细")]
        public virtual CYVIVO.WMS.Shipment.Interfaces.Data.ShipmentAssignLpnData ScanLpnByShipment([ApiParameter("lpn")] double warehouseId, [ApiParameter("lpn")] string lpn)
        {

            //获取满足发货条件的发运单分配明细
            ShippingOrderService shippingOrderService = AppRuntime.Service.Resolve<ShippingOrderService>();
            // The shipping-order service returns the assignment rows targeting this LPN, loaded
            // with view properties; the checks below read those view fields.
            EntityList<ShippingOrderAssign> assignList = shippingOrderService.GetShipAssignByTargetLpn(lpn, new EagerLoadOptions().LoadWithViewProperty());
            if (assignList.Count == 0)
            {
                // An LPN with no assignment rows is rejected before any validation runs.
                throw new ValidationException("LPN[{0}]无对应的发运单分配明细".L10nFormat(lpn));
            }

            //按lpn发货-验证
            ShipmentAssignLpnData result = verificationAssign(assignList, lpn, warehouseId);


            // The result comes back only when every group passes all checks; the first failing
            // check throws and nothing partial is returned.
            return result;
        }

        /// <summary>
        /// 按LPN发货的数据验证 去掉部分验证
        /// </summary>
        /// <param name="assignList">发运单分配明细</param>
        /// <param name="lpn">lpn</param>
        /// <returns>按LPN发货的数据验证 去掉部分验证</returns>
        private ShipmentAssignLpnData verificationAssign(EntityList<ShippingOrderAssign> assignList, string lpn, double warehouseId)
        {
            ShipmentAssignLpnData lpnData = new ShipmentAssignLpnData();

            lpnData.Lpn = lpn;
            // Rows are grouped by target location, lot, LPN, storer, project, onhand state, ext
            // prop name, task, item and picking flag. Each group maps to one onhand slice that is
            // checked as a whole.
            var targetConditon = assignList.GroupBy(p => new
            {
                p.TargetStorageLocationId,
                p.LotCode,
                p.TargetLpn,
                p.StorerCode,
                p.ProjectNo,
                p.OnhandState,
                p.ItemExtPropName,
                p.TaskNo,
                p.ItemId,
                p.IsPicking,
            });
            foreach (var item in targetConditon)
            {
                // The onhand query key uses codes taken from the group's first row (location,
                // item, ext prop) alongside the grouping key values.
                BaseKeywordData onhandKewordData = new BaseKeywordData()
                {
                    LocationCode = item.FirstOrDefault().TargetLocCode,
                    LotCode = item.Key.LotCode,
                    LpnCode = item.Key.TargetLpn,
                    StorerCode = item.Key.StorerCode,
                    ProjectNo = item.Key.ProjectNo,
                    TaskNo = item.Key.TaskNo,
                    ItemCode = item.FirstOrDefault().ItemCode,
                    ItemExtPropName = item.FirstOrDefault().ItemExtPropName,
                    State = item.Key.OnhandState,
                };

                // Error messages quote the first row's order number, though a group can span
                // several orders that share the same slice.
                string shippingOrderNo = item.FirstOrDefault().ShippingOrderNo;
                // Takes only the first onhand row for the slice. If there is none, the slice is
                // rejected before the quantity checks below.
                LotLpnOnhand lotLpnOnhands = AppRuntime.Service.Resolve<InvOnhandController>().GetLocItemLotLpnOnhands(warehouseId, onhandKewordData).FirstOrDefault();

                //1、是否拣货为true
                if (!item.Key.IsPicking)
                {
                    // Because IsPicking is part of the group key, a whole group is either picking
                    // or not.
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN下存在发运单[{0}]存在是否拣货为false的分配明细行,无法发货!".L10nFormat(shippingOrderNo));
                }

                //2、已发货=0
                decimal? shippedSum = item.Sum(p => p.ShippingQty);
                // Sum over decimal? skips nulls, so a group whose shipped quantities are all null
                // counts as zero and passes.
                if (shippedSum > 0)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN下存在发运单[{0}]存在已发货的分配明细行,无法发货!".L10nFormat(shippingOrderNo));
                }

                //3、是否正在关闭=False
                if (item.FirstOrDefault().IsUnconfirmAssigning)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN下存在发运单[{0}]正在关闭,无法发货!".L10nFormat(shippingOrderNo));
                }

                //4、质量状态不合格
                if (item.FirstOrDefault().QuaInspectionState.HasValue
                    && item.FirstOrDefault().QuaInspectionState.Value != QuaInspectionState.Fail
                    && item.FirstOrDefault().InspectionResult.GetValueOrDefault() != CYVIVO.Common.InspectionResult.Pass)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN下存在发运单[{0}]已报检但检验结果为不合格的发运单明细,无法发货!".L10nFormat(shippingOrderNo));
                }

                // The missing-onhand case is checked after the assignment-level checks, so a group
                // failing those reports that error first.
                if (lotLpnOnhands == null)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN下存在发运单[{0}]无对应的拣货库存".L10nFormat(shippingOrderNo));
                }

                //5、可用量和冻结数=0
                if (lotLpnOnhands.AvailableQty > 0 || lotLpnOnhands.FreezingQty > 0)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN下存在发运单[{0}]拣货库存可用量和冻结数不为0".L10nFormat(shippingOrderNo));
                }

                //6、现有量=分配数
                if (lotLpnOnhands.Qty != lotLpnOnhands.AllottedQty)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN下存在发运单[{0}]拣货库存现有量不等于分配数".L10nFormat(shippingOrderNo));
                }

                //7、拣货数 = 分配数
                decimal? pickSum = item.Sum(p => p.PickingQty);
                // The group's picking total must equal the slice's allotted quantity. For example,
                // rows picking 3 and 2 against AllottedQty 5 pass, while 3 and 1 fail.
                if (pickSum != lotLpnOnhands.AllottedQty)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN下存在发运单[{0}]拣货数不等于分配数".L10nFormat(shippingOrderNo));
                }

                //8、是否允许部分发货=False 发运单状态 = 拣货
                if (!item.FirstOrDefault().IsPartShipping && item.FirstOrDefault().OrderState != ShippingOrderState.Picking)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("LPN下存在发运单[{0}]不允许部分发货，且发运单状态不为拣货".L10nFormat(shippingOrderNo));
                }

                // Rows are added only after their group passes every check, so the list order
                // follows group order.
                foreach (var shippingOrderAssign in item)
                {
                    lpnData.ShipmentAssignList.Add(GetShipmentAssignList(shippingOrderAssign));
                }
            }

            return lpnData;
        }

        /// <summary>
        /// 根据发运单分配单条数据，组装按LPN发货界面listVIew数据
        /// </summary>
        /// <param name="shippingOrderAssign">发运单分配</param>
        /// <returns>ShipmentAssignList</returns>
        private ShipmentAssignList GetShipmentAssignList(ShippingOrderAssign shippingOrderAssign)
        {
            // The order detail is loaded once per assignment row to supply the detail-level
            // expected, shipped and picked totals.
            ShippingOrderDetail shippingOrderDetail = RF.GetById<ShippingOrderDetail>(shippingOrderAssign.ShippingOrderDetailId);
            // The row's quantity is the assignment's picking quantity, while the ShipDtl fields
            // carry totals for the whole detail line.
            ShipmentAssignList shipmentAssignList = new ShipmentAssignList
            {
                Id = shippingOrderAssign.Id,
                ShippingOrderDtlId = shippingOrderAssign.ShippingOrderDetailId,
                ShippingOrderId = shippingOrderAssign.ShippingOrderId,
                ShippingOrderNo = shippingOrderAssign.ShippingOrderNo,
                ItemCode = shippingOrderAssign.ItemCode,
                ItemName = shippingOrderAssign.ItemName,
                ItemExtProp = shippingOrderAssign.ItemExtProp,
                ItemExtPropName = shippingOrderAssign.ItemExtPropName,
                ShipDtlExpectQty = shippingOrderDetail.ExpectQty,
                ShipDtlShippingQty = shippingOrderDetail.ShippingQty,
                ShipDtlPickingQty = shippingOrderDetail.PickingQty,
                UpdateDate = shippingOrderAssign.UpdateDate,
                Qty = shippingOrderAssign.PickingQty,
                AssignId = shippingOrderAssign.AssignId,
            };

            return shipmentAssignList;
        }

        /// <summary>
        /// 按LPN发货--提交
        /// </summary>
        /// <param name="submitData">按LPN发货提交数据</param>
        [CYVIVO.Api.ApiService("按LPN发货-提交")]
        [return: ApiReturn("按LPN发货-提交")]
        public virtual void SubmitDeliveryByLpn([ApiParameter("按LPN发货提交数据")] SubmitDeliveryLpnData submitData)
        {
            // Submission is forwarded unchanged to the execution method; the validation from
            // ScanLpnByShipment is not repeated here.
            SubmitDeliveryByLpnExcute(submitData);
        }
        #endregion
    }
}
