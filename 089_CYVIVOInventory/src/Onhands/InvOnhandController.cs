/*
 * Reads lot/LPN stock, lot stock and location stock rows without changing them. Most methods build
 * an entity query, add a condition only for each argument that is given, and run it. Several
 * overloads only add a warehouse or quantity condition and hand a filter callback down to the
 * general GetLotLpnOnhands(filter) overload. Methods that take lists of IDs, LPNs, lot codes or
 * locations null-guard and de-duplicate them, then query at most BatchSize keys per IN condition
 * and join the batches into one result. The first-in-first-out lists all pass through
 * SortByLotAtt01, which orders rows by the lot's LotAtt01 date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存现有量控制器：批次/LPN库存的查询
    /// </summary>
    public partial class InvOnhandController : DomainController
    {
        /// <summary>
        /// IN 条件每批最多的参数个数
        /// </summary>
        protected const int BatchSize = 1000;

        #region 按条件查询

        /// <summary>
        /// 按调用方给出的条件查询批次LPN库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(Action<IEntityQueryer<LotLpnOnhand>> filter, EagerLoadOptions eagerLoadOptions = null)
        {
            // The filter callback receives the queryer before it runs, so callers add their own
            // conditions; a null filter returns every row.
            var query = Query<LotLpnOnhand>();
            filter?.Invoke(query);
            // Eager-load options are passed to ToList only when given; otherwise the plain
            // overload is used.
            return eagerLoadOptions == null ? query.ToList() : query.ToList(eagerLoadOptions);
        }

        /// <summary>
        /// 查询某仓库内满足条件的批次LPN库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(double warehouseId, Action<IEntityQueryer<LotLpnOnhand>> filter, bool queryCount, EagerLoadOptions eagerLoadOptions = null)
        {
            // queryCount：只取有数量的库存
            return GetLotLpnOnhands(warehouseId, q =>
            {
                // The quantity condition is added before the caller's filter, and the call goes to
                // the warehouse overload below, which adds the warehouse condition and passes
                // everything on to the generic filter overload.
                if (queryCount) q.Where(p => p.Qty > 0);
                filter?.Invoke(q);
            }, eagerLoadOptions);
        }

        /// <summary>
        /// 查询某仓库内满足条件的批次LPN库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(double warehouseId, Action<IEntityQueryer<LotLpnOnhand>> filter, EagerLoadOptions eagerLoadOptions = null)
        {
            return GetLotLpnOnhands(q =>
            {
                // The warehouse condition is always added first, so the caller's filter can only
                // narrow the result further.
                q.Where(p => p.WarehouseId == warehouseId);
                filter?.Invoke(q);
            }, eagerLoadOptions);
        }

        /// <summary>
        /// 某仓库内有数量的批次LPN库存；关键字（为空时不限）匹配物料编码、名称、批次号或LPN
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandDatas(double warehouseId, string keyword)
        {
            return GetLotLpnOnhands(warehouseId, q =>
            {
                // Only rows with positive quantity are listed, whether or not a keyword is given.
                q.Where(p => p.Qty > 0);
                if (!string.IsNullOrWhiteSpace(keyword))
                {
                    // A blank or whitespace-only keyword adds no condition; otherwise it is
                    // trimmed and matched as a substring of any of four fields, e.g. " A01 "
                    // becomes "A01" and matches a row whose LPN contains A01 even if the item code
                    // and name do not.
                    var key = keyword.Trim();
                    q.Where(p => p.Item.Code.Contains(key) || p.Item.Name.Contains(key) || p.LotCode.Contains(key) || p.Lpn.Contains(key));
                }
            }, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 扫描自动识别用：某仓库内满足条件的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotOnhandForAutoScan(double warehouseId, Action<IEntityQueryer<LotLpnOnhand>> filter, EagerLoadOptions eagerLoadOptions = null)
        {
            // Adds nothing of its own and passes straight to the warehouse overload.
            return GetLotLpnOnhands(warehouseId, filter, eagerLoadOptions);
        }

        /// <summary>
        /// 统计满足条件的批次LPN库存行数
        /// </summary>
        public virtual int GetLotLpnOnhandCount(Action<IEntityQueryer<LotLpnOnhand>> filter)
        {
            var query = Query<LotLpnOnhand>();
            filter?.Invoke(query);
            // Counts on the query without loading the rows; a null filter counts every row.
            return query.Count();
        }

        /// <summary>
        /// 按库存维度查询批次LPN库存；字符串条件为空时不限，waveFilterOccupied为true时只取有可用量的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(double? warehouseId, double? storageAreaId = null, double? storageLocationId = null,
            double? itemId = null, double? lotId = null, string storerCode = null, string lpn = null, string projectNo = null, string taskNo = null,
            bool waveFilterOccupied = false, OnhandState? onhandState = null, string itemExtProp = null, string lotCode = null, string itemExtPropName = null,
            double? locationId = null)
        {
            // locationId 是 storageLocationId 的另一种写法
            storageLocationId ??= locationId;
            // After the line above, locationId only matters when storageLocationId is null; if
            // both are given, storageLocationId is used.
            var query = Query<LotLpnOnhand>();
            // Each numeric argument adds one equality condition only when it has a value.
            if (warehouseId.HasValue) query.Where(p => p.WarehouseId == warehouseId.Value);
            if (storageAreaId.HasValue) query.Where(p => p.StorageAreaId == storageAreaId.Value);
            if (storageLocationId.HasValue) query.Where(p => p.StorageLocationId == storageLocationId.Value);
            if (itemId.HasValue) query.Where(p => p.ItemId == itemId.Value);
            if (lotId.HasValue) query.Where(p => p.LotId == lotId.Value);
            // String arguments are tested with IsNullOrEmpty, so null and "" both mean no limit,
            // while a value made only of spaces is matched literally.
            if (!string.IsNullOrEmpty(storerCode)) query.Where(p => p.StorerCode == storerCode);
            if (!string.IsNullOrEmpty(lpn)) query.Where(p => p.Lpn == lpn);
            if (!string.IsNullOrEmpty(projectNo)) query.Where(p => p.ProjectNo == projectNo);
            if (!string.IsNullOrEmpty(taskNo)) query.Where(p => p.TaskNo == taskNo);
            if (onhandState.HasValue) query.Where(p => p.State == onhandState.Value);
            if (!string.IsNullOrEmpty(itemExtProp)) query.Where(p => p.ItemExtProp == itemExtProp);
            if (!string.IsNullOrEmpty(lotCode)) query.Where(p => p.LotCode == lotCode);
            if (!string.IsNullOrEmpty(itemExtPropName)) query.Where(p => p.ItemExtPropName == itemExtPropName);
            // waveFilterOccupied narrows to rows with AvailableQty above zero; it does not test
            // Qty.
            if (waveFilterOccupied) query.Where(p => p.AvailableQty > 0);
            // Rows are ordered by Id; when no argument is given at all, every row in the table is
            // returned.
            return query.OrderBy(p => p.Id).ToList();
        }

        /// <summary>
        /// 按库存维度汇总现有量
        /// </summary>
        public virtual decimal GetLotLpnOnhand(double? warehouseId, double? storageAreaId, double? storageLocationId, double? itemId, double? lotId,
            string storerCode, string lpn, string projectNo, string taskNo, OnhandState? onhandState)
        {
            // Sums Qty over all matching rows with waveFilterOccupied off and no extension
            // property, lot code or extension property name condition; no match gives 0.
            return GetLotLpnOnhands(warehouseId, storageAreaId, storageLocationId, itemId, lotId, storerCode, lpn, projectNo, taskNo, false, onhandState)
                .Sum(p => p.Qty);
        }

        /// <summary>
        /// 定位一行库存：库位 + 物料 + 批次号，可选维度给出时按其精确匹配
        /// </summary>
        public virtual LotLpnOnhand GetLotLpnOnhand(double storageLocationId, double itemId, string lotCode, InvOptionalParam param)
        {
            // No ordering is applied, so when several rows match, which one is returned is left to
            // the query.
            return QueryLocationItemLot(storageLocationId, itemId, lotCode, param).FirstOrDefault();
        }

        /// <summary>
        /// 定位一行现有量不为零的库存
        /// </summary>
        public virtual LotLpnOnhand GetLotLpnOnhandNotZero(double storageLocationId, double itemId, string lotCode, InvOptionalParam param)
        {
            // Qty != 0 keeps negative quantities, e.g. a row with Qty -3 is returned while a row
            // with Qty 0 is skipped.
            return QueryLocationItemLot(storageLocationId, itemId, lotCode, param).Where(p => p.Qty != 0).FirstOrDefault();
        }

        /// <summary>
        /// Shared by the two lookups above: location, item and lot code are always required, and
        /// each optional field of param adds an exact match only when it is not null, so "" matches
        /// only rows whose value is empty. IsIgnoreItemExtProp drops both extension-property
        /// conditions, and State is matched only when it has a value.
        /// </summary>
        private IEntityQueryer<LotLpnOnhand> QueryLocationItemLot(double storageLocationId, double itemId, string lotCode, InvOptionalParam param)
        {
            var query = Query<LotLpnOnhand>().Where(p => p.StorageLocationId == storageLocationId && p.ItemId == itemId && p.LotCode == lotCode);
            if (param != null)
            {
                if (param.StorerCode != null) query.Where(p => p.StorerCode == param.StorerCode);
                if (param.ProjectNo != null) query.Where(p => p.ProjectNo == param.ProjectNo);
                if (param.TaskNo != null) query.Where(p => p.TaskNo == param.TaskNo);
                if (param.Lpn != null) query.Where(p => p.Lpn == param.Lpn);
                if (!param.IsIgnoreItemExtProp)
                {
                    if (param.ItemExtProp != null) query.Where(p => p.ItemExtProp == param.ItemExtProp);
                    if (param.ItemExtPropName != null) query.Where(p => p.ItemExtPropName == param.ItemExtPropName);
                }
                if (param.State.HasValue) query.Where(p => p.State == param.State.Value);
            }
            return query;
        }

        #endregion

        #region 按ID查询

        /// <summary>
        /// 按ID集合获取库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(List<double> ids, EagerLoadOptions eagerLoadOptions = null)
        {
            var list = new EntityList<LotLpnOnhand>();
            // Null ids are treated as an empty list and duplicates are removed, so a null or empty
            // list returns an empty result without querying.
            var keys = (ids ?? new List<double>()).Distinct().ToList();
            // Example: 2500 distinct ids run three queries with 1000, 1000 and 500 keys; rows come
            // back batch by batch, not in the order of ids.
            for (int i = 0; i < keys.Count; i += BatchSize)
            {
                var part = keys.Skip(i).Take(BatchSize).ToList();
                var query = Query<LotLpnOnhand>().Where(p => part.Contains(p.Id));
                list.AddRange(eagerLoadOptions == null ? query.ToList() : query.ToList(eagerLoadOptions));
            }
            return list;
        }

        /// <summary>
        /// 按ID集合获取库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhand(List<double> ids, EagerLoadOptions eagerLoadOptions = null)
        {
            // Same as GetLotLpnOnhands(ids); ids with no row are simply absent from the result.
            return GetLotLpnOnhands(ids, eagerLoadOptions);
        }

        /// <summary>
        /// 按ID集合获取库存（带视图属性）
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetOnhandsByIds(List<double> ids)
        {
            return GetLotLpnOnhands(ids, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按ID集合获取库存，结果按传入ID的顺序排列
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetSortLotLpnOnhand(List<double> ids)
        {
            // Rows are keyed by Id to restore the caller's order; the batched query received
            // de-duplicated ids, so ToDictionary meets each Id once.
            var dic = GetLotLpnOnhands(ids, new EagerLoadOptions().LoadWithViewProperty()).ToDictionary(p => p.Id);
            var list = new EntityList<LotLpnOnhand>();
            // Walks the caller's ids in first-seen order, e.g. [5,3,5,9] with no row for 9 gives
            // rows 5 then 3.
            foreach (var id in ids.Distinct())
            {
                if (dic.TryGetValue(id, out var onhand)) list.Add(onhand);
            }
            return list;
        }

        /// <summary>
        /// 统计库存中批次已失效（失效日期LotAtt02早于现在）的行数
        /// </summary>
        public virtual int GetExpireOnhandCount(List<double> onhandIds)
        {
            // Local clock time is compared with LotAtt02; rows with no lot or no LotAtt02 are not
            // counted, and a repeated id is counted once because the lookup removes duplicates.
            var now = DateTime.Now;
            // The Lot navigation is loaded so LotAtt02 can be read in memory.
            var onhands = GetLotLpnOnhands(onhandIds, new EagerLoadOptions().LoadWith(LotLpnOnhand.LotProperty));
            return onhands.Count(p => p.Lot != null && p.Lot.LotAtt02.HasValue && p.Lot.LotAtt02.Value < now);
        }

        #endregion

        #region 按LPN查询

        /// <summary>
        /// 按LPN获取库存；isQtyGreaterZero为true时只取现有量大于零的
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhands(string lpn, bool isQtyGreaterZero)
        {
            var query = Query<LotLpnOnhand>().Where(p => p.Lpn == lpn);
            // With isQtyGreaterZero false, rows with zero or negative quantity are included.
            if (isQtyGreaterZero) query.Where(p => p.Qty > 0);
            // Ordered by Id, so the single-row lookup below returns the lowest-Id row of the LPN,
            // or null when there is none.
            return query.OrderBy(p => p.Id).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 按LPN获取一行库存
        /// </summary>
        public virtual LotLpnOnhand GetLotLpnOnhand(string lpn, bool isQtyGreaterZero)
        {
            return GetLotLpnOnhands(lpn, isQtyGreaterZero).FirstOrDefault();
        }

        /// <summary>
        /// 按LPN集合获取现有量大于零的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnHands(List<string> lpns)
        {
            // View properties are loaded here as well, because QueryByLpns substitutes them when
            // no options are passed.
            return QueryByLpns(lpns, null, q => q.Where(p => p.Qty > 0), null);
        }

        /// <summary>
        /// 按仓库与LPN集合获取现有量大于零的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnHands(double warehouseId, List<string> lpns, EagerLoadOptions eagerLoadOptions = null)
        {
            return QueryByLpns(lpns, warehouseId, q => q.Where(p => p.Qty > 0), eagerLoadOptions);
        }

        /// <summary>
        /// 按LPN集合获取有分配量的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnHandsByAllottedQty(List<string> lpns)
        {
            // Selects rows with allotted quantity, whatever their Qty.
            return QueryByLpns(lpns, null, q => q.Where(p => p.AllottedQty > 0), null);
        }

        /// <summary>
        /// 返回传入LPN中仍有库存（现有量大于零）的LPN
        /// </summary>
        public virtual List<string> GetLotLpnOnhandByLpns(List<string> lpns)
        {
            // Each LPN with at least one positive row appears once; LPNs with no stock and null or
            // empty entries are left out.
            return GetLotLpnOnHands(lpns).Select(p => p.Lpn).Distinct().ToList();
        }

        /// <summary>
        /// Shared LPN lookup: null and empty LPNs are dropped and duplicates removed before
        /// batching, and the optional warehouse condition and the caller's filter are added to
        /// every batch query.
        /// </summary>
        private EntityList<LotLpnOnhand> QueryByLpns(List<string> lpns, double? warehouseId, Action<IEntityQueryer<LotLpnOnhand>> filter, EagerLoadOptions eagerLoadOptions)
        {
            var list = new EntityList<LotLpnOnhand>();
            var keys = (lpns ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += BatchSize)
            {
                var part = keys.Skip(i).Take(BatchSize).ToList();
                var query = Query<LotLpnOnhand>().Where(p => part.Contains(p.Lpn));
                if (warehouseId.HasValue) query.Where(p => p.WarehouseId == warehouseId.Value);
                filter?.Invoke(query);
                // Without explicit options, view properties are loaded by default.
                list.AddRange(query.ToList(eagerLoadOptions ?? new EagerLoadOptions().LoadWithViewProperty()));
            }
            return list;
        }

        #endregion

        #region 按批次/物料查询

        /// <summary>
        /// 获取某批次的一行库存
        /// </summary>
        public virtual LotLpnOnhand GetLotLpnOnhandByLot(Lot lot)
        {
            // A null lot returns null without querying; otherwise any one row of the lot is
            // returned, including a row with zero quantity.
            if (lot == null) return null;
            return Query<LotLpnOnhand>().Where(p => p.LotId == lot.Id).FirstOrDefault();
        }

        /// <summary>
        /// 不合格状态下，按批次号获取有现有量的库存
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetNgLotLpnOnhands(List<string> lotCodes)
        {
            var list = new EntityList<LotLpnOnhand>();
            // Null and empty lot codes are dropped; each batch keeps only rows in Disqualification
            // state with positive Qty.
            var keys = (lotCodes ?? new List<string>()).Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += BatchSize)
            {
                var part = keys.Skip(i).Take(BatchSize).ToList();
                list.AddRange(Query<LotLpnOnhand>()
                    .Where(p => part.Contains(p.LotCode) && p.State == OnhandState.Disqualification && p.Qty > 0)
                    .ToList());
            }
            return list;
        }

        /// <summary>
        /// 某仓库某物料的可用库存，按批次生产日期先进先出排序
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandByWhIdItemId(double warehouseId, double? itemId)
        {
            // Filters on AvailableQty, not Qty; a null itemId returns rows for every item in the
            // warehouse.
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.AvailableQty > 0);
            if (itemId.HasValue) query.Where(p => p.ItemId == itemId.Value);
            // Lot is loaded so SortByLotAtt01 can read LotAtt01.
            return SortByLotAtt01(query.ToList(new EagerLoadOptions().LoadWith(LotLpnOnhand.LotProperty)));
        }

        /// <summary>
        /// 物料 + 仓库 → 现有量；键为 "物料ID,仓库ID"
        /// </summary>
        public virtual Dictionary<string, decimal> GetLotLpnOnhandItemWhQtyDic(List<double> itemIds, List<double> warehouseIds)
        {
            var items = (itemIds ?? new List<double>()).Distinct().ToList();
            // Only item ids are batched below; the whole warehouse list goes into every batch's IN
            // condition, and an empty warehouse list matches no row, giving an empty dictionary.
            var whs = (warehouseIds ?? new List<double>()).Distinct().ToList();
            var onhands = new List<LotLpnOnhand>();
            for (int i = 0; i < items.Count; i += BatchSize)
            {
                var part = items.Skip(i).Take(BatchSize).ToList();
                onhands.AddRange(Query<LotLpnOnhand>().Where(p => part.Contains(p.ItemId) && whs.Contains(p.WarehouseId)).ToList());
            }
            // The key joins the two ids with a comma, e.g. item 12 in warehouse 3 gives "12,3";
            // all Qty values of that pair are summed, and pairs without rows get no key.
            return onhands.GroupBy(p => p.ItemId + "," + p.WarehouseId).ToDictionary(p => p.Key, p => p.Sum(s => s.Qty));
        }

        /// <summary>
        /// 某仓库某库位下物料的可用库存，按批次生产日期(LotAtt01)先进先出
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandsSortByLotAtt01(double warehouseId, double locId, List<double> itemIds)
        {
            // Wraps the single warehouse and location in one-element lists for the overload below.
            return GetLotLpnOnhandsSortByLotAtt01(new List<double> { warehouseId }, new List<double> { locId }, itemIds);
        }

        /// <summary>
        /// 多仓库多库位下物料的可用库存，按批次生产日期(LotAtt01)先进先出
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandsSortByLotAtt01(List<double> warehouseIds, List<double> locIds, List<double> itemIds)
        {
            var whs = (warehouseIds ?? new List<double>()).Distinct().ToList();
            var locs = (locIds ?? new List<double>()).Distinct().ToList();
            // An empty warehouse or location list matches nothing here, unlike
            // GetLotLpnOnhandByItemIds, where an empty list means no limit.
            var items = (itemIds ?? new List<double>()).Distinct().ToList();
            var list = new EntityList<LotLpnOnhand>();
            // Only item ids are split into batches; the warehouse and location lists go whole into
            // each query.
            for (int i = 0; i < items.Count; i += BatchSize)
            {
                var part = items.Skip(i).Take(BatchSize).ToList();
                list.AddRange(Query<LotLpnOnhand>()
                    .Where(p => whs.Contains(p.WarehouseId) && locs.Contains(p.StorageLocationId) && part.Contains(p.ItemId) && p.AvailableQty > 0)
                    .ToList(new EagerLoadOptions().LoadWith(LotLpnOnhand.LotProperty)));
            }
            // Sorting happens after all batches are joined, so the FIFO order covers the whole
            // result.
            return SortByLotAtt01(list);
        }

        /// <summary>
        /// 某仓库某库位某物料最早（生产日期LotAtt01最早）的有可用量批次的批次号
        /// </summary>
        public virtual string GetLotOnhandToLotCode(double warehouseId, double locId, double itemId)
        {
            // The first row after sorting is the earliest-dated lot with available stock at that
            // location; the result is null if there is none.
            return GetLotLpnOnhandsSortByLotAtt01(warehouseId, locId, new List<double> { itemId }).FirstOrDefault()?.LotCode;
        }

        /// <summary>
        /// Orders rows by LotAtt01 ascending, then LotCode, then Id. A row without a lot or without
        /// LotAtt01 sorts as DateTime.MaxValue, after all dated rows; two rows with the same date
        /// and lot codes "L2" and "L1" come out L1 first.
        /// </summary>
        private static EntityList<LotLpnOnhand> SortByLotAtt01(IEnumerable<LotLpnOnhand> onhands)
        {
            var list = new EntityList<LotLpnOnhand>();
            list.AddRange(onhands.OrderBy(p => p.Lot?.LotAtt01 ?? DateTime.MaxValue).ThenBy(p => p.LotCode).ThenBy(p => p.Id));
            return list;
        }

        #endregion

        #region 批次库存、库位库存

        /// <summary>
        /// 定位一行批次库存：库位 + 物料 + 批次号，可选维度（货主/项目/任务/扩展属性）给出时精确匹配
        /// </summary>
        public virtual LotOnhand GetLotOnhand(double storageLocationId, double itemId, string lotCode, InvOptionalParam param)
        {
            var query = Query<LotOnhand>().Where(p => p.StorageLocationId == storageLocationId && p.ItemId == itemId && p.LotCode == lotCode);
            // Unlike QueryLocationItemLot, there is no LPN, state or extension-property-name
            // condition, and ItemExtProp is matched whenever it is not null because
            // IsIgnoreItemExtProp is not read here.
            if (param != null)
            {
                if (param.StorerCode != null) query.Where(p => p.StorerCode == param.StorerCode);
                if (param.ProjectNo != null) query.Where(p => p.ProjectNo == param.ProjectNo);
                if (param.TaskNo != null) query.Where(p => p.TaskNo == param.TaskNo);
                if (param.ItemExtProp != null) query.Where(p => p.ItemExtProp == param.ItemExtProp);
            }
            // No ordering is applied; any one matching row is returned, or null.
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 定位一行库位库存：库位 + 物料，可选维度（货主/项目/任务）给出时精确匹配
        /// </summary>
        public virtual LocationOnhand GetLocationOnhand(double storageLocationId, double itemId, InvOptionalParam param)
        {
            var query = Query<LocationOnhand>().Where(p => p.StorageLocationId == storageLocationId && p.ItemId == itemId);
            // Location stock has no lot dimension; only storer, project and task from param narrow
            // it.
            if (param != null)
            {
                if (param.StorerCode != null) query.Where(p => p.StorerCode == param.StorerCode);
                if (param.ProjectNo != null) query.Where(p => p.ProjectNo == param.ProjectNo);
                if (param.TaskNo != null) query.Where(p => p.TaskNo == param.TaskNo);
            }
            return query.FirstOrDefault();
        }

        /// <summary>
        /// 按条件查询批次库存
        /// </summary>
        public virtual EntityList<LotOnhand> GetLotOnhands(Action<IEntityQueryer<LotOnhand>> filter, EagerLoadOptions eagerLoadOptions = null)
        {
            var query = Query<LotOnhand>();
            filter?.Invoke(query);
            return eagerLoadOptions == null ? query.ToList() : query.ToList(eagerLoadOptions);
        }

        /// <summary>
        /// 统计满足条件的批次库存行数
        /// </summary>
        public virtual int GetLotOnhandCount(Action<IEntityQueryer<LotOnhand>> filter)
        {
            var query = Query<LotOnhand>();
            filter?.Invoke(query);
            return query.Count();
        }

        /// <summary>
        /// 满足条件的批次库存按库位统计批次数：库位ID → 不同批次的个数
        /// </summary>
        public virtual Dictionary<double, int> GetLocLotOnhandCount(Action<IEntityQueryer<LotOnhand>> filter)
        {
            // Example: location 7 with matching rows for lots 1, 1 and 2 maps to 2; locations with
            // no matching rows are absent.
            return GetLotOnhands(filter).GroupBy(p => p.StorageLocationId).ToDictionary(p => p.Key, p => p.Select(s => s.LotId).Distinct().Count());
        }

        /// <summary>
        /// 若干库位的库位库存
        /// </summary>
        public virtual EntityList<LocationOnhand> GetLocOnhands(List<double> locationIds)
        {
            var list = new EntityList<LocationOnhand>();
            // Null input gives an empty list; duplicate location ids are queried once, in batches
            // of BatchSize, with view properties loaded.
            var keys = (locationIds ?? new List<double>()).Distinct().ToList();
            for (int i = 0; i < keys.Count; i += BatchSize)
            {
                var part = keys.Skip(i).Take(BatchSize).ToList();
                list.AddRange(Query<LocationOnhand>().Where(p => part.Contains(p.StorageLocationId)).ToList(new EagerLoadOptions().LoadWithViewProperty()));
            }
            return list;
        }

        /// <summary>
        /// 按条件查询库位库存
        /// </summary>
        public virtual EntityList<LocationOnhand> GetLocOnhands(Action<IEntityQueryer<LocationOnhand>> filter)
        {
            // No eager-load options are applied to this query.
            var query = Query<LocationOnhand>();
            filter?.Invoke(query);
            return query.ToList();
        }

        #endregion

        #region 按维度集合查询

        /// <summary>
        /// 某仓库内按物料、货主、库位、LPN、状态、项目、任务、扩展属性、批次号集合查询库存（集合为空时该维度不限）
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandByItemIds(double warehouseId, List<double> itemIds, List<string> storerCodes, List<double> locationIds,
            List<string> lpns, List<OnhandState> onhandStates, List<string> projectNos, List<string> taskNos, List<string> itemExtProps, List<string> lotCodes)
        {
            // Every list is null-safe and de-duplicated, and an empty list adds no condition for
            // its dimension, so only warehouseId is always required.
            var items = (itemIds ?? new List<double>()).Distinct().ToList();
            var storers = (storerCodes ?? new List<string>()).Distinct().ToList();
            var locs = (locationIds ?? new List<double>()).Distinct().ToList();
            var lpnKeys = (lpns ?? new List<string>()).Distinct().ToList();
            var states = (onhandStates ?? new List<OnhandState>()).Distinct().ToList();
            var projects = (projectNos ?? new List<string>()).Distinct().ToList();
            var tasks = (taskNos ?? new List<string>()).Distinct().ToList();
            var exts = (itemExtProps ?? new List<string>()).Distinct().ToList();
            var lots = (lotCodes ?? new List<string>()).Distinct().ToList();

            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId);
            // These lists are not split into batches; each goes whole into one IN condition.
            if (items.Count > 0) query.Where(p => items.Contains(p.ItemId));
            if (storers.Count > 0) query.Where(p => storers.Contains(p.StorerCode));
            if (locs.Count > 0) query.Where(p => locs.Contains(p.StorageLocationId));
            if (lpnKeys.Count > 0) query.Where(p => lpnKeys.Contains(p.Lpn));
            if (states.Count > 0) query.Where(p => states.Contains(p.State));
            if (projects.Count > 0) query.Where(p => projects.Contains(p.ProjectNo));
            if (tasks.Count > 0) query.Where(p => tasks.Contains(p.TaskNo));
            if (exts.Count > 0) query.Where(p => exts.Contains(p.ItemExtProp));
            if (lots.Count > 0) query.Where(p => lots.Contains(p.LotCode));
            // Ordered by Id, with view properties loaded.
            return query.OrderBy(p => p.Id).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 某仓库某物料（扩展属性为空时不限）有可用量的库存，补货计算用
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandsForReplenish(double itemId, double warehouseId, string itemExtProp)
        {
            // Filters on available quantity, not Qty.
            var query = Query<LotLpnOnhand>().Where(p => p.ItemId == itemId && p.WarehouseId == warehouseId && p.AvailableQty > 0);
            // A null or empty itemExtProp means any extension property.
            if (!string.IsNullOrEmpty(itemExtProp)) query.Where(p => p.ItemExtProp == itemExtProp);
            return query.ToList();
        }

        /// <summary>
        /// 传入库位中没有库存（没有现有量大于零的库存行）的库位
        /// </summary>
        public virtual List<double> GetLocNotOnhands(List<double> locationIds)
        {
            // Null input gives an empty result.
            var keys = (locationIds ?? new List<double>()).Distinct().ToList();
            var used = new HashSet<double>();
            for (int i = 0; i < keys.Count; i += BatchSize)
            {
                var part = keys.Skip(i).Take(BatchSize).ToList();
                // Only rows with Qty above zero mark a location as used, so a location with no
                // rows, or only zero or negative rows, counts as empty.
                foreach (var onhand in Query<LotLpnOnhand>().Where(p => part.Contains(p.StorageLocationId) && p.Qty > 0).ToList())
                    used.Add(onhand.StorageLocationId);
            }
            // Keeps the input's first-seen order, e.g. [4,7,4,9] with stock only at 7 gives [4,9].
            return keys.Where(p => !used.Contains(p)).ToList();
        }

        /// <summary>
        /// 移库用：某仓库有可用量的库存，关键字匹配LPN、批次号、库位编码或物料编码，分页
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandForMove(double warehouseId, string keyword, int pageNumber, int pageSize)
        {
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId && p.AvailableQty > 0);
            // The keyword is trimmed and must equal one of the four fields exactly; a null or
            // blank keyword lists every row of the warehouse with available stock.
            var key = keyword?.Trim();
            if (!string.IsNullOrEmpty(key))
                query.Where(p => p.Lpn == key || p.LotCode == key || p.StorageLocation.Code == key || p.Item.Code == key);
            // Ordering by Id gives the pages a fixed order before paging is applied.
            return query.OrderBy(p => p.Id).ToList(new PagingInfo(pageNumber, pageSize), new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 移库用：某仓库的库存，按各项关键字（为空不过滤）查询，分页；
        /// QtyType 为 1（现有量）时取现有量大于0的，否则取可用量大于0的
        /// </summary>
        public virtual EntityList<LotLpnOnhand> GetLotLpnOnhandForMove(double warehouseId, KeywordDatas keywords, int pageNumber, int pageSize)
        {
            var query = Query<LotLpnOnhand>().Where(p => p.WarehouseId == warehouseId);
            // QtyType 1 switches the quantity test to Qty > 0; any other value, or null keywords,
            // keeps AvailableQty > 0, so the two tests never apply together.
            if (keywords != null && keywords.QtyType == 1)
                query.Where(p => p.Qty > 0);
            else
                query.Where(p => p.AvailableQty > 0);
            if (keywords != null)
            {
                // The location and item keywords match a substring of either the code or the name,
                // and the other string keywords match a substring of one field; empty keywords add
                // nothing.
                if (!string.IsNullOrEmpty(keywords.LocationCode))
                    query.Where(p => p.StorageLocation.Code.Contains(keywords.LocationCode) || p.StorageLocation.Name.Contains(keywords.LocationCode));
                if (!string.IsNullOrEmpty(keywords.LpnCode))
                    query.Where(p => p.Lpn.Contains(keywords.LpnCode));
                if (!string.IsNullOrEmpty(keywords.StorerCode))
                    query.Where(p => p.StorerCode.Contains(keywords.StorerCode));
                if (!string.IsNullOrEmpty(keywords.ProjectNo))
                    query.Where(p => p.ProjectNo.Contains(keywords.ProjectNo));
                if (!string.IsNullOrEmpty(keywords.ItemCode))
                    query.Where(p => p.Item.Code.Contains(keywords.ItemCode) || p.Item.Name.Contains(keywords.ItemCode));
                if (!string.IsNullOrEmpty(keywords.LotCode))
                    query.Where(p => p.LotCode.Contains(keywords.LotCode));
                // The keyword state is an integer, so the row's enum state is cast to int for the
                // comparison.
                if (keywords.OnhandState.HasValue)
                    query.Where(p => (int)p.State == keywords.OnhandState.Value);
                // ItemExtProp, unlike the other string keywords, must match exactly.
                if (!string.IsNullOrEmpty(keywords.ItemExtProp))
                    query.Where(p => p.ItemExtProp == keywords.ItemExtProp);
            }
            return query.OrderBy(p => p.Id).ToList(new PagingInfo(pageNumber, pageSize), new EagerLoadOptions().LoadWithViewProperty());
        }

        #endregion
    }
}
