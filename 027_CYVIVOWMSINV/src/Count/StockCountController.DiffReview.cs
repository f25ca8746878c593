/*
 * Builds a follow-up "difference review" count bill that re-counts the detail lines of a finished
 * count whose result is Abnormal. CreateDiffReviewCount sets up the header from the source bill,
 * deep-copies its first range and picks the count dimension from the StockEnableStandard config:
 * LPN when enabled, item otherwise. HandleStockDetailData then fills the new bill's details from
 * current lot/LPN on-hand records, and the bill is numbered, saved and turned into a task. No bill
 * or task results when no abnormal line produces a detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.WMS.INV.Adjust;
using CYVIVO.Inventory;
using CYVIVO.WMS.Receipt;
using CYVIVO.CSM.Customers;
using CYVIVO.WMS.Labels;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.Common.Configs;
using OrderType = CYVIVO.Core.Enums.OrderType;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 库存盘点控制器
    /// </summary>
    public partial class StockCountController : DomainController
    {

        private void CreateDiffReviewCount(StockCount bill, List<StockCountDetail> dtlList)
        {
            // The config's IsEnable flag decides the dimension twice: once for the copied range
            // and again for every detail line built in HandleStockDetailData.
            StockEnableStandardConfigValue config = ConfigService.GetConfig<StockEnableStandardConfigValue>(new StockEnableStandardConfig(), typeof(StockCount));
            StockCount diffBill = new StockCount();
            diffBill.No = GetCountNo();
            diffBill.OrderType = OrderType.STDiffInventoryReview;
            diffBill.TransactionDate = DateTime.Now;
            diffBill.SourceType = SourceType.StockCount;
            // The review bill starts out already audited, with the current identity and the
            // current time as auditor and audit date.
            diffBill.State = CountState.Audit;
            diffBill.SourceBillNo = bill.No;
            diffBill.SceneType = bill.SceneType;
            diffBill.TaskLevel = TaskLevel.Low;
            diffBill.AuditById = AppRuntime.IdentityId;
            diffBill.AuditDate = DateTime.Now;
            StockCountRange range = new StockCountRange();
            // Only the first range of the source bill is deep-copied, so its ErpWarehouses filter
            // is the one applied to every on-hand lookup below.
            range.Clone(bill.StockCountRangeList.FirstOrDefault(), new CloneOptions(CloneActions.LiteralDeep));
            if (config.IsEnable)
            {
                range.CountDimension = CountDimension.LPN;
            }
            else
            {
                range.CountDimension = CountDimension.ItemId;
            }
            diffBill.StockCountRangeList.Add(range);
            // The range is passed in so its ErpWarehouses can restrict the on-hand queries.
            HandleStockDetailData(diffBill, dtlList, config, range);
            // When no abnormal line yields a detail, nothing is saved and no task is created.
            if (diffBill.StockCountDetailList.Count > 0)
            {
                // Line numbers are 1-based strings in list order; three details get "1", "2" and
                // "3".
                int lineNo = 1;
                foreach (var item in diffBill.StockCountDetailList)
                {
                    item.LineNo = lineNo.ToString();
                    lineNo++;
                }
                // The header state is recomputed from the details before saving, and the task is
                // created only once the bill has been persisted.
                UpdateCountState(diffBill);
                RepositoryFactory.Save(diffBill);
                CreateTask(diffBill, range);
            }
        }

        private void HandleStockDetailData(StockCount diffBill, List<StockCountDetail> dtlList, StockEnableStandardConfigValue config, StockCountRange range)
        {
            InvOnhandController controller = AppRuntime.Service.Resolve<InvOnhandController>();
            // Distinct non-empty return locations are resolved in one query instead of once per
            // line.
            List<string> locationCodes = dtlList.Where(f => f.BackLibraryLoc.IsNotEmpty()).Select(f => f.BackLibraryLoc).Distinct().ToList();
            Dictionary<string, StorageLocation> locationsDic = new Dictionary<string, StorageLocation>();
            if (locationCodes.Count > 0)
            {
                // ToDictionary keyed by Code throws if two returned locations share a code.
                locationsDic = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocationByCodes(locationCodes).ToDictionary(p => p.Code);
            }
            foreach (var dtl in dtlList)
            {
                // Lines with no result or any result other than Abnormal are skipped.
                if (dtl.StockCountDetailResult.HasValue && dtl.StockCountDetailResult.Value == StockCountDetailResult.Abnormal)
                {
                    EntityList<LotLpnOnhand> lotOnhands = null;
                    StorageLocation backLocation = null;
                    if (dtl.BackLibraryLoc.IsNotEmpty())
                    {
                        // An unknown return location aborts the whole build with a
                        // ValidationException naming the code, before the caller saves anything.
                        if (!locationsDic.ContainsKey(dtl.BackLibraryLoc))
                        {
                            throw new ValidationException("回库库位[{0}]不存在".L10nFormat(dtl.BackLibraryLoc));
                        }
                        backLocation = locationsDic.GetValue(dtl.BackLibraryLoc);
                        // With a return location, on-hand is searched at that location instead of
                        // the line's original area and location; every other filter still comes
                        // from the line.
                        lotOnhands = controller.GetLotLpnOnhands(dtl.WarehouseId, storageLocationId: backLocation.Id, itemId: dtl.ItemId,lotId: dtl.LotId, storerCode: dtl.StorerCode, lpn: dtl.Lpn, projectNo: dtl.ProjectNo, taskId: dtl.TaskNo, onhandState: dtl.OnhandState, extProp: dtl.ItemExtProp, erpWarehouses: range.ErpWarehouses);
                    }
                    else
                    {
                        lotOnhands = controller.GetLotLpnOnhands(dtl.WarehouseId, storageAreaId: dtl.StorageAreaId, storageLocationId: dtl.StorageLocationId, itemId: dtl.ItemId, lotId: dtl.LotId, storerCode: dtl.StorerCode, lpn: dtl.Lpn, projectNo: dtl.ProjectNo, taskId: dtl.TaskNo, onhandState: dtl.OnhandState, extProp: dtl.ItemExtProp, erpWarehouses: range.ErpWarehouses);
                    }
                    // An empty result falls through to a single zero-quantity placeholder line.
                    if (lotOnhands.Any())
                    {
                        if (config.IsEnable)
                        {
                            // In LPN mode each on-hand row becomes one detail carrying its own
                            // location, lot, LPN, quantity and state. The review remark is set
                            // only when the source line was marked as new inventory.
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
                                CountDimension = CountDimension.LPN,
                                ItemExtProp = p.ItemExtProp,
                                ItemExtPropName = p.ItemExtPropName
                            });
                            diffBill.StockCountDetailList.AddRange(items);
                        }
                        else
                        {
                            // In item mode rows are grouped by warehouse, item and extended
                            // properties, and their quantities are summed. For example, rows of 3
                            // and 5 for the same item become one line of 8. Area, location, lot
                            // and LPN are left unset on these lines.
                            var items = lotOnhands.GroupBy(p => new { p.WarehouseId, p.ItemId, p.ItemExtProp, p.ItemExtPropName }).Select((p, index) => new StockCountDetail()
                            {
                                WarehouseId = p.Key.WarehouseId,
                                ItemId = p.Key.ItemId,
                                Qty = p.Sum(q => q.Qty),
                                State = CountState.Audit,
                                Remark = dtl.IsNewInventory ? "新增盘盈复核" : string.Empty,
                                CountDimension = CountDimension.ItemId,
                                ItemExtProp = p.Key.ItemExtProp,
                                ItemExtPropName = p.Key.ItemExtPropName
                            });
                            diffBill.StockCountDetailList.AddRange(items);
                        }
                    }
                    else
                    {
                        // With no on-hand found, the placeholder copies the source line's keys,
                        // uses the return location's area and id when one was given, and always
                        // carries the review remark with IsNewInventory false.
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
                            CountDimension = config.IsEnable ? CountDimension.LPN : CountDimension.ItemId
                        });
                    }
                }
            }
        }
    }
}
