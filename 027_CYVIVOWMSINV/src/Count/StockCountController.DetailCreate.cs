/*
 * Turns a stock count range into count detail lines and guards the bill around them.
 * CreateStockCountDtl reads lot/LPN onhand records for the range and rejects stock still in the
 * New state or in frozen locations on a recheck. It then folds the records into one line per key
 * of the range's count dimension and lets a random-type range keep only a random sample. Next it
 * appends zero-quantity lines for locations holding no stock and returns the lines sorted by
 * warehouse, area, location, LPN, item and lot. The lists are handed from step to step and changed
 * in place, so the sampling and empty-location steps act on the caller's list. Two further checks
 * reject new surplus lines whose key repeats other lines at warehouse grain or at full grain, and
 * ValidateData stops approval of a missing, non-initial or range-less bill.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.LES.Interfaces;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Warehouses;

using StockCountOrderType = CYVIVO.Core.Enums.OrderType;
namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 仓库盘点控制器
    /// </summary>
    public partial class StockCountController : DomainController
    {
        /// <summary>
        /// 盘盈单单据明细
        /// </summary>
        /// <param name="bill"></param>
        private void WarehouseStockCountDetailComparerFunc(StockCount bill)
        {
            // Groups every detail line at warehouse grain. The key keeps only item and warehouse
            // and blanks every other dimension, so lines of one item and warehouse in different
            // areas, locations or lots fall into one group when the comparer matches them. Each
            // group carries its line count.
            var comparerOldList = bill.StockCountDetailList.GroupBy(p => new StockCountDetail
                                  {
                                      ItemId = p.ItemId,
                                      WarehouseId = p.WarehouseId,
                                      StorageAreaId = null,
                                      StorageLocationId = null,
                                      LotId = null,
                                      Lpn = string.Empty,
                                      StorerCode = string.Empty,
                                      ProjectNo = string.Empty,
                                      TaskNo = string.Empty,
                                      OnhandState = null,
                                      ItemExtProp = null
                                  },
                              (m, f) => new { g = m, max = f.Max(p => p.LineNo), count = f.Count() }, new StockCountDetailComparer());

            // The same grouping over only the lines flagged as new inventory. It is materialized
            // once because the check below scans it again for each group of all lines.
            var comparerNewList =
                bill.StockCountDetailList.Where(p => p.IsNewInventory)
                    .GroupBy(p => new StockCountDetail
                                  {
                                      ItemId = p.ItemId,
                                      WarehouseId = p.WarehouseId,
                                      StorageAreaId = null,
                                      StorageLocationId = null,
                                      LotId = null,
                                      Lpn = string.Empty,
                                      StorerCode = string.Empty,
                                      ProjectNo = string.Empty,
                                      TaskNo = string.Empty,
                                      OnhandState = null,
                                      ItemExtProp = null
                                  },
                              (m, f) => new { g = m, max = f.Max(p => p.LineNo), count = f.Count() }, new StockCountDetailComparer()).ToList();
            // A key that occurs more than once in all lines throws unless every one of its lines
            // is new. Example: one new line and one existing line share item and warehouse. The
            // key then has 2 lines but only 1 new line, so it throws. Two new lines sharing a key
            // give 2 and 2 and pass.
            if (comparerOldList.Any(o => o.count > 1 && o.count != comparerNewList.Where(n => new StockCountDetailComparer().Equals(n.g, o.g)).Sum(n => n.count)))
            {
                // Raised when new lines repeat, at warehouse grain, an item and warehouse that an
                // existing line already holds.
                throw new ValidationException("新增盘盈数据存在仓库盘点细度的相同明细行".L10N());
            }
        }

        /// <summary>
        /// 盘盈单单据明细
        /// </summary>
        /// <param name="bill"></param>
        private void DefaultStockCountDetailComparerFunc(StockCount bill)
        {
            // Groups all lines at full grain: item, warehouse, area, location, lot, the four text
            // dimensions, onhand state and extended properties. A "*" in LPN, storer, project or
            // task becomes an empty string, so "*" and "" give the same key value; a null passes
            // through as null.
            var comparerOldList = bill.StockCountDetailList.GroupBy(p => new StockCountDetail
                                  {
                                      ItemId = p.ItemId,
                                      WarehouseId = p.WarehouseId,
                                      StorageAreaId = p.StorageAreaId,
                                      StorageLocationId = p.StorageLocationId,
                                      LotId = p.LotId,
                                      Lpn = (p.Lpn != "*") ? p.Lpn : string.Empty,
                                      StorerCode = (p.StorerCode != "*") ? p.StorerCode : string.Empty,
                                      ProjectNo = (p.ProjectNo != "*") ? p.ProjectNo : string.Empty,
                                      TaskNo = (p.TaskNo != "*") ? p.TaskNo : string.Empty,
                                      OnhandState = p.OnhandState,
                                      ItemExtProp = p.ItemExtProp
                                  },
                              (m, f) => new { g = m, max = f.Max(p => p.LineNo), count = f.Count() }, new StockCountDetailComparer());

            // New-inventory lines grouped under the same normalized key, listed once for the
            // repeated lookups below.
            var comparerNewList =
                bill.StockCountDetailList.Where(p => p.IsNewInventory)
                    .GroupBy(p => new StockCountDetail
                                  {
                                      ItemId = p.ItemId,
                                      WarehouseId = p.WarehouseId,
                                      StorageAreaId = p.StorageAreaId,
                                      StorageLocationId = p.StorageLocationId,
                                      LotId = p.LotId,
                                      Lpn = (p.Lpn != "*") ? p.Lpn : string.Empty,
                                      StorerCode = (p.StorerCode != "*") ? p.StorerCode : string.Empty,
                                      ProjectNo = (p.ProjectNo != "*") ? p.ProjectNo : string.Empty,
                                      TaskNo = (p.TaskNo != "*") ? p.TaskNo : string.Empty,
                                      OnhandState = p.OnhandState,
                                      ItemExtProp = p.ItemExtProp
                                  },
                              (m, f) => new { g = m, max = f.Max(p => p.LineNo), count = f.Count() }, new StockCountDetailComparer()).ToList();
            // Same counting rule as the warehouse check. A duplicated key whose lines are not all
            // new is rejected.
            if (comparerOldList.Any(o => o.count > 1 && o.count != comparerNewList.Where(n => new StockCountDetailComparer().Equals(n.g, o.g)).Sum(n => n.count)))
            {
                // Raised for a repeated full-grain key whose lines mix new and existing ones.
                throw new ValidationException("新增盘盈数据存在默认盘点细度的相同明细行".L10N());
            }
        }
        #region 生成明细

        /// <summary>
        /// 对库存进行处理
        /// </summary>
        /// <param name="range"></param>
        /// <param name="onhandList"></param>
        private List<StockCountDetail> GroupByOnhands(StockCountRange range, EntityList<LotLpnOnhand> onhandList)
        {
            // Every branch of the switch assigns this list, so it is always set before the
            // sampling step.
            List<StockCountDetail> countDtlList;

            var lotlpnOnhands = onhandList.ToList();

            // The dimension decides which onhand fields form a line's key; fields outside the key
            // stay unset on the line. With IsDynamicOnhand every line starts at quantity 0 instead
            // of the summed book quantity. Example: two records for one item in one warehouse with
            // 5 and 3 give one line of 8 under the warehouse dimension, or 0 when dynamic.
            switch (range.CountDimension)
            {
                case CountDimension.Dimension_Warehouse:
                    // One line per warehouse and item; area, location and lot stay empty.
                    countDtlList = lotlpnOnhands.GroupBy(p => new { p.WarehouseId, p.ItemId })
                        .Select(t => new StockCountDetail
                        {
                            WarehouseId = t.Key.WarehouseId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    break;

                case CountDimension.Dimension_Area:
                    // Adds the storage area to the key; location and lot stay empty.
                    countDtlList = lotlpnOnhands.GroupBy(p => new { p.WarehouseId, p.StorageAreaId, p.ItemId })
                        .Select(t => new StockCountDetail
                        {
                            WarehouseId = t.Key.WarehouseId,
                            StorageAreaId = t.Key.StorageAreaId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    break;

                case CountDimension.Dimension_Location:

                    // Adds the location to the key; lot stays empty.
                    countDtlList = lotlpnOnhands.GroupBy(p => new { p.WarehouseId, p.StorageAreaId, p.StorageLocationId, p.ItemId })
                        .Select(t => new StockCountDetail
                        {
                            WarehouseId = t.Key.WarehouseId,
                            StorageAreaId = t.Key.StorageAreaId,
                            StorageLocationId = t.Key.StorageLocationId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    break;

                case CountDimension.Dimension_Lot:

                    // Keys on warehouse, lot and item, leaving area and location out.
                    countDtlList = lotlpnOnhands.GroupBy(p => new { p.WarehouseId, p.LotId, p.ItemId })
                        .Select(t => new StockCountDetail
                        {
                            WarehouseId = t.Key.WarehouseId,
                            LotId = t.Key.LotId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    break;

                case CountDimension.Dimension_Location_Lot:

                    // Finest grouped key: area, location and lot together, while LPN, storer,
                    // project, task and state are still merged.
                    countDtlList = lotlpnOnhands.GroupBy(p => new { p.WarehouseId, p.StorageAreaId, p.StorageLocationId, p.LotId, p.ItemId })
                        .Select(t => new StockCountDetail
                        {
                            WarehouseId = t.Key.WarehouseId,
                            StorageAreaId = t.Key.StorageAreaId,
                            StorageLocationId = t.Key.StorageLocationId,
                            LotId = t.Key.LotId,
                            ItemId = t.Key.ItemId,
                            Qty = range.IsDynamicOnhand ? 0 : t.Sum(s => s.Qty),
                            CountDimension = range.CountDimension
                        }).ToList();
                    break;

                default:
                    // Any other dimension, including the default, keeps one line per onhand record
                    // and copies every dimension, the state and the extended properties. The
                    // location is set through the StorageLocation reference rather than its id.
                    // IsAutomatedLoc dereferences each record's StorageArea.
                    countDtlList = lotlpnOnhands.Select(t => new StockCountDetail
                    {
                        WarehouseId = t.WarehouseId,
                        StorageAreaId = t.StorageAreaId,
                        StorageLocation = t.StorageLocation,
                        LotId = t.LotId,
                        ItemId = t.ItemId,
                        Lpn = t.Lpn,
                        StorerCode = t.StorerCode,
                        ProjectNo = t.ProjectNo,
                        TaskNo = t.TaskNo,
                        OnhandState = t.State,
                        Qty = range.IsDynamicOnhand ? 0 : t.Qty,
                        CountDimension = range.CountDimension,
                        ItemExtProp = t.ItemExtProp,
                        ItemExtPropName = t.ItemExtPropName,
                        IsAutomatedLoc = t.StorageArea.IsAutomatedArea
                    }).ToList();
                    break;
            }
            // Sampling changes countDtlList in place, so the list returned below is already
            // trimmed.
            HandleRandomCountData(range, countDtlList);
            return countDtlList;
        }

        /// <summary>
        /// 对随机盘点数据按数量随机进行筛选
        /// </summary>
        /// <param name="range"></param>
        /// <param name="countDtlList"></param>
        private void HandleRandomCountData(StockCountRange range, List<StockCountDetail> countDtlList)
        {
            // Only random-type ranges are sampled; other ranges keep all lines.
            if (range.OrderType == StockCountOrderType.OrderType_Random)
            {
                // RandomRecordes must hold a value here; reading Value of an empty nullable throws
                // InvalidOperationException.
                int toRandomRecordes = range.RandomRecordes.Value;
                // A list that already has no more lines than requested is kept whole.
                if (countDtlList.Count > toRandomRecordes)
                {
                    List<StockCountDetail> newCountDtlList = new List<StockCountDetail>();
                    int remainCount = countDtlList.Count;
                    var random = new Random();
                    // Draws without replacement: each picked line is removed, so the next draw
                    // covers only the lines left. Example: 5 lines and 2 wanted give one draw from
                    // indexes 0 to 4, then one from 0 to 3, so no line is taken twice.
                    for (int i = 0; i < toRandomRecordes; i++)
                    {
                        // Next excludes its upper bound, so takeIndex is always a valid index of
                        // the shrinking list.
                        int takeIndex = random.Next(0, remainCount);
                        newCountDtlList.Add(countDtlList[takeIndex]);
                        countDtlList.RemoveAt(takeIndex);
                        remainCount--;
                    }
                    // The caller's list object is refilled rather than replaced, because the
                    // caller returns that same reference. With a sample size of 0 or less no draw
                    // runs and the list ends empty, which makes CreateStockCountDtl throw for a
                    // random range.
                    countDtlList.Clear();
                    countDtlList.AddRange(newCountDtlList);
                }
            }
        }

        /// <summary>
        /// 是否含有空库位产生明细
        /// </summary>
        /// <param name="range"></param>
        /// <param name="locIdList"></param>
        /// <param name="dtlList"></param>
        private void GetEmptyLocDtl(StockCountRange range, List<double> locIdList, List<StockCountDetail> dtlList)
        {
            // Empty-location lines are added only for a location-type count that asks for them, at
            // the default, location or location-lot dimension, and with no item or category
            // filter, since such a line carries no item.
            if (range.OrderType == StockCountOrderType.OrderType_Loc && range.IsContainEmptyLoc
                && (range.CountDimension == CountDimension.Dimension_Default ||
                range.CountDimension == CountDimension.Dimension_Location ||
                range.CountDimension == CountDimension.Dimension_Location_Lot)
                && range.ItemCategorys.IsNullOrEmpty() && range.Items.IsNullOrEmpty())
            {
                // Reads every location in the range's warehouses, areas and locations; the last
                // argument is passed as true.
                var locationList = AppRuntime.Service.Resolve<WarehouseController>().GetStorageLocations(range.Warehouses,
                                                                                              range.AreaIds,
                                                                                              range.LocationIds,
                                                                                              true);
                // Removing the ids of locations that hold onhand stock leaves the empty ones;
                // Except also drops repeated ids.
                var rangeLocIdList = locationList.Select(p => p.Id).Except(locIdList);
                // Empty-location lines are numbered 1, 2, 3 and so on within this step only,
                // counting up as each one is created.
                int lineNo = 1;
                // Each empty location becomes a line with no item and with book, counted and
                // difference quantities of 0. The location is set by reference and the area comes
                // from the location's AreaId.
                var tempDtlList = locationList.Where(p => rangeLocIdList.Contains(p.Id))
                    .Select(p => new StockCountDetail
                    {
                        LineNo = (lineNo++).ToString(),
                        WarehouseId = p.WarehouseId,
                        StorageAreaId = p.AreaId,
                        StorageLocation = p,
                        Qty = 0,
                        ActualCountQty = 0,
                        DiffCountQty = 0
                    }).ToList();
                if (tempDtlList.Count > 0)
                {
                    // Appended to the caller's list, after any onhand lines.
                    dtlList.AddRange(tempDtlList);
                }

            }

        }

        /// <summary>
        /// 创建盘点单明细
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        private List<StockCountDetail> CreateStockCountDtl(StockCount bill, StockCountRange range)
        {
            // Starts empty so that a range with no onhand records can still receive empty-location
            // lines.
            List<StockCountDetail> countDtlList = new List<StockCountDetail>();
            EntityList<LotLpnOnhand> entityList = GetLotLpnOnhandsNew(range);
            if (entityList.Count > 0)
            {
                // A recheck refuses the whole range if any record is still in the New state or
                // sits in a frozen location. Reading IsFrozen dereferences each record's
                // StorageLocation.
                if (bill.SceneType == SceneType.Recheck)
                {
                    if (entityList.Any(f => f.State == OnhandState.New))
                    {
                        throw new ValidationException("盘点库存含有未质检的库存".L10N());
                    }

                    if (entityList.Any(f => f.StorageLocation.IsFrozen))
                    {
                        throw new ValidationException("盘点库存含有已经冻结的库位".L10N());
                    }
                }

                countDtlList = GroupByOnhands(range, entityList);
            }
            // Runs even when no onhand records were found. The id list is then empty, so every
            // location of a qualifying range becomes a line.
            GetEmptyLocDtl(range, entityList.Select(p => p.StorageLocationId).ToList(), countDtlList);
            // With neither onhand nor empty-location lines there is nothing to count, and the bill
            // cannot be built.
            if (countDtlList.Count == 0)
            {
                throw new ValidationException(@"当前盘点范围没有可盘点的库存明细!".L10N());
            }
            // Lines come out grouped by warehouse, area, location, LPN, item and lot. Grouped
            // lines have no LPN, and a null string sorts before set values under the default
            // comparer.
            return countDtlList.OrderBy(p => p.WarehouseId).ThenBy(p => p.StorageAreaId)
                                .ThenBy(p => p.StorageLocationId).ThenBy(p => p.Lpn)
                                .ThenBy(p => p.ItemId).ThenBy(p => p.LotId).ToList();
        }
        #endregion

        #region 盘点审核
        /// <summary>
        /// 验证盘点范围生成单据
        /// </summary>
        /// <param name="bill"></param>
        private void ValidateData(StockCount bill)
        {
            // Approval needs an existing bill that is still in the Initialize state and has at
            // least one count range. The checks run in order, and the first one that fails throws.
            if (bill == null)
            {
                throw new ValidationException("单据不存在".L10N());
            }
            if (bill.State != CountState.Initialize)
            {
                throw new ValidationException("单据不是创建状态，无法审核".L10N());
            }
            if (bill.State == CountState.Close || bill.State == CountState.Finished)
            {
                throw new ValidationException("单据状态为关闭或者已完工，无法审核".L10N());
            }
            if (bill.StockCountRangeList.Count == 0)
            {
                throw new ValidationException("单据盘点范围未维护".L10N());
            }
        }
        #endregion

    }
}
