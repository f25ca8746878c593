using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Domain.Service;
using CYVIVO.Domain.Validation;
using CYVIVO.AppFramework;
using Newtonsoft.Json;
using CYVIVO.WMS.INV.Permission;
using CYVIVO.Rbac.Privilege;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Pick;
using CYVIVO.WMS.INV.Pack;
using CYVIVO.WMS.INV.Task;
using CYVIVO.WMS.INV.Shift;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.WMS.INV.Web;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Common.CacheHelper;
using CacheKeys = CYVIVO.Inventory.CacheHelper.CacheKeys;
using CYVIVO.Inventory.Locations;
using CYVIVO.WMS.INV.Web.Count;
using CYVIVO.Inventory.Locations.Web;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.Inventory.Logging;
using CYVIVO.Inventory;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.INV.Web.Adjust;
using CYVIVO.WMS.INV.Web.Count.New;
using CYVIVO.CSM.Customers;
using CYVIVO.WMS.INV.Web.Shift;
using CYVIVO.WMS.INV.Web.Move;
using CYVIVO.WMS.Labels;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.INV.Web.Receipt;
using CYVIVO.WMS.INV.Web.Receipt.New;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 库存盘点控制器
    /// </summary>
    public partial class StockCountController : DomainController
    {
        /// <summary>
        /// 审核盘点单：生成盘点明细、更新状态、创建盘点任务并锁定库存
        /// </summary>
        private void AuditSotckCount(StockCount bill)
        {
            PileController pileController = AppRuntime.Service.Resolve<PileController>();
            ValidateData(bill);
            // Only the first range is used. It is null when the bill has none.
            StockCountRange range = bill.StockCountRangeList.FirstOrDefault();
            List<StockCountDetail> stockCountDetailList = CreateStockCountDtl(bill, range);
            bill.StockCountDetailList.AddRange(stockCountDetailList);
            bill.State = CountState.Audit;
            bill.AuditById = AppRuntime.IdentityId;
            bill.AuditDate = DateTime.Now;
            // All lines are renumbered from 1, including ones already on the bill. Only lines
            // still in Create state move to Audit.
            int lineNo = 1;
            bill.StockCountDetailList.ForEach(p =>
            {
                p.LineNo = lineNo.ToString();
                if (p.State == CountState.Create)
                {
                    p.State = CountState.Audit;
                }
                lineNo++;
            });
            // Details are saved before the bill, and tasks and pallet locks follow only after both
            // are saved.
            BulkSaver.Save<StockCountDetail>(bill.StockCountDetailList);
            RepositoryFactory.Save(bill);
            CreateTask(bill, range);
            // 更新库存锁定
            List<string> lpnList = bill.StockCountDetailList.Where(p => p.Lpn.IsNotEmpty()).Select(p => p.Lpn).Distinct().ToList();
            pileController.UpdatePiles(lpnList, bill.No, Inventory.Commom.BusinessType.StockCount);
        }

        private void CreateDiffReviewCount(StockCount bill, List<StockCountDetail> dtlList)
        {
            StockEnableStandardConfigValue config = ConfigService.GetConfig<StockEnableStandardConfigValue>(new StockEnableStandardConfig(), typeof(StockCount));
            StockCount diffBill = new StockCount();
            diffBill.No = GetCountNo();
            diffBill.OrderType = OrderType.STDiffInventoryReview;
            diffBill.TransactionDate = DateTime.Now;
            diffBill.SourceType = SourceType.StockCount;
            diffBill.State = CountState.Audit;
            diffBill.SourceBillNo = bill.No;
            diffBill.SceneType = bill.SceneType;
            diffBill.TaskLevel = TaskLevel.Low;
            diffBill.AuditById = AppRuntime.IdentityId;
            diffBill.AuditDate = DateTime.Now;
            StockCountRange range = new StockCountRange();
            // A deep copy of the original bill's first range, so changing its dimension leaves the
            // source range as it is.
            range.Clone(bill.StockCountRangeList.FirstOrDefault(), new CloneOptions(CloneActions.LiteralDeep));
            // The review bill counts by pallet when the standard is enabled, otherwise by item.
            if (config.IsEnable)
            {
                range.CountDimension = Inventory.Commom.CountDimension.LPN;
            }
            else
            {
                range.CountDimension = Inventory.Commom.CountDimension.ItemId;
            }
            diffBill.StockCountRangeList.Add(range);
            HandleStockDetailData(diffBill, dtlList, config, range);
            // The review bill is saved and given tasks only when at least one review line was
            // produced; otherwise nothing is persisted.
            if (diffBill.StockCountDetailList.Count > 0)
            {
                int lineNo = 1;
                foreach (var item in diffBill.StockCountDetailList)
                {
                    item.LineNo = lineNo.ToString();
                    lineNo++;
                }
                UpdateCountState(diffBill);
                RepositoryFactory.Save(diffBill);
                CreateTask(diffBill, range);
            }
        }

        private void HandleStockDetailData(StockCount diffBill, List<StockCountDetail> dtlList, StockEnableStandardConfigValue config, StockCountRange range)
        {
            InvOnhandController controller = AppRuntime.Service.Resolve<InvOnhandController>();
            List<string> locationCodes = dtlList.Where(f => f.BackLibraryLoc.IsNotEmpty()).Select(f => f.BackLibraryLoc).Distinct().ToList();
            Dictionary<string, StorageLocation> locationsDic = new Dictionary<string, StorageLocation>();
            if (locationCodes.Count > 0)
            {
                // Keyed by location code, so duplicate codes in the result would make ToDictionary
                // throw.
                locationsDic = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocationByCodes(locationCodes).ToDictionary(p => p.Code);
            }
            foreach (var dtl in dtlList)
            {
                // Only details with an Abnormal result get a follow-up line; normal and unset
                // results are skipped.
                if (dtl.StockCountDetailResult.HasValue && dtl.StockCountDetailResult.Value == StockCountDetailResult.Abnormal)
                {
                    EntityList<LotLpnOnhand> lotOnhands = null;
                    StorageLocation backLocation = null;
                    // When a return-to-storage location is given, on-hand stock is looked up there
                    // and not at the original area and location. An unknown code throws.
                    if (dtl.BackLibraryLoc.IsNotEmpty())
                    {
                        if (!locationsDic.ContainsKey(dtl.BackLibraryLoc))
                        {
                            throw new ValidationException("回库库位[{0}]不存在".L10nFormat(dtl.BackLibraryLoc));
                        }
                        backLocation = locationsDic.GetValue(dtl.BackLibraryLoc);
                        lotOnhands = controller.GetLotLpnOnhands(dtl.WarehouseId, storageLocationId: backLocation.Id, itemId: dtl.ItemId,lotId: dtl.LotId, storerCode: dtl.StorerCode, lpn: dtl.Lpn, projectNo: dtl.ProjectNo, taskId: dtl.TaskNo, onhandState: dtl.OnhandState, extProp: dtl.ItemExtProp, erpWarehouses: range.ErpWarehouses);
                    }
                    else
                    {
                        lotOnhands = controller.GetLotLpnOnhands(dtl.WarehouseId, storageAreaId: dtl.StorageAreaId, storageLocationId: dtl.StorageLocationId, itemId: dtl.ItemId, lotId: dtl.LotId, storerCode: dtl.StorerCode, lpn: dtl.Lpn, projectNo: dtl.ProjectNo, taskId: dtl.TaskNo, onhandState: dtl.OnhandState, extProp: dtl.ItemExtProp, erpWarehouses: range.ErpWarehouses);
                    }
                    if (lotOnhands.Any())
                    {
                        // With the standard enabled, each on-hand record becomes its own review
                        // line at pallet level.
                        if (config.IsEnable)
                        {
                            var items = lotOnhands.Select((p, index) => new StockCountDetail()
                            {
                                WarehouseId = p.WarehouseId,
                                StorageAreaId = p.StorageAreaId,
                                StorageLocationId = p.StorageLocationId,
                                ItemId = p.ItemId,
                                LotId = p.LotId,
                                StorerCode = p.StorerCode,
                                Lpn = p.Lpn,
                                ProjectNo = p.ProjectNo,
                                TaskNo = p.TaskNo,
                                Qty = p.Qty,
                                State = CountState.Audit,
                                OnhandState = p.State,
                                Remark = dtl.IsNewInventory ? "新增盘盈复核" : string.Empty,
                                CountDimension = Inventory.Commom.CountDimension.LPN,
                                ItemExtProp = p.ItemExtProp,
                                ItemExtPropName = p.ItemExtPropName
                            });
                            diffBill.StockCountDetailList.AddRange(items);
                        }
                        else
                        {
                            // Otherwise, lines are merged per warehouse, item and extended
                            // property, and location, lot and pallet are dropped. For example,
                            // records of 5 and 3 for the same item give one line with Qty 8.
                            var items = lotOnhands.GroupBy(p => new { p.WarehouseId, p.ItemId, p.ItemExtProp, p.ItemExtPropName }).Select((p, index) => new StockCountDetail()
                            {
                                WarehouseId = p.Key.WarehouseId,
                                ItemId = p.Key.ItemId,
                                Qty = p.Sum(q => q.Qty),
                                State = CountState.Audit,
                                Remark = dtl.IsNewInventory ? "新增盘盈复核" : string.Empty,
                                CountDimension = Inventory.Commom.CountDimension.ItemId,
                                ItemExtProp = p.Key.ItemExtProp,
                                ItemExtPropName = p.Key.ItemExtPropName
                            });
                            diffBill.StockCountDetailList.AddRange(items);
                        }
                    }
                    else
                    {
                        // No stock was found, so a zero-quantity line is added to review a
                        // possible count gain at the return location, or else at the original
                        // location.
                        diffBill.StockCountDetailList.Add(new StockCountDetail()
                        {
                            WarehouseId = dtl.WarehouseId,
                            StorageAreaId = backLocation != null ? backLocation.AreaId : dtl.StorageAreaId,
                            StorageLocationId = backLocation != null ? backLocation.Id : dtl.StorageLocationId,
                            ItemId = dtl.ItemId,
                            LotId = dtl.LotId,
                            StorerCode = dtl.StorerCode,
                            Lpn = dtl.Lpn,
                            ProjectNo = dtl.ProjectNo,
                            TaskNo = dtl.TaskNo,
                            Qty = 0,
                            State = CountState.Audit,
                            OnhandState = dtl.OnhandState,
                            IsNewInventory = false,
                            ItemExtProp = dtl.ItemExtProp,
                            ItemExtPropName = dtl.ItemExtPropName,
                            Remark = "新增盘盈复核",
                            CountDimension = config.IsEnable ? Inventory.Commom.CountDimension.LPN : Inventory.Commom.CountDimension.ItemId
                        });
                    }
                }
            }
        }

        private void CreateInventoryAdjust(StockCount bill, List<StockCountDetail> lotDtlList, EntityList<StockCountSn> countSns)
        {
            InventoryAdjustController adjustController = AppRuntime.Service.Resolve<InventoryAdjustController>();
            ReasonController reasonController = AppRuntime.Service.Resolve<ReasonController>();
            PackingLabelSnService lableSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            List<string> locationCodes = lotDtlList.Where(f => f.BackLibraryLoc.IsNotEmpty()).Select(f => f.BackLibraryLoc).Distinct().ToList();
            Dictionary<string, StorageLocation> locationsDic = new Dictionary<string, StorageLocation>();
            if (locationCodes.Count > 0)
            {
                locationsDic = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocationByCodes(locationCodes).ToDictionary(p => p.Code);
            }
            List<double> warehouseIdList = lotDtlList.Select(p => p.WarehouseId).Distinct().ToList();
            List<string> correspondingNos = adjustController.GetInventoryAdjustNos(warehouseIdList.Count);
            // The first configured reason and transaction are used, and they are null when none
            // exist.
            var reason = reasonController.GetReasons(ReasonType.StockAdjust).FirstOrDefault();
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(OrderType.STAdjust).FirstOrDefault();

            EntityList<InventoryAdjust> invAdjustList = new EntityList<InventoryAdjust>();
            EntityList<InventoryAdjustSn> adjustSnList = new EntityList<InventoryAdjustSn>();

            int i = 0;

            List<LabelSnLocationData> lableSns = lableSnService.GetLabelSnLocationDatas(countSns.Select(p => p.SN).ToList(), null);
            // 校验序列号状态是否一致
            ValidationSnState(lableSns, countSns);
            foreach (var groupId in warehouseIdList)
            {
                InventoryAdjust invAdjust = new InventoryAdjust();
                // One adjustment number is requested per distinct warehouse, and they are consumed
                // in the same order as warehouseIdList.
                invAdjust.No = correspondingNos[i];
                invAdjust.OrderType = OrderType.STAdjust;
                invAdjust.Transaction = transaction;
                invAdjust.Reason = reason;
                invAdjust.TransDate = DateTime.Now;
                invAdjust.WarehouseId = groupId;
                invAdjust.AdjustState = AdjustState.Create;
                invAdjust.SourceNo = bill.No;
                invAdjust.SourceType = SourceType.StockCount;
                invAdjust.GenerateId();
                int index = 0;
                lotDtlList.Where(p => p.WarehouseId == groupId).ForEach(p =>
                {
                    index++;
                    InventoryAdjustDetail detail = new InventoryAdjustDetail();
                    // A return-to-storage location replaces the counted location, and an unknown
                    // code rejects the whole adjustment.
                    if (p.BackLibraryLoc.IsNotEmpty())
                    {
                        if (!locationsDic.ContainsKey(p.BackLibraryLoc))
                        {
                            throw new ValidationException("回库库位[{0}]不存在".L10nFormat(p.BackLibraryLoc));
                        }
                        var backLocation = locationsDic.GetValue(p.BackLibraryLoc);
                        detail.StorageLocationId = backLocation.Id;
                    }
                    else
                    {
                        // LotId is known to have a value because the caller filters on it.
                        // StorageLocationId and OnhandState must also have values on every line,
                        // or Value throws.
                        detail.StorageLocationId = p.StorageLocationId.Value;
                    }
                    detail.LineNo = index.ToString();
                    detail.AdjustState = AdjustState.Create;
                    detail.ItemId = p.ItemId;
                    detail.LotId = p.LotId.Value;
                    detail.Lpn = p.Lpn;
                    detail.Qty = p.Qty;
                    detail.ActualQty = p.ActualCountQty;
                    // The second count wins over the first. With book Qty 10 and ActualCountQty 8
                    // the adjustment is -2, but with SecondCountQty 12 it is +2. If the quantity
                    // used is null, the lifted subtraction gives null.
                    detail.AdjustQty = p.SecondCountQty.HasValue ? (p.SecondCountQty - p.Qty) : (p.ActualCountQty - p.Qty);
                    detail.StorerCode = p.StorerCode;
                    detail.ProjectNo = p.ProjectNo;
                    detail.TaskNo = p.TaskNo;
                    detail.OnhandState = p.OnhandState.Value;
                    detail.ItemExtProp = p.ItemExtProp;
                    detail.ItemExtPropName = p.ItemExtPropName;
                    detail.Remark = p.Remark;
                    detail.GenerateId();
                    invAdjust.InventoryAdjustDetailList.Add(detail);
                }); 
                invAdjustList.Add(invAdjust);
                i++;
            }
            RepositoryFactory.Save(invAdjustList);
            RepositoryFactory.Save(adjustSnList);
        }

        private void ValidationSnState(List<LabelSnLocationData> lableSns, EntityList<StockCountSn> countSns)
        {
            // Keyed by SN, so a serial listed twice as abnormal makes ToDictionary throw.
            var abSnDic = countSns.Where(p => p.Abnormality.IsNotEmpty()).Select(p => p.SN).ToDictionary(p => p);
            // Serial numbers flagged as abnormal in the count must be either In or Out in the
            // label serial status table. Any other status rejects the whole adjustment before
            // anything is built.
            if (lableSns.Any(p => abSnDic.ContainsKey(p.Sn) && p.SNState != SNState.In && p.SNState != SNState.Out))
                throw new ValidationException("有异常的序列号在序列号状态表状态必须是入库或出库！".L10N());
            lableSns.ForEach(p =>
            {
                // Only label serials that also appear in the count are checked. Count serials
                // missing from the label table are not checked here.
                var sn = countSns.FirstOrDefault(f => f.SN == p.Sn);
                if (sn != null)
                {
                    // The counted serial quantity must equal the quantity in the serial status
                    // table.
                    if (sn.Qty != p.Qty)
                    {
                        throw new ValidationException("盘点序列号[{0}]的数量与序列号状态表数量不一致！".L10nFormat(p.Sn));
                    }
                    // A second-count serial status takes precedence over the first-count status.
                    // Without one, SnState must have a value, or Value throws.
                    if (sn.SecondCountSnState.HasValue)
                    {
                        if (sn.SecondCountSnState.Value != p.SNState)
                            throw new ValidationException("盘点序列号[{0}]的复盘序列号状态与序列号状态表不一致！".L10nFormat(p.Sn));
                    }
                    else if (sn.SnState.Value != p.SNState)
                    {
                        throw new ValidationException("盘点序列号[{0}]的序列号状态与序列号状态表不一致！".L10nFormat(p.Sn));
                    }
                }
            });
        }

        private void CreateAsn(StockCount bill, List<StockCountDetail> emptyLotDtlList, ProcessModeViewModel model)
        {
            AsnService api = AppRuntime.Service.Resolve<AsnService>();
            PackageController packCtl = AppRuntime.Service.Resolve<PackageController>();
            // One delivery notice per warehouse, storer, project and task combination, numbered in
            // the same order as the groups.
            var asnGroupList = emptyLotDtlList.GroupBy(p => new { p.WarehouseId, p.StorerCode, p.ProjectNo, p.TaskNo }).Select(p => new { p.Key.WarehouseId, p.Key.StorerCode, p.Key.ProjectNo, p.Key.TaskNo }).ToList();
            List<string> asnNos = api.GetAsnNo(asnGroupList.Count);
            var transaction = AppRuntime.Service.Resolve<TransactionController>().GetTransactions(OrderType.GIVING).FirstOrDefault();
            int index = 0;
            foreach (var group in asnGroupList)
            {
                var slStage = AppRuntime.Service.Resolve<WarehouseController>().GetStageStorageLocation(group.WarehouseId);
                Asn asn = new Asn();
                asn.No = asnNos[index];
                asn.EnterpriseId = model.EnterpriseId;
                asn.OrderType = OrderType.GIVING;
                asn.Transaction = transaction;
                asn.WarehouseId = group.WarehouseId;
                asn.ProjectNo = group.ProjectNo;
                asn.TaskNo = group.TaskNo;
                // An empty storer, "*" or a storer that is not an enabled customer makes the
                // shipper "*".
                if (!string.IsNullOrEmpty(group.StorerCode) && group.StorerCode != "*")
                {
                    var storer = AppRuntime.Service.Resolve<CustomerController>().GetEnableCustomer(group.StorerCode);
                    if (storer!=null)
                    {
                        asn.ShipperCode = group.StorerCode;
                        asn.ShipperName = storer.Name;
                    }
                    else
                    {
                        asn.ShipperCode = "*";
                        asn.ShipperName = "*";
                    }

                }
                else
                {
                    asn.ShipperCode = "*";
                    asn.ShipperName = "*";
                }
                asn.DeliveryDate = DateTime.Now;
                asn.AsnState = AsnState.Create;
                asn.AsnSource = AsnSource.FromStock;
                int lineNo = 0;
                // String equality treats two nulls as equal, so lines with null storer, project or
                // task still join their group.
                emptyLotDtlList.Where(p => p.WarehouseId == group.WarehouseId && p.StorerCode == group.StorerCode && p.ProjectNo == group.ProjectNo && p.TaskNo == group.TaskNo).ForEach(p =>
                {
                    lineNo++;
                    AsnDetail detail = new AsnDetail();
                    detail.LineNo = lineNo.ToString();
                    detail.ItemId = p.ItemId;
                    // The expected quantity is the line's Qty, and goods are received at the
                    // warehouse's stage location.
                    detail.ExpQty = p.Qty;
                    detail.ReceivingArea = slStage.Area.Code;
                    detail.ReceivingLocation = slStage.Code;
                    detail.GenerateId();
                    asn.AsnDetailList.Add(detail);
                });
                index++;
                // Each notice is saved separately, and a failure is rethrown as a validation error
                // carrying the original message.
                try
                {
                    RepositoryFactory.Save(asn);
                }
                catch (Exception ex)
                {
                    throw new ValidationException("ASN送货单创建失败，".L10N() + ex.Message);
                }
            }
        }

        private void CreateDiffAdjustCount(StockCount bill, List<StockCountDetail> dtlList, ProcessModeViewModel model, EntityList<StockCountSn> countSns)
        {
            // Lines with a lot become stock adjustments. Lines without a lot become inbound
            // delivery notices instead.
            List<StockCountDetail> lotDtlList = dtlList.Where(p => p.LotId.HasValue).ToList();
            if (lotDtlList.Count > 0)
            {
                CreateInventoryAdjust(bill, lotDtlList, countSns);
            }
            List<StockCountDetail> emptyLotDtlList = dtlList.Where(p => !p.LotId.HasValue).ToList();
            if (emptyLotDtlList.Count > 0)
            {
                CreateAsn(bill, emptyLotDtlList, model);
            }
        }
    }
}
