/*
 * Validates a stock count bill's range, scene type and detail lines, and for automated storage
 * (ASRS) scenes closes out open warehouse-control work for counted lines. The range checks reject
 * a missing range, missing warehouses or ERP sub-warehouses, and count dimensions coarser than the
 * locations or areas the range names. The scene checks look up the areas and locations named in
 * the range to keep automated storage out of non-ASRS counts. The detail checks pick a comparer by
 * count dimension and reject lines that share that dimension's key, unless every line in the group
 * is a newly added surplus line. HandleSaveSceneTypeAsrs takes audited, counted lines on automated
 * locations, cancels the instructions that match them by LPN, and then sets their open tasks to
 * Freeze.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WCS.Commom.Datas;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 库存盘点
    /// </summary>
    public partial class StockCountController : DomainController
    {
        #region 处理立库任务
        /// <summary>
        /// This method acts only for ASRS bills and returns with no effect for any other scene.
        /// Everything after the lookups depends on the ids of detail lines that have an actual
        /// count quantity, are in Audit state and sit on an automated location.
        /// </summary>
        private void HandleSaveSceneTypeAsrs(StockCount bill)
        {
            if (bill.SceneType == SceneType.AsrsScene)
            {
                var taskController = AppRuntime.Service.Resolve<CYVIVO.Inventory.Task.TaskController>();
                var instructController = AppRuntime.Service.Resolve<CYVIVO.WMS.Interfaces.IInstruct>();

                List<double> billDtlIds =
                    bill.StockCountDetailList
                        .Where(p => p.ActualCountQty.HasValue && p.State == CountState.Audit &&
                                    p.IsAutomatedLoc)
                        .Select(p => p.Id)
                        .ToList();

                // Only this bill's tasks that are still open are loaded: any task in Complete,
                // Closed or Canceled state is left out, so finished work is never touched again.
                EntityList<TaskManagement> taskMgtList = taskController.GetBillDtlTaskManagements(bill.OrderType,
                    billDtlIds,
                    query =>
                        query.Where(t =>
                            t.BillId == bill.Id && t.State != TaskState.Complete && t.State != TaskState.Closed &&
                            t.State != TaskState.Canceled));
                List<double> taskIds = taskMgtList.Select(p => p.Id).ToList();
                List<TaskInstructData> taskInstructs = new List<TaskInstructData>();
                // When no task is open, the instruction lookup is skipped and taskInstructs stays
                // empty. No line can then match below, so nothing is cancelled or frozen.
                if (taskIds.Any())
                {
                    taskInstructs = instructController.GetTaskInstruct(taskIds);
                }

                List<double> frozenDtlIds = new List<double>();
                List<string> lpns = new List<string>();
                double? warehouseId = null;
                // A line is matched to an instruction by LPN alone, and the first instruction with
                // that LPN is used. Each matched line is flagged IsCloseTask, and its id and LPN
                // are collected for freezing and cancelling.
                bill.StockCountDetailList.Where(p => billDtlIds.Contains(p.Id)).ForEach(dtl =>
                {
                    var instruct = taskInstructs.FirstOrDefault(t => t.Lpn == dtl.Lpn);
                    if (instruct != null)
                    {
                        dtl.IsCloseTask = true;
                        //盘点明细状态变成冻结
                        frozenDtlIds.Add(dtl.Id);
                        //同步WCS任务取消
                        lpns.Add(dtl.Lpn);
                        // warehouseId is overwritten on every match, so it ends up holding the
                        // warehouse of the last matched line. All collected LPNs are sent in one
                        // cancel call under that single warehouse id.
                        warehouseId = dtl.WarehouseId;
                    }
                });
                if (lpns.Any())
                {
                    // The cancel call runs only when at least one LPN matched, and it runs before
                    // the task state change below.
                    instructController.CancelInstruct(warehouseId, lpns);
                }

                if (frozenDtlIds.Any())
                {
                    // The tasks of the matched lines, looked up by the bill's order type and the
                    // matched detail ids, are set to Freeze. Each one is stamped with the local
                    // current time and the current identity as the freezer.
                    taskController.UpdateBillDtlTaskState(bill.OrderType, frozenDtlIds, TaskState.Freeze,
                        e =>
                        {
                            e.FrozenDate = DateTime.Now;
                            e.FrozenById = AppRuntime.IdentityId;
                        },
                        query =>
                        {
                            query.Where(p => p.State != TaskState.Complete && p.State != TaskState.Closed);
                        });
                }
            }

            return;
        }
        #endregion

        #region 校验处理范围相关数据
        /// <summary>
        /// The checks run in order and stop at the first failure: range present, warehouses filled,
        /// ERP sub-warehouses filled, dimension against named locations, then dimension against
        /// named areas. For example, a range that names locations and uses the Area dimension fails
        /// at the location check, and the message carries the dimension label.
        /// </summary>
        private void ValiateRangeData(StockCountRange range)
        {
            if (range == null)
            {
                throw new ValidationException("单据盘点范围未维护".L10N());
            }

            if (range.Warehouses.IsNullOrEmpty())
            {
                throw new ValidationException("仓库 不能为空".L10N());
            }

            if (range.ErpWarehouses.IsNullOrEmpty())
            {
                throw new ValidationException("ERP子库 不能为空".L10N());
            }

            if (!range.Loacations.IsNullOrEmpty() && (range.CountDimension == CountDimension.Warehouse ||
                                                      range.CountDimension == CountDimension.Area ||
                                                      range.CountDimension == CountDimension.WarehouseLot))
            {
                throw new ValidationException("盘点范围指定了库位,盘点细度不能选择[{0}]".L10nFormat(range.CountDimension.ToLabel()));
            }

            // UpdateRange runs between the two dimension checks. The location check sees the range
            // as it was passed in, while the area check sees it as this call leaves it.
            UpdateRange(range);

            // Named areas reject only Warehouse and WarehouseLot, while named locations also
            // reject Area. Of the six dimensions the detail check handles, a range with locations
            // therefore passes only with All, Location or Lot.
            if (!range.Areas.IsNullOrEmpty() && (range.CountDimension == CountDimension.Warehouse ||
                                                 range.CountDimension == CountDimension.WarehouseLot))
            {
                throw new ValidationException("盘点范围指定了库区,盘点细度不能选择[{0}]".L10nFormat(range.CountDimension.ToLabel()));
            }
        }

        /// <summary>
        /// A bill with no detail lines is skipped. Otherwise the range's dimension picks one
        /// comparer, and Lot maps to the location-plus-lot comparer. A dimension value outside the
        /// switch runs no detail check.
        /// </summary>
        private void ValiateCountDtl(StockCount bill, StockCountRange range)
        {
            if (bill.StockCountDetailList.Count > 0)
            {
                switch (range.CountDimension)
                {
                    case CountDimension.All:
                        DefaultStockCountDetailComparerFunc(bill);
                        break;
                    case CountDimension.Warehouse:
                        WarehouseStockCountDetailComparerFunc(bill);
                        break;
                    case CountDimension.Area:
                        AreaStockCountDetailComparerFunc(bill);
                        break;
                    case CountDimension.Location:
                        LocationStockCountDetailComparerFunc(bill);
                        break;
                    case CountDimension.WarehouseLot:
                        WarehouseLotStockCountDetailComparerFunc(bill);
                        break;
                    case CountDimension.Lot:
                        LocationLotStockCountDetailComparerFunc(bill);
                        break;
                }
            }
        }


        /// <summary>
        /// For a non-ASRS scene, the warehouses, areas and location ids are each checked on their
        /// own. Every other scene value takes the else branch, where the only requirement is a
        /// back-to-library requirement.
        /// </summary>
        private void ValiateSceneType(StockCount bill, StockCountRange range)
        {
            if (bill.SceneType == SceneType.NotAsrsScene)
            {
                // The storage areas of the warehouses are looked up only when the range names
                // neither areas nor locations. When either is named, only those narrower fields
                // are checked.
                if (range.Warehouses.IsNotEmpty() && range.Areas.IsNullOrEmpty() && range.Loacations.IsNullOrEmpty())
                {
                    var storageAreas = AppRuntime.Service.Resolve<WarehouseController>()
                        .GetStorageAreas(range.Warehouses, string.Empty);
                    // A single automated area among all the warehouses' storage areas rejects the
                    // bill.
                    if (storageAreas.Any(t => t.IsAutomatedArea))
                        throw new ValidationException("当盘点场景为非立库时，盘点范围维护仓库栏位必须都为非立库的");
                }

                if (range.Areas.IsNotEmpty())
                {
                    // Areas is a ';'-separated list, and each piece is passed to GetAreaList
                    // unchanged.
                    var areaList = range.Areas.Split(';').ToList();
                    var storageAreaList = AppRuntime.Service.Resolve<WarehouseController>().GetAreaList(areaList);
                    if (storageAreaList.Any(t => t.IsAutomatedArea))
                        throw new ValidationException("当盘点场景为非立库时，盘点范围维护库区栏位必须都为非立库的");
                }

                if (range.LocationIds.IsNotEmpty())
                {
                    var locationIds = range.LocationIds.Split(';').Select(t => Convert.ToDouble(t)).ToList();
                    var storageLocationList = AppRuntime.Service.Resolve<WarehouseController>()
                        .GetStorageLocations(locationIds, new EagerLoadOptions().LoadWithViewProperty());
                    if (storageLocationList.Any(t => t.IsAutomatedStorage))
                        throw new ValidationException("当盘点场景为非立库时，盘点范围维护库位栏位必须都为非立库的");
                }
            }
            else
            {
                // This is the only scene rule outside the non-ASRS branch: BackLibraryClaim must
                // hold a value.
                if (!range.BackLibraryClaim.HasValue)
                    throw new ValidationException("当盘点场景为立库时，盘点范围维护回库要求栏位必须填写的");
            }
        }

        /// <summary>
        /// Only newly added surplus lines are checked. Their LPNs are stripped of empty values and
        /// "*" and de-duplicated, then validated in one batch call; for example, new lines with
        /// LPNs A, A, * and empty yield ["A"]. With no new lines there is no call.
        /// </summary>
        private void ValidateNewAddCountDtl(StockCount bill)
        {
            PileController pileController = AppRuntime.Service.Resolve<PileController>();
            var newUsePileList = bill.StockCountDetailList.Where(p => p.IsNewInventory).ToList();
            if (newUsePileList.Any())
            {
                var lpnList = newUsePileList.Where(p => p.Lpn.IsNotEmpty() && p.Lpn != "*").Select(p => p.Lpn)
                    .Distinct()
                    .ToList();
                pileController.ValidateBatchPileData(lpnList);
            }
        }
        #endregion
        #region 盘点明细比较器
        private void NewInventoryStockCountDetailComparerFunc(StockCount bill)
        {
            // Each key is a fresh StockCountDetail used only for grouping, so group equality comes
            // from the comparer rather than from object references.
            var stockCountDetailList = bill.StockCountDetailList.Where(p => p.IsNewInventory).GroupBy(
                p => new StockCountDetail
                {
                    ItemId = p.ItemId,
                    WarehouseId = p.WarehouseId,
                    StorageAreaId = p.StorageAreaId,
                    StorageLocationId = p.StorageLocationId,
                    LotId = p.LotId,
                    Lpn = p.Lpn,
                    StorerCode = p.StorerCode,
                    ProjectNo = p.ProjectNo,
                    TaskNo = p.TaskNo,
                    OnhandState = p.OnhandState,
                    ItemExtProp = p.ItemExtProp
                },
                (m, f) => new
                {
                    StockCountDetail = m,
                    LineNo = f.Max(p => p.LineNo),
                    Count = f.Count(),
                },
                new StockCountDetailComparer());
            if (stockCountDetailList.Any(p => p.Count > 1))
            {
                var result = stockCountDetailList.Where(p => p.Count > 1).Select(p => p.LineNo)
                    .OrderBy(p => p).ToList();
                throw new ValidationException("新增盘盈数据存在相同的明细行,行号[{0}]".L10nFormat(String.Join(",", result)));
            }
        }

        /// <summary>
        /// This is the location-plus-lot grain. The key keeps item, warehouse, area, location and
        /// lot, and sets every other field to the same constant, so those fields never split a
        /// group. The same key is built twice, once over all lines and once over the new lines
        /// only.
        /// </summary>
        private void LocationLotStockCountDetailComparerFunc(StockCount bill)
        {
            var assignMentStockCountDetailComparerFunc = bill.StockCountDetailList.GroupBy(
                p => new StockCountDetail
                {
                    ItemId = p.ItemId,
                    WarehouseId = p.WarehouseId,
                    StorageAreaId = p.StorageAreaId,
                    StorageLocationId = p.StorageLocationId,
                    LotId = p.LotId,
                    Lpn = string.Empty,
                    StorerCode = string.Empty,
                    ProjectNo = string.Empty,
                    TaskNo = string.Empty,
                    OnhandState = null,
                    ItemExtProp = null
                },
                (m, f) => new
                {
                    StockCountDetail = m,
                    LineNo = f.Max(p => p.LineNo),
                    Count = f.Count(),
                },
                new StockCountDetailComparer());

            // Grouping the new lines with an identical key gives, for each key, the number of new
            // lines to set against the count across all lines.
            var stockCountDetailList = bill.StockCountDetailList.Where(p => p.IsNewInventory).GroupBy(
                p => new StockCountDetail
                {
                    ItemId = p.ItemId,
                    WarehouseId = p.WarehouseId,
                    StorageAreaId = p.StorageAreaId,
                    StorageLocationId = p.StorageLocationId,
                    LotId = p.LotId,
                    Lpn = string.Empty,
                    StorerCode = string.Empty,
                    ProjectNo = string.Empty,
                    TaskNo = string.Empty,
                    OnhandState = null,
                    ItemExtProp = null
                },
                (m, f) => new
                {
                    StockCountDetail = m,
                    LineNo = f.Max(p => p.LineNo),
                    Count = f.Count(),
                },
                new StockCountDetailComparer());
            // A location-plus-lot key that occurs more than once among all lines throws unless
            // every one of its lines is a newly added surplus line. For example, if lines 2 and 5
            // share a key and only line 5 is new, the bill is rejected.
            if (assignMentStockCountDetailComparerFunc.Any(o => o.Count > 1 && o.Count != stockCountDetailList.Where(n => new StockCountDetailComparer().Equals(n.StockCountDetail, o.StockCountDetail)).Sum(n => n.Count)))
            {
                throw new ValidationException("新增盘盈数据存在库位批次盘点细度的相同明细行".L10N());
            }
        }

        /// <summary>
        /// This is the warehouse-lot grain. Both groupings must build the key the same way; if one
        /// changes without the other, the counts stop lining up and valid bills can be rejected.
        /// </summary>
        private void WarehouseLotStockCountDetailComparerFunc(StockCount bill)
        {
            var assignMentStockCountDetailComparerFunc = bill.StockCountDetailList.GroupBy(
                p => new StockCountDetail
                {
                    ItemId = p.ItemId,
                    WarehouseId = p.WarehouseId,
                    StorageAreaId = null,
                    StorageLocationId = null,
                    LotId = p.LotId,
                    Lpn = string.Empty,
                    StorerCode = string.Empty,
                    ProjectNo = string.Empty,
                    TaskNo = string.Empty,
                    OnhandState = null,
                    ItemExtProp = null
                },
                (m, f) => new
                {
                    StockCountDetail = m,
                    LineNo = f.Max(p => p.LineNo),
                    Count = f.Count(),
                },
                new StockCountDetailComparer());

            // New lines only, keyed exactly like the all-lines grouping above, to supply the
            // per-key count of new lines.
            var stockCountDetailList = bill.StockCountDetailList.Where(p => p.IsNewInventory).GroupBy(
                p => new StockCountDetail
                {
                    ItemId = p.ItemId,
                    WarehouseId = p.WarehouseId,
                    StorageAreaId = null,
                    StorageLocationId = null,
                    LotId = p.LotId,
                    Lpn = string.Empty,
                    StorerCode = string.Empty,
                    ProjectNo = string.Empty,
                    TaskNo = string.Empty,
                    OnhandState = null,
                    ItemExtProp = null
                },
                (m, f) => new
                {
                    StockCountDetail = m,
                    LineNo = f.Max(p => p.LineNo),
                    Count = f.Count(),
                },
                new StockCountDetailComparer());
            // This is the same duplicate rule as the location-lot check, keyed on warehouse
            // plus lot. Area and location are nulled here, so lines in different areas of one
            // warehouse with the same item and lot collide.
            if (assignMentStockCountDetailComparerFunc.Any(o => o.Count > 1 && o.Count != stockCountDetailList.Where(n => new StockCountDetailComparer().Equals(n.StockCountDetail, o.StockCountDetail)).Sum(n => n.Count)))
            {
                // Unlike the new-line duplicate check, this message names no line numbers.
                throw new ValidationException("新增盘盈数据存在仓库批次盘点细度的相同明细行".L10N());
            }
        }

        /// <summary>
        /// This is the location grain. The lot is set to null in the key, together with every field
        /// past location.
        /// </summary>
        private void LocationStockCountDetailComparerFunc(StockCount bill)
        {
            var assignMentStockCountDetailComparerFunc = bill.StockCountDetailList.GroupBy(
                p => new StockCountDetail
                {
                    ItemId = p.ItemId,
                    WarehouseId = p.WarehouseId,
                    StorageAreaId = p.StorageAreaId,
                    StorageLocationId = p.StorageLocationId,
                    LotId = null,
                    Lpn = string.Empty,
                    StorerCode = string.Empty,
                    ProjectNo = string.Empty,
                    TaskNo = string.Empty,
                    OnhandState = null,
                    ItemExtProp = null
                },
                (m, f) => new
                {
                    StockCountDetail = m,
                    LineNo = f.Max(p => p.LineNo),
                    Count = f.Count(),
                },
                new StockCountDetailComparer());

            // New lines only, with the same location-grain key, so that each key's new-line count
            // can be matched.
            var stockCountDetailList = bill.StockCountDetailList.Where(p => p.IsNewInventory).GroupBy(
                p => new StockCountDetail
                {
                    ItemId = p.ItemId,
                    WarehouseId = p.WarehouseId,
                    StorageAreaId = p.StorageAreaId,
                    StorageLocationId = p.StorageLocationId,
                    LotId = null,
                    Lpn = string.Empty,
                    StorerCode = string.Empty,
                    ProjectNo = string.Empty,
                    TaskNo = string.Empty,
                    OnhandState = null,
                    ItemExtProp = null
                },
                (m, f) => new
                {
                    StockCountDetail = m,
                    LineNo = f.Max(p => p.LineNo),
                    Count = f.Count(),
                },
                new StockCountDetailComparer());
            // This is the same duplicate rule, keyed on item, warehouse, area and location.
            // The lot is ignored, so two lots on one location count as duplicates.
            if (assignMentStockCountDetailComparerFunc.Any(o => o.Count > 1 && o.Count != stockCountDetailList.Where(n => new StockCountDetailComparer().Equals(n.StockCountDetail, o.StockCountDetail)).Sum(n => n.Count)))
            {
                // For example, an existing line and a new line for the same item on one location
                // with different lots give 2 against 1 and fail.
                throw new ValidationException("新增盘盈数据存在库位盘点细度的相同明细行".L10N());
            }
        }

        /// <summary>
        /// This is the area grain. The key keeps item, warehouse and area, and nulls or blanks
        /// location, lot and every later field.
        /// </summary>
        private void AreaStockCountDetailComparerFunc(StockCount bill)
        {
            var assignMentStockCountDetailComparerFunc = bill.StockCountDetailList.GroupBy(
                p => new StockCountDetail
                {
                    ItemId = p.ItemId,
                    WarehouseId = p.WarehouseId,
                    StorageAreaId = p.StorageAreaId,
                    StorageLocationId = null,
                    LotId = null,
                    Lpn = string.Empty,
                    StorerCode = string.Empty,
                    ProjectNo = string.Empty,
                    TaskNo = string.Empty,
                    OnhandState = null,
                    ItemExtProp = null
                },
                (m, f) => new
                {
                    StockCountDetail = m,
                    LineNo = f.Max(p => p.LineNo),
                    Count = f.Count(),
                },
                new StockCountDetailComparer());

            // New lines only, keyed like the all-lines grouping, to give each area key's count of
            // new lines.
            var stockCountDetailList = bill.StockCountDetailList.Where(p => p.IsNewInventory).GroupBy(
                p => new StockCountDetail
                {
                    ItemId = p.ItemId,
                    WarehouseId = p.WarehouseId,
                    StorageAreaId = p.StorageAreaId,
                    StorageLocationId = null,
                    LotId = null,
                    Lpn = string.Empty,
                    StorerCode = string.Empty,
                    ProjectNo = string.Empty,
                    TaskNo = string.Empty,
                    OnhandState = null,
                    ItemExtProp = null
                },
                (m, f) => new
                {
                    StockCountDetail = m,
                    LineNo = f.Max(p => p.LineNo),
                    Count = f.Count(),
                },
                new StockCountDetailComparer());

            // This is the same duplicate rule, keyed on item, warehouse and area. Location
            // and lot are ignored.
            if (assignMentStockCountDetailComparerFunc.Any(o => o.Count > 1 && o.Count != stockCountDetailList.Where(n => new StockCountDetailComparer().Equals(n.StockCountDetail, o.StockCountDetail)).Sum(n => n.Count)))
            {
                // An existing line and a new line for one item in the same area but at different
                // locations give 2 against 1 and fail. Two new lines alone give 2 against 2 and
                // pass.
                throw new ValidationException("新增盘盈数据存在库区盘点细度的相同明细行".L10N());
            }
        }

        #endregion
    }
}
